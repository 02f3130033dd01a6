using UI;
using UI.Tests;
using UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.UiScene;

namespace Tests
{
    // The settings screen (the menu of the UI test scene): the controls edit a copy of the
    // settings model; Accept raises ChangeSettings with the edits, Default goes back to the
    // default model, hiding the screen drops what wasn't accepted.
    public class UiSettingsTests
    {
        [Fact]
        public void SettingsEditACopyThatAcceptDefaultAndHidingResolve()
        {
            TemporaryModelLoader loader = Load(SceneType.Menu);
            var saved = Field<SettingsModel>(loader, "_settingsModel");
            int accepted = 0, defaults = 0;
            saved.OnChangeSettings += () => accepted++;
            saved.OnResetSettingsToDefault += () => defaults++;
            var topBar = Find<TopBarView>();
            Press(topBar, "tabs4/button");
            var settings = Find<SettingsView>();
            Slider sensitivity = Child(settings, "control/mouseSensitivity/slider").GetComponent<Slider>();
            Press(settings, "tabBar/tabItems3/button");

            // Edits: sensitivity 0.9, the second resolution.
            sensitivity.value = 0.9f;
            Press(settings, "graphic/resolutionSelector/next/button");
            Assert.Equal("2560х1440", Text(settings, "graphic/resolutionSelector/value"));
            Assert.Equal(0.5f, saved.ControlSettings.MouseSensitivity.Value);
            Assert.Equal(0, saved.GraphicSettings.ResolutionModel.CurrentResolutionIndex.Value);

            Press(settings, "apply/button");
            Assert.Equal(1, accepted);
            Assert.Equal(0.9f, saved.ControlSettings.MouseSensitivity.Value);
            Assert.Equal(1, saved.GraphicSettings.ResolutionModel.CurrentResolutionIndex.Value);

            // Edits not accepted are dropped when the screen is hidden by another one.
            sensitivity.value = 0.2f;
            Press(settings, "graphic/resolutionSelector/previous/button");
            Press(settings, "graphic/graphicQualitySelector/previous/button");
            Press(topBar, "tabs0/button");
            Assert.False(Shown(settings));
            Assert.Equal(0.9f, saved.ControlSettings.MouseSensitivity.Value);
            Assert.Equal(1, saved.GraphicSettings.ResolutionModel.CurrentResolutionIndex.Value);
            Assert.Equal(UI.Data.GraphicQuality.High, saved.GraphicSettings.GraphicQuality.Value);
            Press(topBar, "tabs4/button");
            Assert.Equal(0.9f, sensitivity.value);
            Assert.Equal("2560х1440", Text(settings, "graphic/resolutionSelector/value"));
            Assert.Equal("Высокое", Text(settings, "graphic/graphicQualitySelector/value"));
            // High is the last quality: nothing after it.
            Assert.False(Child(settings, "graphic/graphicQualitySelector/next/button").GetComponent<Button>().interactable);
            Assert.Equal(1, accepted);

            Press(settings, "default/button");
            Assert.Equal(1, defaults);
            Assert.Equal(0.5f, saved.ControlSettings.MouseSensitivity.Value);
            Assert.Equal(0, saved.GraphicSettings.ResolutionModel.CurrentResolutionIndex.Value);
            Assert.Equal(0.5f, sensitivity.value);
            Assert.Equal("1920х1080", Text(settings, "graphic/resolutionSelector/value"));

            // A second press while the value still slides: the label ends in its place.
            Transform label = Child(settings, "graphic/resolutionSelector/value");
            float x = label.position.x;
            Child(settings, "graphic/resolutionSelector/next/button").GetComponent<Button>().onClick.Invoke();
            Host.RunFrames(1);
            Press(settings, "graphic/resolutionSelector/previous/button");
            Assert.Equal(x, label.position.x);
        }
    }
}

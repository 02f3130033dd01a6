using UI.Components;
using UI.Data;
using UI.Tests;
using UI.Views;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Tests.UiScene;

namespace Tests
{
    // Colour themes: picking another theme in the settings (menu of the UI test scene) goes
    // through ThemeData.ChangeColorTheme, and the painters and buttons repaint from its colours.
    public class UiThemeTests
    {
        [Fact]
        public void ChangingTheThemeRepaintsButtonsAndTabs()
        {
            Load(SceneType.Menu);
            ThemeData.ChangeColorTheme(ColorThemesName.Dark);
            try
            {
                var topBar = Find<TopBarView>();
                Press(topBar, "tabs4/button");
                var settings = Find<SettingsView>();
                Press(settings, "tabBar/tabItems1/button");
                Image apply = Child(settings, "apply/substrate").GetComponent<Image>();
                Image selectedTab = Child(settings, "tabBar/tabItems1/substrate").GetComponent<Image>();
                Image topBarTab = Child(topBar, "tabs4/icon").GetComponent<Image>();
                Color darkApply = apply.color;
                Assert.Equal(ThemeData.GetElementColor(ColorsGroup.Base, (int)BaseState.White), darkApply);

                Press(settings, "interface/colorTheme/next/button");
                Assert.Equal(ColorThemesName.Light, ThemeData.SelectedColorTheme);
                Assert.NotEqual(darkApply, apply.color);
                Assert.Equal(ThemeData.GetElementColor(ColorsGroup.Base, (int)BaseState.White), apply.color);
                Assert.Equal(ThemeData.GetElementColor(ColorsGroup.Additional, 7), selectedTab.color);
                Assert.Equal(ThemeData.GetElementColor(ColorsGroup.Base, 4), topBarTab.color);

                // Not accepted: leaving the screen puts the saved theme back, and the paint with it.
                Press(topBar, "tabs0/button");
                Assert.Equal(ColorThemesName.Dark, ThemeData.SelectedColorTheme);
                Assert.Equal(darkApply, apply.color);
            }
            finally
            {
                ThemeData.ChangeColorTheme(ColorThemesName.Dark);
            }
        }
    }
}

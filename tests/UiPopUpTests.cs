/*
 * Drives TestPopUp's inspector methods in the menu scene and checks the pop-ups they create
 * through the labels and components under each PopUpView. The big pop-up and the small one exist
 * side by side, so the test tells them apart by instance. It presses a button to close the big one
 * and then closes everything else with CloseAllPopUps.
 */
using System.Linq;
using UI;
using UI.Components;
using UI.Tests;
using UnityEngine;
using Xunit;
using static Tests.UiScene;

namespace Tests
{
    // Pop-ups (TestPopUp's buttons in the menu of the UI test scene): one button per ButtonsModel,
    // a press runs its operation, no buttons means the loader, closing destroys the view.
    public class UiPopUpTests
    {
        [Fact]
        public void PopUpShowsItsButtonsOrTheLoaderAndClosing()
        {
            TemporaryModelLoader loader = Load(SceneType.Menu);
            var test = loader.GetComponent<TestPopUp>();

            test.ShowBigPopUpWithButtons();
            // Thirty frames give the pop-up time to be created and to finish fading in, so Shown
            // sees full opacity.
            Host.RunFrames(30);
            PopUpView big = Assert.Single(FindAll<PopUpView>());
            Assert.True(Shown(big));
            Assert.Equal("Большое окно", Text(big, "title"));
            AccentButton accent = Assert.Single(big.GetComponentsInChildren<AccentButton>());
            AlternativeButton alternative = Assert.Single(big.GetComponentsInChildren<AlternativeButton>());
            Assert.Equal("Совсем закрыть", Text(accent, "label"));
            Assert.Equal("Закрыть", Text(alternative, "label"));
            Assert.Empty(big.GetComponentsInChildren<Loader>());

            test.ShowSmallPopUp();
            Host.RunFrames(30);
            // The big pop-up is still there, so the new one is whichever instance isn't it.
            PopUpView small = FindAll<PopUpView>().Single(p => p != big);
            Assert.Equal("Маленькое сообщение", Text(small, "message"));
            Assert.Single(small.GetComponentsInChildren<Loader>());
            Assert.Empty(small.GetComponentsInChildren<AccentButton>());
            // Both calls take effect at once, with no frames run in between: the shown pop-up's
            // message changes in place.
            SetField(test, "_smallPopUpValue", "Новый текст");
            test.ChangeSmallPopUpValue();
            Assert.Equal("Новый текст", Text(small, "message"));

            // The big pop-up's buttons both close it.
            Press(alternative, "button");
            // Unity overloads == so that a destroyed object equals null even though the C#
            // reference isn't null; Assert.Null would not see it as gone.
            Assert.True(big == null);
            Assert.Same(small, Assert.Single(FindAll<PopUpView>()));

            test.CloseAllPopUps();
            // One frame is enough, because Object.Destroy takes effect at the end of the current
            // frame.
            Host.RunFrame();
            Assert.Empty(FindAll<PopUpView>());
        }
    }
}

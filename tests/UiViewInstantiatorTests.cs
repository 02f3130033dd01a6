using System.Linq;
using UI;
using UI.Tests;
using UI.Views;
using UnityEngine;
using Xunit;
using static Tests.UiScene;

namespace Tests
{
    // Screens through ViewInstantiator (the menu of the UI test scene): a screen is made from its
    // prefab once and reused, shown with a fade that hides the screen before it (not the top-bar
    // overlay), and pop-ups go on top without hiding anything.
    public class UiViewInstantiatorTests
    {
        [Fact]
        public void ScreensFadeInReplaceEachOtherAndPopUpsStackOnTop()
        {
            TemporaryModelLoader loader = Load(SceneType.Menu);
            var topBar = Find<TopBarView>();
            var createGame = Find<CreateGameView>();
            Assert.Empty(FindAll<NewsView>());

            Child(topBar, "tabs2/button").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            NewsView news = Assert.Single(FindAll<NewsView>());
            // A 0.3 s fade from transparent; the screen before it is hidden at once.
            Host.RunFrames(6);
            Assert.InRange(Alpha(news), 0.1f, 0.9f);
            Assert.Equal(0f, Alpha(createGame));
            Assert.False(Child(createGame, "canvasGroup").GetComponent<CanvasGroup>().interactable);
            Host.RunFrames(20);
            Assert.True(Shown(news));
            Assert.True(Shown(topBar));

            // Back and forth: the same two instances.
            Press(topBar, "tabs0/button");
            Press(topBar, "tabs2/button");
            Assert.Same(news, Assert.Single(FindAll<NewsView>()));
            Assert.Same(createGame, Assert.Single(FindAll<CreateGameView>()));
            Assert.True(Shown(news));
            Assert.False(Shown(createGame));

            // Each pop-up is a new instance after everything else under the canvas; the screen
            // stays shown.
            var popUps = loader.GetComponent<TestPopUp>();
            popUps.ShowSmallPopUp();
            popUps.ShowBigPopUp();
            Host.RunFrames(30);
            PopUpView[] shown = FindAll<PopUpView>();
            Assert.Equal(2, shown.Length);
            Assert.All(shown, p => Assert.True(Shown(p)));
            Assert.True(Shown(news));
            Transform canvas = news.transform.parent;
            Assert.All(shown, p => Assert.True(p.transform.GetSiblingIndex() >= canvas.childCount - 2));
        }
    }
}

using System.Collections.Generic;
using Handlers;
using InGameLevel;
using UI.Views;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.GameSceneDriver;

namespace Tests
{
    /// <summary>
    /// The local (hot-seat) game from the scene's start: two players at one mouse.
    /// </summary>
    public class GameLocalTests
    {
        [Fact]
        public void ALegalMoveByMouseMovesTheFigureAndFillsTheHistory()
        {
            StartLocal(300, 5);
            GameObject pawn = TopFigure("e2");

            Drag("e2", "e4");

            Assert.True(IsOn(pawn, "e4"));
            Assert.Null(TopFigure("e2"));
            Assert.Equal(new List<string> { "E2-E4|" }, History());

            // Black is to move now: a white figure does not move.
            GameObject knight = TopFigure("g1");
            Drag("g1", "f3");
            Assert.True(IsOn(knight, "g1"));
            Drag("e7", "e5");
            Assert.Equal(new List<string> { "E2-E4|E7-E5" }, History());
        }

        [Fact]
        public void AnIllegalDropReturnsTheFigure()
        {
            StartLocal(300, 5);
            GameObject pawn = TopFigure("e2");

            Drag("e2", "e5");

            Assert.True(IsOn(pawn, "e2"));
            Assert.Empty(History());
        }

        // White's king walks onto its own figures into the corner; Black's queen takes h2 with the
        // knight behind it.
        [Fact]
        public void AShortGameToMateShowsTheEndScreenWithTheWinner()
        {
            StartLocal(300, 5);
            string[] moves = { "e1-f1", "e7-e5", "f1-g1", "g8-f6", "g1-h1", "f6-g4", "a2-a3", "d8-h4", "a3-a4", "h4-h2" };
            foreach (string move in moves)
            {
                Assert.Null(EndTitle());
                Drag(move.Substring(0, 2), move.Substring(3, 2));
            }

            Assert.Equal(5, History().Count);
            // The end screen speaks for the first player (White, "Игрок 1").
            Assert.Equal("ПОРАЖЕНИЕ", EndTitle());
            Assert.Equal("Соперник поставил мат", EndReason());
        }

        [Fact]
        public void AFlagFallEndsTheGame()
        {
            StartLocal(2, 0);
            // The clocks start with the first move: Black's runs out.
            Drag("e2", "e4");
            Assert.Null(EndTitle());
            Host.RunFrames(120);

            Assert.Equal("ПОБЕДА", EndTitle());
            Assert.Equal("У соперника закончилось время", EndReason());
        }

        // Right drag turns the camera about the pivot, the wheel brings it nearer, F puts the pivot
        // on the figure under the cursor, Shift+F back, Alt+F looks at the figure. The settings
        // overlay stops the camera and the board; Accept applies the resolution and the master
        // volume; Back unlocks. Exit goes back to the menu.
        [Fact]
        public void TheCameraTheInGameSettingsAndExit()
        {
            StartLocal(300, 5);
            Camera camera = DataHandler.MainCamera;
            Transform pivot = DataHandler.GP_PARAMS.Scripts.Camera.PivotPointObject.transform;
            float Distance() => (camera.transform.position - pivot.position).magnitude;
            void Run(KeyCode? modifier, params KeyCode[] keys)
            {
                if (modifier.HasValue) InputDevice.PressKey(modifier.Value);
                foreach (KeyCode key in keys) InputDevice.TapKey(key);
                for (int i = 0; i < 10; i++)
                {
                    InputDevice.SetAxis("Mouse X", 1f);
                    Host.RunFrame();
                }
                if (modifier.HasValue) InputDevice.ReleaseKey(modifier.Value);
                Host.RunFrames(120);
            }
            void Point(string cell)
            {
                InputDevice.SetMousePosition(camera.WorldToScreenPoint(TopFigure(cell).transform.position));
                Host.RunFrame();
            }

            Vector3 start = camera.transform.position;
            float distance = Distance();
            Run(KeyCode.Mouse1);
            Assert.True((camera.transform.position - start).magnitude > 1f);
            Assert.Equal(distance, Distance(), 2);
            InputDevice.Scroll(Vector2.up);
            InputDevice.SetAxis("Mouse ScrollWheel", 1f);
            Run(null);
            Assert.True(Distance() < distance - 1f);
            Point("e2");
            Run(null, KeyCode.F);
            Assert.Equal(TopFigure("e2").transform.position, pivot.position);
            Run(KeyCode.LeftShift, KeyCode.F);
            Assert.Equal(Vector3.zero, pivot.position);
            Point("g1");
            Run(KeyCode.LeftAlt, KeyCode.F);
            Vector3 toKnight = (TopFigure("g1").transform.position - camera.transform.position).normalized;
            Assert.True(Vector3.Dot(toKnight, camera.transform.forward) > 0.999f);

            ClickControl("_settinigs");
            var settings = Object.FindObjectOfType<SettingsView>();
            Vector3 locked = camera.transform.position;
            Run(KeyCode.Mouse1);
            Drag("e2", "e4");
            Assert.Equal(locked, camera.transform.position);
            Assert.Empty(History());
            try
            {
                UiScene.Press(settings, "tabBar/tabItems3/button");
                UiScene.Press(settings, "graphic/resolutionSelector/previous/button");
                UiScene.Child(settings, "sound/generalVolume/slider").GetComponent<Slider>().value = 0.3f;
                UiScene.Press(settings, "apply/button");
                Assert.Equal((1600, 900), (Screen.width, Screen.height));
                var sounds = Object.FindObjectOfType<SoundController>();
                Assert.Equal(0.3f, UiScene.Field<AudioSource>(sounds, "_moveSound").volume);
                UiScene.Press(settings, "default/button");
                Drag("e2", "e4");
                Assert.Single(History());

                ClickControl("_exit");
                Host.RunFrame();
                Assert.Equal(Consts.SCENES_MAIN_MENU_NAME, SceneManager.GetActiveScene().name);
            }
            finally
            {
                SettingsProvider.Instance.ResetToDefaults();
            }
        }
    }
}

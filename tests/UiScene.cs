using System.Collections.Generic;
using System.Linq;
using Example;
using TMPro;
using UI;
using UI.Data;
using UI.Tests;
using UI.Views;
using UI.Views.CreateGame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the UI test scene (UI/Tests) the way the program does (example/'s builders, loaded by
    /// name with a scene type), and looks at it as a user would: a press is the button's
    /// onClick.Invoke() (only on an interactable button), a shown screen is one whose canvas
    /// group is opaque, texts are read from the labels.
    /// </summary>
    internal static class UiScene
    {
        public static TemporaryModelLoader Load(SceneType sceneType, InterfaceStyle style = InterfaceStyle.Classic)
        {
            ClientStart.Boot(new Options { UiScene = sceneType, UiStyle = style });
            Host.LoadScene(UiTestScene.Name);
            // Start loads the models into the bootstrap; the views' own Start runs a frame later
            // and the first fade ends after 0.3 s.
            Host.RunFrames(30);
            return Object.FindObjectOfType<TemporaryModelLoader>();
        }

        public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

        public static T[] FindAll<T>() where T : Object => Object.FindObjectsOfType<T>();

        /// <summary>The child at path ("a/b") under component; the builders name children after
        /// the fields that hold them.</summary>
        public static Transform Child(Component component, string path)
        {
            Transform transform = component.transform;
            foreach (string name in path.Split('/'))
            {
                transform = transform.Find(name);
                Assert.True(transform != null, $"{component.name} has no {path}");
            }
            return transform;
        }

        /// <summary>Presses the button at path and lets half a second pass.</summary>
        public static void Press(Component component, string path)
        {
            var button = Child(component, path).GetComponent<Button>();
            Assert.True(button.interactable, $"{path} of {component.name} can't be pressed");
            button.onClick.Invoke();
            Host.RunFrames(30);
        }

        public static string Text(Component component, string path) => Child(component, path).GetComponent<TMP_Text>().text;

        public static void Type(Component component, string path, string text)
            => Child(component, path).GetComponent<TMP_InputField>().text = text;

        /// <summary>Opacity of a screen (its canvas group).</summary>
        public static float Alpha(View view) => Child(view, "canvasGroup").GetComponent<CanvasGroup>().alpha;

        public static bool Shown(View view) => Alpha(view) == 1f;

        public static bool ShowsNickname(string nickname) =>
            Find<ProfileWidget>() is ProfileWidget profile && Text(profile, "name") == nickname;

        /// <summary>The Game screen's quick-game time buttons (1+0, 3+2, 5+0, 10+0).</summary>
        public static List<TimeButton> QuickGamePresets() =>
            Field<List<TimeButton>>(Field<FastGame>(Find<CreateGameView>(), "_fastGame"), "_timeButtons");

        /// <summary>The pop-up with the title, null if there is none.</summary>
        public static PopUpView PopUp(string title) => FindAll<PopUpView>().SingleOrDefault(p => Text(p, "title") == title);

        /// <summary>A value the inspector shows (a serialized or private field).</summary>
        public static T Field<T>(object target, string name) => (T)SerializedFieldFiller.Get(target, name);

        /// <summary>Edits a value as the inspector would.</summary>
        public static void SetField(object target, string name, object value) => SerializedFieldFiller.Set(target, name, value);
    }
}

/*
 * Drives the splash scene frame by frame through the test host and records each scene request with
 * its time. The handler sits on the static Host.SceneRequested event, and the finally block
 * removes it so later tests don't collect requests. One test samples the filter image's alpha to
 * trace the fade; the other presses a key and checks that the request comes early.
 */
using System.Collections.Generic;
using System.Linq;
using SplashscreenLevel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SplashTests
    {
        // Scene 0 covers the screen, fades the filter out step by step, holds, fades it back in,
        // then asks for scene 1.
        [Fact]
        public void SplashFadesThenRequestsTheMainMenu()
        {
            var requests = new List<(string scene, float time)>();
            void OnRequested(string s) => requests.Add((s, Time.time));
            Host.SceneRequested += OnRequested;
            try
            {
                ClientStart.Splash();
                Image filter = Object.FindObjectOfType<MainSceneLoader>().GetComponentInChildren<Image>();
                Text version = Object.FindObjectOfType<VersionWriter>().GetComponentInChildren<Text>();
                // Diagnostics is kept across scene loads.
                Assert.Equal("DontDestroyOnLoad", Classes.Diagnostics.Instance.gameObject.scene.name);
                var alphas = new List<float>();
                // The 10 s bound stops the loop if no request ever comes. Alpha is sampled before
                // each frame, so the first sample is the starting state.
                while (requests.Count == 0 && Time.time < 10f)
                {
                    alphas.Add(filter.color.a);
                    Host.RunFrame();
                }

                Assert.Equal("Версия - " + Application.version, version.text);
                Assert.Equal(1f, alphas[0]);
                Assert.Contains(0f, alphas);
                // Fade out in steps, then back in.
                int firstClear = alphas.IndexOf(0f);
                // More than ten distinct alphas before the first zero shows a gradual fade rather
                // than a jump.
                Assert.True(alphas.Take(firstClear).Distinct().Count() > 10);
                Assert.True(alphas.Last() > 0.9f);
                Assert.Equal("1", Assert.Single(requests).scene);
                // 0.25 s delay + 0.5 s fade + 2 s hold + 0.5 s fade.
                Assert.InRange(requests[0].time, 3.2f, 3.4f);
            }
            finally
            {
                Host.SceneRequested -= OnRequested;
            }
        }

        [Fact]
        public void AnyKeySkipsToTheMainMenu()
        {
            var requests = new List<float>();
            void OnRequested(string s) => requests.Add(Time.time);
            Host.SceneRequested += OnRequested;
            try
            {
                ClientStart.Splash();
                Host.RunFrames(30);
                InputDevice.TapKey(KeyCode.Space);
                // A request at 0.5 to 0.55 s, well before the 3.25 s of the full sequence, shows
                // the key press cut it short.
                Host.RunUntil(() => requests.Count > 0, 10f);

                Assert.InRange(Assert.Single(requests), 0.5f, 0.55f);
            }
            finally
            {
                Host.SceneRequested -= OnRequested;
            }
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using Handlers;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using static Tests.GameSceneDriver;

namespace Tests
{
    public class ZZScratch
    {
        private readonly ITestOutputHelper _out;
        public ZZScratch(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void Probe()
        {
            var logs = new List<string>();
            Application.LogCallback cb = (m, s, t) => { if (t != LogType.Log) logs.Add($"{t}: {m} | {s?.Split('\n').FirstOrDefault()}"); };
            Application.logMessageReceived += cb;
            try
            {
                StartLocal(300, 5);
                var cam = DataHandler.MainCamera.transform;
                _out.WriteLine($"cam0 {cam.position}");
                InputDevice.PressMouseButton(1);
                for (int i = 0; i < 10; i++) { InputDevice.SetAxis("Mouse X", 1f); Host.RunFrame(); }
                InputDevice.ReleaseMouseButton(1);
                Host.RunFrames(60);
                _out.WriteLine($"cam rotated {cam.position}");
                for (int i = 0; i < 5; i++) { InputDevice.Scroll(new Vector2(0, 1)); InputDevice.SetAxis("Mouse ScrollWheel", 0.1f); Host.RunFrame(); }
                Host.RunFrames(60);
                _out.WriteLine($"cam zoomed {cam.position} dist {(cam.position - Vector3.zero).magnitude}");
                InputDevice.SetMousePosition(DataHandler.MainCamera.WorldToScreenPoint(TopFigure("e2").transform.position));
                InputDevice.TapKey(KeyCode.F);
                Host.RunFrames(60);
                _out.WriteLine($"pivot {DataHandler.GP_PARAMS.Scripts.Camera.PivotPointObject.transform.position} cam {cam.position}");
                // settings
                ClickControl("_settinigs");
                Host.RunFrames(5);
                _out.WriteLine($"locked {InGameLevel.UICohesive.Instance.IsGameplayLocked}");
                var sv = Object.FindObjectOfType<UI.Views.SettingsView>();
                _out.WriteLine($"settings view {sv != null}");
                GameObject pawn = TopFigure("d2");
                Drag("d2", "d4");
                _out.WriteLine($"moved while locked: {!IsOn(pawn, "d2")}");
                Host.RunFrame();
                var apply = (UnityEngine.UI.Button)Example.SerializedFieldFiller.Get(Example.SerializedFieldFiller.Get(sv, "_apply"), "_button");
                apply.onClick.Invoke();
                Host.RunFrames(3);
                _out.WriteLine($"after apply locked {InGameLevel.UICohesive.Instance.IsGameplayLocked} screen {Screen.width}x{Screen.height}");
                var back = (UnityEngine.UI.Button)Example.SerializedFieldFiller.Get(Example.SerializedFieldFiller.Get(sv, "_default"), "_button");
                back.onClick.Invoke();
                Host.RunFrames(30);
                _out.WriteLine($"after back locked {InGameLevel.UICohesive.Instance.IsGameplayLocked}");
                Drag("d2", "d4");
                _out.WriteLine($"moved after unlock: {IsOn(pawn, "d4")}");
                // exit
                ClickControl("_exit");
                Host.RunFrames(3);
                _out.WriteLine($"scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
            }
            finally
            {
                Application.logMessageReceived -= cb;
                foreach (var l in logs.Distinct()) _out.WriteLine(l);
            }
        }
    }
}

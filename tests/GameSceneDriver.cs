using System.Collections.Generic;
using System.Linq;
using Example;
using Handlers;
using TMPro;
using UI;
using UI.Components;
using UI.Game;
using UnityEngine;
using UnityEngine.UI;
using static Types;

namespace Tests
{
    /// <summary>
    /// The game scene as the menu starts it (SessionContext set, then the scene loaded by name
    /// through example/'s builder), and a player at it: the mouse over the scene's own camera, the
    /// screen's texts and buttons.
    /// </summary>
    internal static class GameSceneDriver
    {
        /// <summary>Figures land and animations end within this time (simulated).</summary>
        public const float SettleSeconds = 1f;

        public static void StartLocal(int mainTime, int additionalTime)
        {
            ClientStart.Boot(new Options());
            SessionContext.SceneMode = SceneMode.Local;
            SessionContext.MainTime = mainTime;
            SessionContext.AdditionalTime = additionalTime;
            SessionContext.IsInfinityMode = false;
            Host.LoadScene(Consts.SCENES_IN_GAME_NAME);
            Settle();
        }

        public static void Settle() => Host.RunFrames((int)(SettleSeconds / Host.FrameStep));

        /// <summary>The figure object on top of the cell (the one nearest the camera).</summary>
        public static GameObject TopFigure(string cell)
        {
            Vector3 position = ChessBoard.C(cell).ToPosition();
            return GameObject.Find("Figures").transform.Cast<Transform>()
                .Where(t => t.gameObject.activeSelf && Mathf.Abs(t.position.x - position.x) < 0.01f
                                                     && Mathf.Abs(t.position.y - position.y) < 0.01f)
                .OrderBy(t => t.position.z).Select(t => t.gameObject).FirstOrDefault();
        }

        public static bool IsOn(GameObject figure, string cell)
            => (figure.transform.position - ChessBoard.C(cell).ToPosition()).magnitude < 0.01f;

        /// <summary>
        /// Button down on the top figure of one cell, drag, button up over the other cell's
        /// centre on the board, then the animations play out.
        /// </summary>
        public static void Drag(string from, string to)
        {
            Camera camera = DataHandler.MainCamera;
            Vector3 target = ChessBoard.C(to).ToPosition();
            target.z = 0f;
            InputDevice.SetMousePosition(camera.WorldToScreenPoint(TopFigure(from).transform.position));
            InputDevice.PressMouseButton(0);
            Host.RunFrames(2);
            InputDevice.SetMousePosition(camera.WorldToScreenPoint(target));
            Host.RunFrames(10);
            InputDevice.ReleaseMouseButton(0);
            Settle();
        }

        /// <summary>The history rows as "white|black".</summary>
        public static List<string> History()
            => Object.FindObjectsOfType<MoveItem>()
                .Select(item => Text(item, "_whiteMove") + "|" + Text(item, "_blackMove")).ToList();

        /// <summary>The end screen's title, null while it is not shown.</summary>
        public static string EndTitle()
        {
            EndGameView view = Object.FindObjectOfType<EndGameView>();
            return view == null ? null : Text(view, "_title");
        }

        public static string EndReason() => Text(Object.FindObjectOfType<EndGameView>(), "_reason");

        /// <summary>A click on a button of the pop-up shown (drawn a frame before), found by its
        /// label.</summary>
        public static void ClickPopUp(string label)
        {
            Host.RunFrame();
            PopUpView popUp = Object.FindObjectOfType<PopUpView>();
            Component button = popUp.GetComponentsInChildren<AccentButton>().Cast<Component>()
                .Concat(popUp.GetComponentsInChildren<AlternativeButton>())
                .First(b => b.GetComponentsInChildren<TMP_Text>(true).Any(t => t.text == label));
            UiScene.Field<Button>(button, "_button").onClick.Invoke();
            Host.RunFrame();
        }

        /// <summary>A click on one of the HUD's control buttons (_giveUp, _exit, _draw, ...).</summary>
        public static void ClickControl(string field)
        {
            var panel = Object.FindObjectOfType<GameControlPanel>();
            var control = UiScene.Field<ControlButton>(panel, field);
            UiScene.Field<Button>(control, "_button").onClick.Invoke();
            Host.RunFrame();
        }

        private static string Text(object owner, string field) => UiScene.Field<TMP_Text>(owner, field).text;
    }
}

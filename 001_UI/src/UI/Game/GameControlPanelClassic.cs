/*
 * Control panel for classic games. Each player is shown on two scoreboards, a mini one and a full
 * one, and players, clocks and turn state are always pushed to both. When the base panel is
 * toggled, the mini scoreboards hide while the panel is shown and fade back in when it is hidden.
 */
using UI.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Game
{
    public class GameControlPanelClassic : GameControlPanel
    {
        [SerializeField, Space] private TMP_Text _id;
        [SerializeField] private PlayerScoreboardMini _mainPlayerMini;
        [SerializeField] private PlayerScoreboardMini _opponentPlayerMini;
        [SerializeField] private PlayerScoreboardClassic _mainPlayerClassic;
        [SerializeField] private PlayerScoreboardClassic _opponentPlayerClassic;

        /// <summary>
        /// A null room ID hides the label and leaves its text unchanged; any other ID is written as
        /// its decimal text.
        /// </summary>
        public void SetID(int? roomID)
        {
            if (roomID == null)
            {
                _id.gameObject.SetActive(false);
                return;
            }

            _id.text = roomID.ToString();
        }

        public void SetPlayers(PlayerModel mainPlayer, PlayerModel opponentPlayer)
        {
            _mainPlayerMini.Initialize(mainPlayer);
            _opponentPlayerMini.Initialize(opponentPlayer);
            _mainPlayerClassic.Initialize(mainPlayer);
            _opponentPlayerClassic.Initialize(opponentPlayer);
        }

        /// <summary>
        /// All four scoreboards receive the same active team.
        /// </summary>
        public void ChangeActivePlayer(OwnerTeam team)
        {
            _mainPlayerMini.SetTurnStatus(team);
            _mainPlayerClassic.SetTurnStatus(team);
            _opponentPlayerMini.SetTurnStatus(team);
            _opponentPlayerClassic.SetTurnStatus(team);
        }

        public void ChangeTimeMainPlayer(int current)
        {
            _mainPlayerMini.SetTime(current);
            _mainPlayerClassic.SetTime(current);
        }

        public void ChangeTimeOpponentPlayer(int current)
        {
            _opponentPlayerMini.SetTime(current);
            _opponentPlayerClassic.SetTime(current);
        }

        protected override void ToggleControlPanel()
        {
            // The base toggle runs first, so IsShowed already holds the new state when the mini
            // scoreboards are updated.
            base.ToggleControlPanel();

            if (IsShowed)
            {
                _mainPlayerMini.Hide();
                _opponentPlayerMini.Hide();
                return;
            }
            
            _mainPlayerMini.Show();
            _opponentPlayerMini.Show();
        }
    }
}

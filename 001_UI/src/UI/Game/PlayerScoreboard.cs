/*
 * Base player board: it shows a player's name, team flag color and remaining time, both as mm:ss
 * text and as a TimeBar. It highlights itself when the active team equals the player's own team.
 * Initialize stores that team and must run before SetTurnStatus, since highlighting compares
 * against it.
 */
using System;
using TMPro;
using UI.Components;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Game
{
    public abstract class PlayerScoreboard : MonoBehaviour
    {
        [SerializeField] private TMP_Text _name;
        [SerializeField] private TMP_Text _time;
        [SerializeField] private Image _teamFlag;
        [SerializeField] private TimeBar _timeBar;

        private OwnerTeam _playerTeam;
        private float _maximumTime;

        public virtual void Initialize(PlayerModel playerModel)
        {
            _playerTeam = playerModel.PlayerTeam;
            _name.text = playerModel.Name;

            // Compares the team with itself, so every board starts highlighted until SetTurnStatus
            // is called with the real active team.
            SetTurnStatus(_playerTeam);
            SetTime(playerModel.MaximumTimeMs);
            _maximumTime = playerModel.MaximumTimeMs;

            SetTeamFlag();
            _timeBar.Initialize(playerModel.MaximumTimeMs);
        }

        public void SetTurnStatus(OwnerTeam playerTeam)
        {
            SetTimeColor(playerTeam);
            SetSliderColor(playerTeam);
        }

        /// <summary>
        /// Example: 90500 ms becomes "01:30". Only minutes and seconds are shown, so 65 minutes
        /// shows "05:00".
        /// </summary>
        public void SetTime(int timeMs)
        {
            TimeSpan time = TimeSpan.FromMilliseconds(timeMs);
            _time.text = string.Format("{0:mm\\:ss}", time);
            _timeBar.UpdateTime(timeMs);
        }

        private void SetTeamFlag()
        {
            if (_playerTeam == OwnerTeam.White)
            {
                _teamFlag.color = ThemeData.GetElementColor(ColorsGroup.Text, ThemeColorsNames.Gray);
            }
            else
            {
                _teamFlag.color = ThemeData.GetElementColor(ColorsGroup.Text, ThemeColorsNames.SecondaryText);
            }
        }

        /// <summary>
        /// The active board uses the Primary text color and any other board uses Gray.
        /// </summary>
        private void SetTimeColor(OwnerTeam playerTeam)
        {
            if (_playerTeam == playerTeam)
            {
                _time.color = ThemeData.GetElementColor(ColorsGroup.Text, ThemeColorsNames.Primary);
            }
            else
            {
                _time.color = ThemeData.GetElementColor(ColorsGroup.Text, ThemeColorsNames.Gray);
            }
        }

        private void SetSliderColor(OwnerTeam playerTeam)
        {
            if (_playerTeam == playerTeam)
            {
                _timeBar.StartAnimation();
            }
            else
            {
                _timeBar.StopAnimation();
            }
        }
    }
}

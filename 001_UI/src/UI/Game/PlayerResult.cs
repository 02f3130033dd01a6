/*
 * Shows one player's result at the end of a match: avatar (the default sprite when none is set),
 * name, team flag, the rating after the match and, when both ratings are known, how much it
 * changed and in which direction. Initialize stores the PlayerResultModel, loads the positive and
 * negative colors from ThemeData and subscribes to theme changes; OnDestroy detaches that
 * subscription. A theme change only reloads the two color fields, because the rating texts are
 * painted once, in Initialize.
 */
using System;
using UI.Data;
using TMPro;
using UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Game
{
    public class PlayerResult : MonoBehaviour
    {
        [SerializeField] private Image _avatar;
        [SerializeField] private TMP_Text _nickname;

        [Space, SerializeField] private GameObject _ratingContainer;
        [SerializeField] private TMP_Text _newRating;
        [SerializeField] private TMP_Text _ratingChanges;
        [SerializeField] private Image _ratingChangesIcon;

        [Space, SerializeField] private TeamFlag _teamFlag;

        private PlayerResultModel _playerResult;

        private Color _positive;
        private Color _negative;

        /// <summary>
        /// The in modifier on a class reference only stops the parameter from being reassigned; the
        /// same model object is shared with the caller.
        /// </summary>
        public void Initialize(in PlayerResultModel playerResult)
        {
            _playerResult = playerResult;
            ThemeData.OnColorThemeChange += SetColor;
            SetColor();
            SetAvatar();
            _nickname.text = playerResult.Name;
            SetRating();
            SetRatingChanges();
            _teamFlag.Initialize(playerResult.OwnerTeam);
        }

        private void SetAvatar()
        {
            _avatar.sprite = _playerResult.Avatar == null ? SpriteData.DefaultAvatar : _playerResult.Avatar;
        }

        private void SetRating()
        {
            // The rating shown is NewRating when present, otherwise StartRating; when both are
            // null the whole rating block is hidden.
            if (_playerResult.NewRating.HasValue == false && _playerResult.StartRating.HasValue == false)
            {
                _ratingContainer.SetActive(false);
                return;
            }

            if (_playerResult.NewRating.HasValue == false)
            {
                _newRating.text = _playerResult.StartRating.ToString();
                return;
            }

            _newRating.text = _playerResult.NewRating.ToString();
        }

        private void SetRatingChanges()
        {
            // Needs both ratings. Example: start 1500 and new 1512 give 1500 - 1512 = -12, shown
            // as 12 in the positive color with the icon left as placed; start 1512 and new 1500
            // show 12 in the negative color with the icon turned.
            if (_playerResult.NewRating.HasValue == false || _playerResult.StartRating.HasValue == false)
            {
                _ratingChanges.gameObject.SetActive(false);
                return;
            }

            int? ratingChanges = _playerResult.StartRating - _playerResult.NewRating;
            _ratingChanges.text = Math.Abs(ratingChanges.Value).ToString();
            SetRatingColors();
            SetDirectionArrow();
        }

        private void SetRatingColors()
        {
            // Equal ratings are not greater, so they get the negative color.
            if (_playerResult.NewRating > _playerResult.StartRating)
            {
                _ratingChangesIcon.color = _positive;
                _ratingChanges.color = _positive;
                return;
            }

            _ratingChangesIcon.color = _negative;
            _ratingChanges.color = _negative;
        }

        private void SetDirectionArrow()
        {
            // A drop rotates the icon 180 degrees about Y and Z, relative to its current rotation;
            // a rise or no change leaves the icon as placed.
            int ratingRotation = 180;

            if (_playerResult.NewRating < _playerResult.StartRating)
                _ratingChangesIcon.transform.Rotate(0, ratingRotation, ratingRotation);
        }

        private void SetColor()
        {
            _positive = ThemeData.GetElementColor(ColorsGroup.Interactive, (short)ElementColorsInteractive.Attention);
            _negative = ThemeData.GetElementColor(ColorsGroup.Interactive, (short)ElementColorsInteractive.Negative);
        }

        private void OnDestroy()
        {
            ThemeData.OnColorThemeChange -= SetColor;
        }
    }

    /// <summary>
    /// Plain data passed to PlayerResult.Initialize; either rating may be null, and the view
    /// handles each combination.
    /// </summary>
    public class PlayerResultModel
    {
        public Sprite Avatar;
        public string Name;
        public int? StartRating;
        public int? NewRating;
        public OwnerTeam OwnerTeam;
    }
}

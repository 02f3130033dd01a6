/*
 * Unity dialog for choosing single-player time controls. Preset TimeButtons write both values into
 * two TimeSelectors. Whenever either selector changes, every preset is re-marked, so only the
 * preset matching both current values is selected. Cancel and Create are re-raised as events, and
 * Create carries the two selector values for the presenter to convert.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UI.Components;
using UI.Views.CreateGame;
using UnityEngine;

namespace UI.Views
{
    public class GameConfigurationView : View
    {
        public event Action OnCancelClick;
        public event Action<int, int> OnCreateGameClick;

        [Space, SerializeField]
        private TMP_Text _title;

        [SerializeField]
        private List<TimeButton> _timeButtons;

        [SerializeField]
        private TimeSelector _mainTime;

        [SerializeField]
        private TimeSelector _additionalTime;

        [Space, SerializeField]
        private AlternativeButton _cancel;

        [SerializeField]
        private AccentButton _createGame;

        public override void Initialize(IModel model)
        {
            // The dialog opens at one minute of main time and no additional time.
            var defaultMainTime = 1;
            var defaultAdditionalTime = 0;
            _mainTime.Initialize(defaultMainTime);
            _additionalTime.Initialize(defaultAdditionalTime);
            // Subscribe also initializes each TimeButton, so the presets work only after this
            // call.
            Subscribe();
            
            // The model is not stored, and a wrong type is only logged.
            if (model is GameConfigurationModel == false)
            {
                Classes.ValravioLogger.Log(Classes.LogLevel.Error, "Class: 'TournamentSelectionView', Method: 'Initialize', Message: 'model is not GameConfigurationModel'");
            }
        }

        public override void Unsubscribe()
        {
            foreach (var timeButton in _timeButtons)
            {
                timeButton.OnButtonClick -= SelectTime;
            }

            _mainTime.OnValueChange -= ChangeMainTime;
            _additionalTime.OnValueChange -= ChangeAdditionalTime;
            _cancel.OnButtonClick -= Cancel;
            _createGame.OnButtonClick -= CreateGame;
        }

        protected override void Subscribe()
        {
            foreach (var timeButton in _timeButtons)
            {
                timeButton.Initialize();
                timeButton.OnButtonClick += SelectTime;
            }

            _mainTime.OnValueChange += ChangeMainTime;
            _additionalTime.OnValueChange += ChangeAdditionalTime;
            _cancel.OnButtonClick += Cancel;
            _createGame.OnButtonClick += CreateGame;
        }

        /// <summary>
        /// Preset highlighting is updated by the selectors' change handlers, not here.
        /// </summary>
        private void SelectTime(int mainTime, int additionalTime)
        {
            _mainTime.SetValue(mainTime);
            _additionalTime.SetValue(additionalTime);
        }

        private void ChangeMainTime(float mainTime)
        {
            foreach (var timeButton in _timeButtons)
            {
                // Compares the new main time with the other selector's current value. For example,
                // preset 3+2 stays selected only when main is 3 and additional is 2. Values must
                // match exactly.
                if (timeButton.MainTime == mainTime && timeButton.AdditionalTime == _additionalTime.Value)
                {
                    timeButton.Select();
                }
                else
                {
                    timeButton.Deselect();
                }
            }
        }

        private void ChangeAdditionalTime(float additionalTime)
        {
            foreach (var timeButton in _timeButtons)
            {
                // Same rule as ChangeMainTime with the roles swapped. When nothing matches, every
                // preset is deselected.
                if (timeButton.MainTime == _mainTime.Value && timeButton.AdditionalTime == additionalTime)
                {
                    timeButton.Select();
                }
                else
                {
                    timeButton.Deselect();
                }
            }
        }

        private void Cancel() =>
            OnCancelClick?.Invoke();

        /// <summary>
        /// Sends the selectors' current values, not the last preset clicked, so manual changes made
        /// after a preset are kept.
        /// </summary>
        private void CreateGame() =>
            OnCreateGameClick?.Invoke(_mainTime.Value, _additionalTime.Value);
    }
}

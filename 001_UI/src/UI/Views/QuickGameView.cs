/*
 * Waiting screen for a quick game search. It shows the game mode as main+additional time, runs a
 * waiting timer while visible and forwards the cancel button as OnCancelClick.
 */
using System;
using UI.Components;
using UnityEngine;

namespace UI.Views
{
    public class QuickGameView : View
    {
        public event Action OnCancelClick;

        [SerializeField] private WaitingTimer _waitingTimer;
        [SerializeField] private Sonar _sonar;
        [SerializeField] private TMPro.TMP_Text _gameMode;
        [SerializeField] private AlternativeButton _cancel;

        public override void Initialize(IModel model)
        {
            // A model of any other type returns quietly, leaving the sonar untouched and the
            // cancel button unsubscribed.
            if (model is not QuickGameModel quickGameModel)
            {
                return;
            }

            _sonar.SetGameModeTime(quickGameModel.MainTime, quickGameModel.AdditionalTime);

            Subscribe();
        }

        public void SetTime(int mainTime, int additionalTime)
        {
            // For example, 5 and 3 are shown as 5+3.
            _gameMode.text = $"{mainTime}+{additionalTime}";
        }

        public override void Show()
        {
            base.Show();
            _waitingTimer.StartTimer();
        }

        public override void Hide()
        {
            base.Hide();
            _waitingTimer.StopTimer();
        }

        public override void Unsubscribe()
        {
            _cancel.OnButtonClick -= CancelSearch;
        }

        protected override void Subscribe()
        {
            _cancel.OnButtonClick += CancelSearch;
        }

        private void CancelSearch()
        {
            OnCancelClick?.Invoke();
        }
    }
}

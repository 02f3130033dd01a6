/*
 * Shows three SystemFlag tiles, one per tournament system. Initialize seeds each tile with its
 * current count and turns tile clicks into per-system events. The Change…Number methods have the
 * (current, previous) signature used for the model's ValueChanged, and they ignore the previous
 * value. Offline mode zeroes every tile without touching the model's counts.
 */
using System;
using Classes;
using UI.Data;
using UnityEngine;

namespace UI.Views
{
    public class SystemSelectionView : View
    {
        [Space] 
        [SerializeField] private SystemFlag _swiss;
        [SerializeField] private SystemFlag _circular;
        [SerializeField] private SystemFlag _knockout;
        
        public event Action<TournamentSystem> OnSwissClick;
        public event Action<TournamentSystem> OnCircularClick;
        public event Action<TournamentSystem> OnKnockoutClick;

        /// <summary>
        /// On a model of the wrong type it logs and returns, leaving the tiles uninitialized and
        /// unsubscribed.
        /// </summary>
        public override void Initialize(IModel model)
        {
            if (model is not SystemSelectionModel systemSelectionModel)
            {
                ValravioLogger.Log(1, "Class: 'TournamentSystemSelectionView', Method: 'Initialize', Message: 'model is not TournamentSystemSelectionModel'");
                return;
            }

            _swiss.Initialize(systemSelectionModel.NumberSwissTournaments.Value);
            _circular.Initialize(systemSelectionModel.NumberCircularTournaments.Value);
            _knockout.Initialize(systemSelectionModel.NumberKnockoutTournaments.Value);
            
            Subscribe();
        }

        /// <summary>
        /// Only the offline state is reapplied on show; online counts come from the presenter.
        /// </summary>
        public override void Show()
        {
            base.Show();
            
            if (!IsOnline)
            {
                SetOffline();
            }
        }

        /// <summary>
        /// Each tile is set to a count of 0, which disables it; the model keeps its values so they
        /// can be restored when back online.
        /// </summary>
        public override void SetOffline()
        {
            base.SetOffline();
            _swiss.SetOfflineStatus();
            _circular.SetOfflineStatus();
            _knockout.SetOfflineStatus();
        }

        public void ChangeSwissTournamentNumber(int current, int previous)
        {
            _swiss.SetNumberTournaments(current);
        }

        public void ChangeCircularTournamentNumber(int current, int previous)
        {
            _circular.SetNumberTournaments(current);
        }

        public void ChangeKnockoutTournamentNumber(int current, int previous)
        {
            _knockout.SetNumberTournaments(current);
        }

        public override void Unsubscribe()
        {
            _swiss.OnButtonClick -= ShowSwissTournaments;
            _circular.OnButtonClick -= ShowCircularTournaments;
            _knockout.OnButtonClick -= ShowKnockoutTournaments;
        }

        protected override void Subscribe()
        {
            _swiss.OnButtonClick += ShowSwissTournaments;
            _circular.OnButtonClick += ShowCircularTournaments;
            _knockout.OnButtonClick += ShowKnockoutTournaments;
        }

        private void ShowSwissTournaments(TournamentSystem tournamentSystem)
        {
            OnSwissClick?.Invoke(tournamentSystem);
        }

        private void ShowCircularTournaments(TournamentSystem tournamentSystem)
        {
            OnCircularClick?.Invoke(tournamentSystem);
        }

        private void ShowKnockoutTournaments(TournamentSystem tournamentSystem)
        {
            OnKnockoutClick?.Invoke(tournamentSystem);
        }
    }
}

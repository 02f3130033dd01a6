/*
 * Connects the system-selection model and view. The constructor initializes the view with the
 * model and subscribes. A flag click navigates through the menu presenter's
 * ShowTournamentSelection and then raises the matching model click event. Model count changes are
 * pushed to the view's tiles. An online observable switches the view between online and offline,
 * and the counts are pushed again after reconnecting. Unsubscribe reverses each subscription.
 */
using Classes;
using UI.Data;

namespace UI.Views
{
    public class SystemSelectionPresenter : IUnsubscribe
    {
        private UIMenuPresenter _uiMenuPresenter;
        private SystemSelectionModel _systemSelectionModel;
        private SystemSelectionView _systemSelectionView;
        private Observable<bool> _isOnline;

        /// <summary>
        /// If the presenter is not a UIMenuPresenter, it logs and returns with no fields set and
        /// nothing subscribed.
        /// </summary>
        public SystemSelectionPresenter(UIMenuPresenterBase presenter, SystemSelectionModel systemSelectionModel, SystemSelectionView systemSelectionView)
        {
            if (presenter is not UIMenuPresenter uiMenuPresenter)
            {
                ValravioLogger.Log(1, "Class: 'SystemSelectionPresenter', Method: 'ctor', Message: 'presenter is not UIMenuPresenter'");
                return;
            }
            
            _uiMenuPresenter = uiMenuPresenter;
            _systemSelectionModel = systemSelectionModel;
            _systemSelectionView = systemSelectionView;
            
            _systemSelectionView.Initialize(_systemSelectionModel);
            Subscribe();
        }

        /// <summary>
        /// Applies the current online state right away; later changes arrive through
        /// ChangeOnlineStatus.
        /// </summary>
        public void SetOnlineStatus(Observable<bool> isOnline)
        {
            _isOnline = isOnline;
            _isOnline.ValueChanged += ChangeOnlineStatus;
            
            if (_isOnline)
            {
                _systemSelectionView.SetOnline();
            }
            else
            {
                _systemSelectionView.SetOffline();
            }
        }

        /// <summary>
        /// View click handlers are always removed, and the online handler only if SetOnlineStatus
        /// was called. Model handlers are removed only when the model and all three observables
        /// exist.
        /// </summary>
        public void Unsubscribe()
        {
            _systemSelectionView.OnSwissClick -= ShowSwiss;
            _systemSelectionView.OnCircularClick -= ShowCircular;
            _systemSelectionView.OnKnockoutClick -= ShowKnockout;

            if (_isOnline != null)
            {
                _isOnline.ValueChanged -= ChangeOnlineStatus;
            }
            
            if (_systemSelectionModel == null ||
                _systemSelectionModel.NumberSwissTournaments == null ||
                _systemSelectionModel.NumberCircularTournaments == null ||
                _systemSelectionModel.NumberKnockoutTournaments == null)
            {
                string nullModel = $"_tournamentSystemSelectionModel == null" +
                                   $"|| _tournamentSystemSelectionModel.NumberSwissTournaments == null" +
                                   $"|| _tournamentSystemSelectionModel.NumberCircularTournaments == null" +
                                   $"|| _tournamentSystemSelectionModel.NumberKnockoutTournaments == null";
                ValravioLogger.Log(1, $"Class: 'TournamentSystemSelectionPresenter', Method: 'Unsubscribe', Message: '{nullModel}'");
                return;
            }
            
            _systemSelectionModel.NumberSwissTournaments.ValueChanged -= _systemSelectionView.ChangeSwissTournamentNumber;
            _systemSelectionModel.NumberCircularTournaments.ValueChanged -= _systemSelectionView.ChangeCircularTournamentNumber;
            _systemSelectionModel.NumberKnockoutTournaments.ValueChanged -= _systemSelectionView.ChangeKnockoutTournamentNumber  ;
        }

        /// <summary>
        /// Uses the same null guard as Unsubscribe, so both skip the model counts under the same
        /// conditions and stay symmetric.
        /// </summary>
        private void Subscribe()
        {
            _systemSelectionView.OnSwissClick += ShowSwiss;
            _systemSelectionView.OnCircularClick += ShowCircular;
            _systemSelectionView.OnKnockoutClick += ShowKnockout;

            if (_systemSelectionModel == null ||
                _systemSelectionModel.NumberSwissTournaments == null ||
                _systemSelectionModel.NumberCircularTournaments == null ||
                _systemSelectionModel.NumberKnockoutTournaments == null)
            {
                string nullModel = $"_tournamentSystemSelectionModel == null" +
                                   $"|| _tournamentSystemSelectionModel.NumberSwissTournaments == null" +
                                   $"|| _tournamentSystemSelectionModel.NumberCircularTournaments == null" +
                                   $"|| _tournamentSystemSelectionModel.NumberKnockoutTournaments == null";
                ValravioLogger.Log(1, $"Class: 'TournamentSystemSelectionPresenter', Method: 'Subscribe', Message: '{nullModel}'");
                return;
            }
            
            _systemSelectionModel.NumberSwissTournaments.ValueChanged += _systemSelectionView.ChangeSwissTournamentNumber;
            _systemSelectionModel.NumberCircularTournaments.ValueChanged += _systemSelectionView.ChangeCircularTournamentNumber;
            _systemSelectionModel.NumberKnockoutTournaments.ValueChanged += _systemSelectionView.ChangeKnockoutTournamentNumber;
        }

        /// <summary>
        /// Navigation happens before the model event is raised. The tournament system comes from
        /// the clicked flag's inspector value.
        /// </summary>
        private void ShowSwiss(TournamentSystem tournamentSystem)
        {
            _uiMenuPresenter.ShowTournamentSelection(tournamentSystem);
            _systemSelectionModel.SwissTournamentsClick();
        }
        
        private void ShowCircular(TournamentSystem tournamentSystem)
        {
            _uiMenuPresenter.ShowTournamentSelection(tournamentSystem);
            _systemSelectionModel.CircularTournamentsClick();
        }
        
        private void ShowKnockout(TournamentSystem tournamentSystem)
        {
            _uiMenuPresenter.ShowTournamentSelection(tournamentSystem);
            _systemSelectionModel.KnockoutTournamentsClick();
        }

        /// <summary>
        /// The view's SetOffline set every tile to 0, so going online pushes the model's real
        /// counts back. The 0 passed as the previous value is ignored by the view.
        /// </summary>
        private void ChangeOnlineStatus(bool isOnline, bool previous)
        {
            if (isOnline)
            {
                _systemSelectionView.SetOnline();
                _systemSelectionView.ChangeSwissTournamentNumber(_systemSelectionModel.NumberSwissTournaments.Value, 0);
                _systemSelectionView.ChangeCircularTournamentNumber(_systemSelectionModel.NumberCircularTournaments.Value, 0);
                _systemSelectionView.ChangeKnockoutTournamentNumber(_systemSelectionModel.NumberKnockoutTournaments.Value, 0);
            }
            else
            {
                _systemSelectionView.SetOffline();
            }
        }
    }
}

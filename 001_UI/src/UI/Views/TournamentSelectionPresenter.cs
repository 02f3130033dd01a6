/*
 * Connects the tournament selection view to its model and to the main menu presenter. Item clicks
 * flow from TournamentItem through the view's events to this presenter. The presenter finds the
 * header model with the same id and raises that model's event, and a tournament click also opens
 * the screen for the model's tournament system. The back button goes straight to the menu's system
 * selection. Additions to and removals from the model's header list are routed to the view, which
 * rebuilds its items.
 */
using Classes;
using UI.Data;

namespace UI.Views
{
    /// <summary>
    /// Представитель выбора турнира. Получает данные из модели и передает их во view.  Выбор подключения к турниру
    /// </summary>
    public class TournamentSelectionPresenter : IUnsubscribe
    {
        private readonly UIMenuPresenter _uiMenuPresenter;
        private readonly TournamentSelectionModel _tournamentSelectionModel;
        private readonly TournamentSelectionView _tournamentSelectionView;
        
        /// <summary>
        /// Конструктор, производит подписку на события.
        /// </summary>
        /// <param name="presenter">Представитель меню главной сцены</param>
        /// <param name="tournamentSelectionModel">Модель выбора турнира</param>
        /// <param name="tournamentSelectionView">Окно выбора турнира</param>
        public TournamentSelectionPresenter(UIMenuPresenterBase presenter, TournamentSelectionModel tournamentSelectionModel,
            TournamentSelectionView tournamentSelectionView)
        {
            // If the menu presenter has the wrong type, construction stops here: no fields are
            // set, the view is not initialized and nothing is subscribed.
            if (presenter is not UIMenuPresenter uiMenuPresenter)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'TournamentSelectionPresenter', Method: 'ctor', Message: 'presenter is not UIMenuPresenter'");
                return;
            }
            
            _uiMenuPresenter = uiMenuPresenter;
            
            _tournamentSelectionModel = tournamentSelectionModel;
            _tournamentSelectionView = tournamentSelectionView;
            // The view is initialized before the subscriptions, so it has built its items before
            // any list change reaches it.
            tournamentSelectionView.Initialize(tournamentSelectionModel);
            Subscribe();
        }

        /// <summary>
        /// Метод отписки
        /// </summary>
        public void Unsubscribe()
        {
            _tournamentSelectionView.OnTournamentClick -= ShowTournament;
            _tournamentSelectionView.OnSubscribeClick -= SubscribeTournament;
            _tournamentSelectionView.OnUnsubscribeClick -= UnsubscribeTournament;
            // The back click is handed directly to the menu presenter's method, so it must be
            // removed with the same delegate target that Subscribe added.
            _tournamentSelectionView.OnBackClick -= _uiMenuPresenter.ShowSystemSelection;
            
            // Without a header list there is nothing to detach; this is logged as an error and the
            // view-event removals above still take effect.
            if (_tournamentSelectionModel == null || _tournamentSelectionModel.TournamentHeaderModels == null)
            {
                var loggerText = "_tournamentSelectionModel == null || _tournamentSelectionModel.TournamentHeaderModels == null";
                ValravioLogger.Log(LogLevel.Error, $"Class: 'TournamentSelectionPresenter', Method: 'Unsubscribe', Message: '{loggerText}'");
                return;
            }
            
            _tournamentSelectionModel.TournamentHeaderModels.ItemAdded -= _tournamentSelectionView.AddTournamentHeaderItem;
            _tournamentSelectionModel.TournamentHeaderModels.ItemRemoved -= _tournamentSelectionView.RemoveTournamentHeaderItem;
        }
        
        private void Subscribe()
        {
            _tournamentSelectionView.OnTournamentClick += ShowTournament;
            _tournamentSelectionView.OnSubscribeClick += SubscribeTournament;
            _tournamentSelectionView.OnUnsubscribeClick += UnsubscribeTournament;
            _tournamentSelectionView.OnBackClick += _uiMenuPresenter.ShowSystemSelection;
            
            // A missing model or header list only skips the list-change wiring; the view's click
            // events stay connected.
            if (_tournamentSelectionModel == null || _tournamentSelectionModel.TournamentHeaderModels == null)
            {
                var loggerText = "_tournamentSelectionModel == null || _tournamentSelectionModel.TournamentHeaderModels == null";
                ValravioLogger.Log(LogLevel.Error, $"Class: 'TournamentSelectionPresenter', Method: 'Subscribe', Message: '{loggerText}'");
                return;
            }
            
            // The view rebuilds its whole item list on every addition or removal, not only the
            // changed entry.
            _tournamentSelectionModel.TournamentHeaderModels.ItemAdded += _tournamentSelectionView.AddTournamentHeaderItem;
            _tournamentSelectionModel.TournamentHeaderModels.ItemRemoved += _tournamentSelectionView.RemoveTournamentHeaderItem;
        }

        /// <summary>
        /// The loop does not stop at the first match, so every header model carrying this id raises
        /// its own event.
        /// </summary>
        private void UnsubscribeTournament(string id)
        {
            foreach (var tournamentHeaderModel in _tournamentSelectionModel.TournamentHeaderModels)
            {
                if (tournamentHeaderModel.Id == id)
                {
                    tournamentHeaderModel.UnsubscribeClick(id);
                }
            }
        }
        
        private void SubscribeTournament(string id)
        {
            foreach (var tournamentHeaderModel in _tournamentSelectionModel.TournamentHeaderModels)
            {
                if (tournamentHeaderModel.Id == id)
                {
                    tournamentHeaderModel.SubscribeClick(id);
                }
            }
        }
        
        /// <summary>
        /// The screen for the system is opened before TournamentEntry is raised, so handlers of
        /// that event run with the tournament screen already shown. A system outside the three
        /// handled ones opens no screen but still raises the entry event.
        /// </summary>
        private void ShowTournament(string id)
        {
            if (_tournamentSelectionModel.TournamentSystem == TournamentSystem.Swiss)
            {
                _uiMenuPresenter.ShowSwissTournament();
            }
            else if (_tournamentSelectionModel.TournamentSystem == TournamentSystem.Circular)
            {
                _uiMenuPresenter.ShowCircularTournament();
            }
            else if (_tournamentSelectionModel.TournamentSystem == TournamentSystem.Knockout)
            {
                _uiMenuPresenter.ShowKnockoutTournament();
            }

            foreach (var tournamentHeaderModel in _tournamentSelectionModel.TournamentHeaderModels)
            {
                if (tournamentHeaderModel.Id == id)
                {
                    tournamentHeaderModel.TournamentEntry(id);
                }
            }
        }
    }
}

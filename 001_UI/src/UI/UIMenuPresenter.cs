/*
 * Coordinates the menu screens: UIMenuPresenter is the public entry point, and each of its Show
 * calls forwards to a protected method of UIMenuPresenterBase. A screen is shown by fetching its
 * model from UIModels and its view from ViewInstantiator. Its presenter is built the first time
 * only and recorded in Subscribers, and then ViewInstantiator is asked to show the view. The base
 * also listens to UtilitiesModel events, so online-status changes, pop-up requests, tournament and
 * quick-game requests and Swiss table refreshes arrive as callbacks that reroute the UI. Pop-up
 * presenters are kept in a separate list and are torn down by the close handlers, not by
 * Unsubscribe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Classes;
using UI.Views;

namespace UI
{
    /// <summary>
    /// Each public Show method here only forwards to the base method of the same name, which is
    /// protected, so outside code reaches those screens through this class.
    /// </summary>
    public class UIMenuPresenter : UIMenuPresenterBase
    {
        public UIMenuPresenter(UIModels uiModels, ViewInstantiator viewInstantiator) : base(uiModels, viewInstantiator) { }

        /// <summary>
        /// Applies the stored colour theme before any view is shown, then shows the top bar and the
        /// create-game screen. If SetColorTheme throws, the exception is rethrown and the launch
        /// stops.
        /// </summary>
        public void LaunchUI()
        {
            SetColorTheme();
            ShowTopBar();
            ShowCreateGame();
        }

        public void ShowTopBar()
        {
            // The base qualifier is required because these methods hide the base ones of the same
            // name, so an unqualified call here would call itself and recurse without end; the
            // same holds for every forwarding method below.
            base.ShowTopBar();
        }

        public void ShowCreateGame()
        {
            base.ShowCreateGame();
        }
        
        public void ShowNews()
        {
            base.ShowNews();
        }
        
        public void ShowInfo()
        {
            base.ShowInfo();
        }

        public void ShowSettings()
        {
            base.ShowSettings();
        }
        
        public void ShowProfile()
        {
            base.ShowProfile();
        }

        public void ShowSystemSelection()
        {
            base.ShowSystemSelection();
        }
        
        public void ShowTournamentSelection(Data.TournamentSystem tournamentSystem)
        {
            base.ShowTournamentSelection(tournamentSystem);
        }
        
        public void ShowSwissTournament()
        {
            base.ShowSwissTournament();
        }

        public void ShowCircularTournament()
        {
            base.ShowCircularTournament();
        }

        public void ShowKnockoutTournament()
        {
            base.ShowKnockoutTournament();
        }
        
        public void ShowGameConfigurationWindow()
        {
            base.ShowGameConfigurationWindow();
        }
    }

    public class UIMenuPresenterBase
    {
        private readonly UIModels _uiModels;
        private readonly ViewInstantiator _viewInstantiator;
        
        /// <summary>
        /// Every lazily built screen presenter is appended here once, and Unsubscribe walks this
        /// list.
        /// </summary>
        private List<IUnsubscribe> Subscribers = new List<IUnsubscribe>();
        /// <summary>
        /// Pop-ups are kept here instead so they can be closed one by one; Unsubscribe does not
        /// touch this list.
        /// </summary>
        private List<PopUpPresenter> PopUpPresenters = new List<PopUpPresenter>();

        private TopBarPresenter _topBarPresenter;
        private CreateGamePresenter _createGamePresenter;
        private NewsPresenter _newsPresenter;
        private InfoPresenter _infoPresenter;
        private ProfilePresenter _profilePresenter;
        private SettingsPresenter _settingsPresenter;
        private SystemSelectionPresenter _systemSelectionPresenter;
        private TournamentSelectionPresenter _tournamentSelectionPresenter;
        private SwissTournamentPresenter _swissTournamentPresenter;
        private CircularTournamentPresenter _circularTournamentPresenter;
        private KnockoutTournamentPresenter _knockoutTournamentPresenter;
        private QuickGamePresenter _quickGamePresenter;
        private GameConfigurationPresenter _gameConfigurationPresenter;
        /// <summary>
        /// Holds only the most recently opened pop-up; the close handlers work from
        /// PopUpPresenters, not from this field.
        /// </summary>
        private PopUpPresenter _popUpPresenter;

        private UtilitiesModel _utilitiesModel;

        protected UIMenuPresenterBase(UIModels uiModels, ViewInstantiator viewInstantiator)
        {
            // On null input the constructor logs and returns, leaving both fields null and
            // attaching no UtilitiesModel handlers.
            if (uiModels == null || viewInstantiator == null)
            {
                ValravioLogger.Log(LogType.Error, "Class: 'UIMenuPresenterBase', Method: 'ctor', Message: 'uiModels == null || viewInstantiator == null'");
                
                return;
            }

            _uiModels = uiModels;
            _viewInstantiator = viewInstantiator;
            
            // SetUtilitiesModel must run first because Subscribe dereferences _utilitiesModel to
            // attach its handlers.
            SetUtilitiesModel();
            Subscribe();
        }

        public void ChangeScreenConfiguration(Data.ScreenConfiguration screenConfiguration)
        {
            // Does nothing until ShowTopBar has built the top-bar presenter.
            if (_topBarPresenter != null)
            {
                _topBarPresenter.SetScreenConfiguration(screenConfiguration);
            }
        }
        
        /// <summary>
        /// Drops every handler that Subscribe attached, including IsOnline.ValueChanged.
        /// </summary>
        public void Unsubscribe()
        {
            // Presenters are unsubscribed in the order they were created, and the list is kept as
            // is.
            foreach (var subscriber in Subscribers)
            {
                subscriber.Unsubscribe();
            }
            
            _viewInstantiator.ClearSubscriptions();

            _utilitiesModel.IsOnline.ValueChanged -= UpdateOnlineStatus;
            _utilitiesModel.OnShowPopUp -= ShowPopUp;
            _utilitiesModel.OnClosePopUp -= ClosePopUp;
            _utilitiesModel.OnOpenCreateGame -= OpenCreateGame;
            _utilitiesModel.OnOpenTournament -= OpenTournament;
            _utilitiesModel.OnShowQuickGameWindow -= ShowQuickGameWindow;
            _utilitiesModel.OnCloseAllPopUp -= CloseAllPopUp;
            _utilitiesModel.OnUpdateDataSwissTable -= UpdateDataSwissTable;
        }
        
        protected void SetColorTheme()
        {
            try
            {
                // A failed lookup gives an empty list, so SortSettingsModels finds nothing and the
                // warning below is logged.
                bool modelsAvailable = _uiModels.TryGetModels(out List<SettingsModel> models);
                SettingsModel currentModel = null;
                SettingsModel defaultModel = null;
                // SortSettingsModels leaves currentModel null when no entry has IsDefault ==
                // false, and that sends control to the warning branch below.
                SortSettingsModels(models, ref currentModel, ref defaultModel);
                
                if (modelsAvailable && currentModel != null)
                {
                    Data.ThemeData.ChangeColorTheme(currentModel.InterfaceSettings.ColorThemesName.Value);
                }
                else
                {
                    ValravioLogger.Log(LogType.Warning, "Class: 'UIMenuPresenterBase', Method: 'SetColorTheme', Message: 'modelsAvailable == false || currentModel == null'");
                }
            }
            catch (Exception exception)
            {
                ValravioLogger.Log(LogType.Warning, "Class: 'UIMenuPresenterBase', Method: 'SetColorTheme', Message: 'catch'");
                Console.WriteLine(exception);
                // Because the exception is rethrown after logging, LaunchUI stops before the top
                // bar is shown.
                throw;
            }
        }

        protected void ShowTopBar()
        {
            // If either the model or the view is unavailable, the call returns without showing
            // anything; every Show method below repeats this guard.
            if(!_uiModels.TryGetModel(out TopBarModel model))
                return;

            if (!_viewInstantiator.TryGetView(out TopBarView topBarView)) 
                return;

            // The presenter and its initial online status and screen configuration are set only on
            // the first show. Later changes reach it through UpdateOnlineStatus and
            // ChangeScreenConfiguration.
            if (_topBarPresenter == null)
            {
                _topBarPresenter = new TopBarPresenter(this, model, topBarView);
                Subscribers.Add(_topBarPresenter);
                SetTopBarData();
            }

            _viewInstantiator.ShowView(topBarView);
        }

        protected void ShowCreateGame()
        {
            if(!_uiModels.TryGetModel(out CreateGameModel model))
                return;

            if (!_viewInstantiator.TryGetView(out CreateGameView createGameView))
                return;

            if (_createGamePresenter == null)
            {
                _createGamePresenter = new CreateGamePresenter(this, model, createGameView);
                Subscribers.Add(_createGamePresenter);
                // Online status is handed over only when the presenter is created;
                // UpdateOnlineStatus does not call this presenter.
                SetCreateGameOnlineStatus();
            }
            
            // Runs on every show so the presenter gets the current Swiss lobby. The presenter is
            // never null here because the block above creates it.
            SetCreateGameSwissModel();
            _viewInstantiator.ShowView(createGameView);
        }
        
        protected void ShowNews()
        {
            if(!_uiModels.TryGetModel(out NewsModel model))
                return;

            if (!_viewInstantiator.TryGetView(out NewsView newsView))
                return;

            if (_newsPresenter == null)
            {
                _newsPresenter = new NewsPresenter(this, model, newsView);
                Subscribers.Add(_newsPresenter);
            }
            
            _viewInstantiator.ShowView(newsView);
        }
        
        protected void ShowInfo()
        {
            if(!_uiModels.TryGetModel(out InfoModel model))
                return;

            if (!_viewInstantiator.TryGetView(out InfoView infoView))
                return;

            if (_infoPresenter == null)
            {
                _infoPresenter = new InfoPresenter(this, model, infoView);
                Subscribers.Add(_infoPresenter);
            }

            _viewInstantiator.ShowView(infoView);
        }

        protected void ShowSettings()
        {
            if(!_uiModels.TryGetModels(out List<SettingsModel> modelArray))
                return;

            if (!_viewInstantiator.TryGetView(out SettingsView settingsView))
                return;

            if (_settingsPresenter == null)
            {
                // Fresh models act as fallbacks, because SortSettingsModels leaves a reference
                // untouched when nothing matches its flag. Example: entries A (IsDefault false), B
                // (true) and C (false) give current C and default B, since the last match wins.
                SettingsModel current = new SettingsModel();
                SettingsModel defaultModel = new SettingsModel();
                SortSettingsModels(modelArray, ref current, ref defaultModel);
                // Unlike the other presenters, this one receives the menu presenter through
                // SetUIMenuPresenter after construction, not in its constructor.
                _settingsPresenter = new SettingsPresenter(current, settingsView);
                Subscribers.Add(_settingsPresenter);
                _settingsPresenter.SetUIMenuPresenter(this);
                _settingsPresenter.SetDefaultModel(defaultModel);
            }

            _viewInstantiator.ShowView(settingsView);
        }

        protected void ShowProfile()
        {
            if(!_uiModels.TryGetModel(out ProfileModel model))
                return;
            
            if (!_viewInstantiator.TryGetView(out ProfileView profileView))
                return;

            if (_profilePresenter == null)
            {
                _profilePresenter = new ProfilePresenter(this, model, profileView);
                Subscribers.Add(_profilePresenter);
            }
            
            _viewInstantiator.ShowView(profileView);
        }

        protected void ShowSystemSelection()
        {
            // A Swiss tournament the user is signed on to takes priority when it has already
            // started and the app is online. In that case system selection is skipped and the
            // Swiss tournament screen is shown.
            if (GetTournamentGoingStatus())
            {
                ShowSwissTournament();
                return;
            }

            if (!_uiModels.TryGetModel(out SystemSelectionModel model))
                return;
            
            if (!_viewInstantiator.TryGetView(out SystemSelectionView systemSelectionView))
                return;

            if (_systemSelectionPresenter == null)
            {
                _systemSelectionPresenter = new SystemSelectionPresenter(this, model, systemSelectionView);
                Subscribers.Add(_systemSelectionPresenter);
                // Online status is set only at creation; later changes reach the view through
                // UpdateOnlineStatus, which calls SetOnline or SetOffline on it directly.
                SetSystemSelectionOnlineStatus();
            }
            
            _viewInstantiator.ShowView(systemSelectionView);
        }
        
        protected void ShowTournamentSelection(Data.TournamentSystem tournamentSystem)
        {
            if(!_uiModels.TryGetModel(out SystemSelectionModel systemSelectionModel))
                return;
            
            // If Swiss is requested with zero Swiss tournaments, or there are no tournament
            // headers at all, the user goes back to system selection. System selection may itself
            // redirect to a running Swiss tournament.
            if (tournamentSystem == Data.TournamentSystem.Swiss && systemSelectionModel.NumberSwissTournaments.Value == 0)
            {
                ShowSystemSelection();
                return;
            }
            
            if (!_uiModels.TryGetModel(out TournamentSelectionModel model))
                return;

            if (model.TournamentHeaderModels.Count == 0)
            {
                ShowSystemSelection();
                return;
            }
            
            if (!_viewInstantiator.TryGetView(out TournamentSelectionView tournamentSelectionView))
                return;
            
            // The tournament system is set on every call, so the model matches the requested one.
            model.TournamentSystem = tournamentSystem;
            if (_tournamentSelectionPresenter == null)
            {
                _tournamentSelectionPresenter = new TournamentSelectionPresenter(this, model, tournamentSelectionView);
                Subscribers.Add(_tournamentSelectionPresenter);
            }
            
            _viewInstantiator.ShowView(tournamentSelectionView);
        }
        
        protected void ShowSwissTournament()
        {
            if(!_uiModels.TryGetModel(out SwissTournamentModelWrapper model))
                return;
            
            if (!_viewInstantiator.TryGetView(out SwissTournamentView swissTournamentView))
                return;
            
            if (_swissTournamentPresenter == null)
            {
                // If the constructor throws, the field stays null and nothing is added to
                // Subscribers, so the next call tries again. The exception is logged and rethrown.
                try
                {
                    _swissTournamentPresenter = new SwissTournamentPresenter(this, model, swissTournamentView);
                    Subscribers.Add(_swissTournamentPresenter);
                }
                catch (Exception exception)
                {
                    ValravioLogger.Log(LogType.Warning, "Class: 'UIMenuPresenterBase', Method: 'ShowSwissTournament', Message: 'catch'");
                    Console.WriteLine(exception);
                    throw;
                }
            }
            
            _viewInstantiator.ShowView(swissTournamentView);
        }
        
        protected void ShowCircularTournament()
        {
            if(!_uiModels.TryGetModel(out CircularTournamentModel model))
                return;
            
            if (!_viewInstantiator.TryGetView(out CircularTournamentView circularTournamentView))
                return;
            
            if (_circularTournamentPresenter == null)
            {
                _circularTournamentPresenter = new CircularTournamentPresenter(this, model, circularTournamentView);
                Subscribers.Add(_circularTournamentPresenter);
            }
            
            _viewInstantiator.ShowView(circularTournamentView);
        }
        
        protected void ShowKnockoutTournament()
        {
            if(!_uiModels.TryGetModel(out KnockoutTournamentModel model))
                return;
            
            if (!_viewInstantiator.TryGetView(out KnockoutTournamentView knockoutTournamentView))
                return;
            
            if (_knockoutTournamentPresenter == null)
            {
                _knockoutTournamentPresenter = new KnockoutTournamentPresenter(this, model, knockoutTournamentView);
                Subscribers.Add(_knockoutTournamentPresenter);
            }
            
            _viewInstantiator.ShowView(knockoutTournamentView);
        }

        protected void ShowGameConfigurationWindow()
        {
            if(!_uiModels.TryGetModel(out GameConfigurationModel model))
                return;
            
            if (!_viewInstantiator.TryGetView(out GameConfigurationView gameConfigurationView))
                return;
            
            if (_gameConfigurationPresenter == null)
            {
                _gameConfigurationPresenter = new GameConfigurationPresenter(this, model, gameConfigurationView);
                Subscribers.Add(_gameConfigurationPresenter);
            }
            
            _viewInstantiator.ShowView(gameConfigurationView);
        }

        /// <summary>
        /// Private, so it is reached only through UtilitiesModel.OnShowQuickGameWindow.
        /// </summary>
        private void ShowQuickGameWindow()
        {
            if(!_uiModels.TryGetModel(out QuickGameModel model))
                return;
            
            if (!_viewInstantiator.TryGetView(out QuickGameView quickGameView))
                return;
            
            if (_quickGamePresenter == null)
            {
                _quickGamePresenter = new QuickGamePresenter(this, model, quickGameView);
                Subscribers.Add(_quickGamePresenter);
            }
            
            // Times are pushed from the model on every show, not only at creation, so the window
            // reflects the current MainTime and AdditionalTime.
            _quickGamePresenter.SetTime(model.MainTime, model.AdditionalTime);
            _viewInstantiator.ShowView(quickGameView);
        }
        
        /// <summary>
        /// Each handler added here has a matching removal in Unsubscribe; a handler added without
        /// one would keep this presenter attached to UtilitiesModel.
        /// </summary>
        private void Subscribe()
        {
            _utilitiesModel.IsOnline.ValueChanged += UpdateOnlineStatus;
            _utilitiesModel.OnShowPopUp += ShowPopUp;
            _utilitiesModel.OnClosePopUp += ClosePopUp;
            _utilitiesModel.OnOpenCreateGame += OpenCreateGame;
            _utilitiesModel.OnOpenTournament += OpenTournament;
            _utilitiesModel.OnShowQuickGameWindow += ShowQuickGameWindow;
            _utilitiesModel.OnCloseAllPopUp += CloseAllPopUp;
            _utilitiesModel.OnUpdateDataSwissTable += UpdateDataSwissTable;
        }
        
        private void OpenCreateGame()
        {
            ShowCreateGame();
            // If the top-bar view is unavailable, tab selection is skipped, but the screen is
            // still shown.
            if (_viewInstantiator.TryGetView(out TopBarView topBarView))
            {
                topBarView.SelectTab(TabType.Game);
            }
        }
        
        private void OpenTournament()
        {
            // The screen switch and the tab selection both sit inside the try, so any failure is
            // logged and rethrown to the code that raised OnOpenTournament.
            try
            {
                ShowSwissTournament();
                if (_viewInstantiator.TryGetView(out TopBarView topBarView))
                {
                    topBarView.SelectTab(TabType.Tournament);
                }
            }
            catch (Exception exception)
            {
                ValravioLogger.Log(LogType.Warning, "Class: 'UIMenuPresenterBase', Method: 'OpenTournament', Message: 'catch'");
                Console.WriteLine(exception);
                throw;
            }
        }

        private void SetUtilitiesModel()
        {
            // If UtilitiesModel is unavailable, _utilitiesModel stays null.
            if (!_uiModels.TryGetModel(out UtilitiesModel utilitiesModel))
                return;

            _utilitiesModel = utilitiesModel;
        }
        
        /// <summary>
        /// Handles IsOnline.ValueChanged and uses only current. The checks run in order, and the
        /// first one that matches returns. Offline with both system-selection and top-bar views
        /// hides system selection and switches to the create-game tab. Online with a
        /// system-selection view only marks it online. Otherwise a tournament-selection view, then
        /// a Swiss view, is hidden and the game tab shown, each needing the top-bar view. Example:
        /// going online with no system-selection view but with tournament-selection and top-bar
        /// views falls through and hides tournament selection.
        /// </summary>
        private void UpdateOnlineStatus(bool current, bool previous)
        {
            if (_topBarPresenter != null)
            {
                // The top bar is updated before the routing below, so it shows the new status even
                // when no branch matches.
                _topBarPresenter.SetOnlineStatus(current);
            }
            
            bool topBarViewAvailable = _viewInstantiator.TryGetView(out TopBarView topBarView);
            bool systemSelectionViewAvailable = _viewInstantiator.TryGetView(out SystemSelectionView systemSelectionView);
            
            // Offline behaviour:
            if (current == false)
            {
                if (systemSelectionViewAvailable)
                {
                    if (topBarViewAvailable)
                    {
                        systemSelectionView.SetOffline();
                        systemSelectionView.Hide();                    
                        topBarView.SelectTab(TabType.Game);
                        ShowCreateGame();
                        return;
                    }
                }
            }
            
            // Online behaviour:
            if (current == true)
            {
                if (systemSelectionViewAvailable)
                {
                    systemSelectionView.SetOnline();
                    return;
                }
            }
            
            if (_viewInstantiator.TryGetView(out TournamentSelectionView tournamentSelectionView))
            {
                if (topBarViewAvailable)
                {
                    tournamentSelectionView.Hide();
                    topBarView.SelectTab(TabType.Game);
                    ShowCreateGame();
                    return;
                }
            }
            
            if (_viewInstantiator.TryGetView(out SwissTournamentView swissTournamentView))
            {
                if (topBarViewAvailable)
                {
                    swissTournamentView.Hide();
                    topBarView.SelectTab(TabType.Game);
                    ShowCreateGame();
                    return;
                }
            }
        }
        
        private void ShowPopUp(PopUpModel popUpModel)
        {
            // The view is checked before the model, so a missing view is logged even when the
            // model is also null.
            if (!_viewInstantiator.TryGetPopUp(out PopUpView popUpView))
            {
                ValravioLogger.Log(LogType.Warning, "View unavailable - PopUpView");
                
                return;
            }
            
            if (popUpModel == null)
            {
                ValravioLogger.Log(LogType.Warning, "Model unavailable - PopUpModel");
                
                return;
            }

            // Each call builds a new presenter, so several pop-ups can be open at once, and each
            // one is tracked in PopUpPresenters.
            _popUpPresenter = new PopUpPresenter(popUpModel, popUpView);
            PopUpPresenters.Add(_popUpPresenter);
            _viewInstantiator.ShowPopUp(popUpView);
        }

        private void ClosePopUp(PopUpModel popUpModel)
        {
            foreach (PopUpPresenter popUp in PopUpPresenters)
            {
                // Compares with ==, and only the first match is closed.
                if (popUp.PopUpModel == popUpModel)
                {
                    _viewInstantiator.DestroyWindow(popUp.PopUpView);
                    popUp.Unsubscribe();
                    PopUpPresenters.Remove(popUp);
                    // Returning right after Remove is required, because continuing the foreach
                    // after changing the list would make the List enumerator throw
                    // InvalidOperationException.
                    return;
                }
            }
        }
        
        private void CloseAllPopUp()
        {
            foreach (PopUpPresenter popUp in PopUpPresenters)
            {
                popUp.Unsubscribe();
                _viewInstantiator.DestroyWindow(popUp.PopUpView);
            }
            // The list is cleared after the loop rather than changed inside it, for the same
            // enumerator reason as in ClosePopUp.
            PopUpPresenters.Clear();
        }
        
        private void UpdateDataSwissTable()
        {
            // Does nothing until ShowSwissTournament has built the Swiss presenter.
            if (_swissTournamentPresenter != null)
            {
                _swissTournamentPresenter.RefreshDisplayedData();
            }
        }
        
        /// <summary>
        /// Returns true only when the lobby header says SignedOn, its StartDate has already passed
        /// and the app is online. Each missing lobby piece logs a warning and returns false.
        /// Example: signed on, starting ten minutes ago and online gives true; a start in the
        /// future gives false.
        /// </summary>
        private bool GetTournamentGoingStatus()
        {
            bool result = false;
            if(!_uiModels.TryGetModel(out SwissTournamentModelWrapper model))
            {
                ValravioLogger.Log(LogType.Warning, "Model unavailable - SwissTournamentModelWrapper");
                
                return result;
            }

            if (model.SwissTournamentLobby == null)
            {
                ValravioLogger.Log(LogType.Warning, "Model unavailable - SwissTournamentLobby");
                
                return result;
            }

            if (model.SwissTournamentLobby.Value.TournamentHeaderModel == null)
            {
                ValravioLogger.Log(LogType.Warning, "Model unavailable - TournamentHeaderModel");
                
                return result;
            }

            var participantStatus = model.SwissTournamentLobby.Value.TournamentHeaderModel.ParticipantStatus;
            if (participantStatus == null)
            {
                ValravioLogger.Log(LogType.Warning, "ParticipantStatus unavailable");
                
                return result;
            }

            if(participantStatus != Data.ParticipantStatus.SignedOn)
                return result;

            // StartDate is compared with local DateTime.Now, and a start equal to now still counts
            // as not started.
            if (model.SwissTournamentLobby.Value.TournamentHeaderModel.StartDate >= System.DateTime.Now)
                return result;
            
            // Not relevant if it's offline.
            if(_utilitiesModel == null || !_utilitiesModel.IsOnline)
                return result;

            result = true;
            
            return result;
        }

        private void SetTopBarData()
        {
            if (_utilitiesModel != null && _utilitiesModel.IsOnline != null)
            {
                // Passes the current value, whereas the create-game and system-selection
                // presenters receive the IsOnline object itself.
                _topBarPresenter.SetOnlineStatus(_utilitiesModel.IsOnline.Value);
            }
            else
            {
                ValravioLogger.Log(LogType.Warning, "Class: 'UIMenuPresenterBase', Method: 'SetTopBarData', Message: '_utilitiesModel == null || _utilitiesModel.IsOnline == null'");
            }
            
            // A missing settings model returns silently, without the warning that a missing screen
            // configuration logs.
            if(!_uiModels.TryGetModel(out SettingsModel settingsModel))
                return;
            
            if (settingsModel != null && settingsModel.GraphicSettings != null
                                      && settingsModel.GraphicSettings.ScreenConfiguration != null)
            {
                 _topBarPresenter.SetScreenConfiguration(settingsModel.GraphicSettings.ScreenConfiguration.Value);
            }
            else
            {
                string modelMessage = "settingsModel == null || settingsModel.GraphicSettings == null || " +
                                        "settingsModel.GraphicSettings.ScreenConfiguration == null";
                ValravioLogger.Log(LogType.Warning, $"Class: 'UIMenuPresenterBase', Method: 'SetTopBarData', Message: '{modelMessage}'");
            }
        }

        private void SetCreateGameOnlineStatus()
        {
            if (_utilitiesModel != null && _utilitiesModel.IsOnline != null)
            {
                _createGamePresenter.SetOnlineStatus(_utilitiesModel.IsOnline);
            }
            else
            {
                ValravioLogger.Log(LogType.Warning, "Class: 'UIMenuPresenterBase', Method: 'SetCreateGameOnlineStatus', Message: '_utilitiesModel == null || _utilitiesModel.IsOnline == null'");
            }
        }
        
        private void SetCreateGameSwissModel()
        {
            if(!_uiModels.TryGetModel(out SwissTournamentModelWrapper modelWrapper))
                return;
            
            if (modelWrapper != null && modelWrapper.SwissTournamentLobby != null)
            {
                _createGamePresenter.SetSwissTournamentLobby(modelWrapper.SwissTournamentLobby.Value);
            }
            else
            {
                string modelMessage = "swissTournamentModelWrapper == null || swissTournamentModelWrapper.SwissTournamentLobby == null";
                ValravioLogger.Log(LogType.Warning, $"Class: 'UIMenuPresenterBase', Method: 'SetCreateGameSwissModel', Message: '{modelMessage}'");
            }
        }

        /// <summary>
        /// Results are assigned through ref so callers keep their own fallback when nothing
        /// matches. With several matches, the last one in list order wins. A null list makes Where
        /// throw ArgumentNullException, which is logged and rethrown.
        /// </summary>
        private void SortSettingsModels(List<SettingsModel> models, ref SettingsModel currentModel, ref SettingsModel defaultModel)
        {
            try
            {
                foreach (SettingsModel model in models.Where(model => model.IsDefault == false))
                {
                    currentModel = model;
                }
                
                foreach (SettingsModel model in models.Where(model => model.IsDefault == true))
                {
                    defaultModel = model;
                }
            }
            catch (Exception exception)
            {
                ValravioLogger.Log(LogType.Error, "Class: 'UIMenuPresenterBase', Method: 'SortSettingsModels', Message: 'catch'");
                Console.WriteLine(exception);
                throw;
            }
        }
        
        private void SetSystemSelectionOnlineStatus()
        {
            if (_utilitiesModel != null && _utilitiesModel.IsOnline != null)
            {
                // Called only when the system-selection presenter is first created.
                _systemSelectionPresenter.SetOnlineStatus(_utilitiesModel.IsOnline);
            }
            else
            {
                ValravioLogger.Log(LogType.Warning, "Class: 'UIMenuPresenterBase', Method: 'SetSystemSelectionOnlineStatus', Message: '_utilitiesModel == null || _utilitiesModel.IsOnline == null'");
            }
        }
    }
}

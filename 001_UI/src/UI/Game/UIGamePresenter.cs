/*
 * Runs the in-game UI: LaunchUI applies the saved color theme and then shows the classic or modern
 * game view depending on the interface style in the settings. Each view's presenter is created on
 * first show, kept for reuse and added to _subscribers so Unsubscribe can detach them together.
 * Pop-ups are driven by UtilitiesModel events: each show creates a PopUpPresenter kept in
 * _popUpPresenters, and close events destroy the matching windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Classes;
using UI.Data;
using UI.Views;

namespace UI.Game
{
    public class UIGamePresenter
    {
        private UIModels _uiModels;
        private ViewInstantiator _viewInstantiator;
        
        /// <summary>
        /// Every presenter created by this class, in creation order; Unsubscribe walks this list.
        /// </summary>
        private List<IUnsubscribe> _subscribers = new List<IUnsubscribe>();
        /// <summary>
        /// Open pop-ups: one entry per ShowPopUp call, removed by ClosePopUp or cleared by
        /// CloseAllPopUp.
        /// </summary>
        private List<PopUpPresenter> _popUpPresenters = new List<PopUpPresenter>();
        
        private ClassicGamePresenter _classicGamePresenter;
        private ModernGamePresenter _modernGamePresenter;
        private SettingsPresenter _settingsPresenter;
        private EndGamePresenter _endGamePresenter;
        /// <summary>
        /// Most recently created pop-up presenter; earlier ones stay reachable only through
        /// _popUpPresenters.
        /// </summary>
        private PopUpPresenter _popUpPresenter;
        
        private UtilitiesModel _utilitiesModel;
        private PopUpModel _exitPopUp;

  
        public UIGamePresenter(UIModels uiModels, ViewInstantiator viewInstantiator)
        {
            _uiModels = uiModels;
            _viewInstantiator = viewInstantiator;
            
            // SetUtilitiesModel must run first, because Subscribe attaches handlers to the
            // _utilitiesModel field it fills.
            SetUtilitiesModel();
            Subscribe();
        }
        
        public void LaunchUI()
        {
            // The theme is applied before any view is shown; SetColorTheme rethrows any exception,
            // which stops LaunchUI before a view appears.
            SetColorTheme();
            if (!_uiModels.TryGetModel<SettingsModel>(out SettingsModel settingsModelTemp))
            {
                return;
            }

            // Classic picks the classic view; every other style value falls through to the modern
            // one.
            if (settingsModelTemp.InterfaceSettings.InterfaceStyle == InterfaceStyle.Classic)
            {
                ShowClassicGame();
            }
            else
            {
                ShowModernGame();
            }
        }

        public void ShowClassicGame()
        {
            if (!_viewInstantiator.TryGetView<ClassicGameView>(out ClassicGameView classicGameView))
            {
                return;
            }
            
            if (!_uiModels.TryGetModel<GameModel>(out GameModel gameModel))
            {
                return;
            }

            // Created only once; later calls reuse the presenter and only show the view again, so
            // switching styles back and forth can leave both game presenters alive.
            if (_classicGamePresenter == null)
            {
                _classicGamePresenter = new ClassicGamePresenter(this, gameModel, classicGameView);
                _subscribers.Add(_classicGamePresenter);
            }

            _viewInstantiator.ShowView(classicGameView);
        }
        
        public void ShowModernGame()
        {
            if (!_viewInstantiator.TryGetView<ModernGameView>(out ModernGameView modernGameView))
            {
                return;
            }
            
            if (!_uiModels.TryGetModel<GameModel>(out GameModel gameModel))
            {
                return;
            }

            if (_modernGamePresenter == null)
            {
                _modernGamePresenter = new ModernGamePresenter(this, gameModel, modernGameView);
                _subscribers.Add(_modernGamePresenter);
            }

            _viewInstantiator.ShowView(modernGameView);
        }

        public void ShowSettings()
        {
            if (!_viewInstantiator.TryGetView<SettingsView>(out SettingsView settingsView))
            {
                return;
            }
            
            if (!_uiModels.TryGetModels<SettingsModel>(out List<SettingsModel> modelsTemp))
            {
                return;
            }
            
            if (_settingsPresenter == null)
            {
                var currentModel = new SettingsModel();
                var defaultModel = new SettingsModel();

                // When several models match, the last one wins; e.g. [default A, user B, user C]
                // gives current C and default A. With no match, the fresh SettingsModel created
                // above is kept.
                foreach (var model in modelsTemp.Where(model => !model.IsDefault))
                {
                    currentModel = model;
                }
                
                foreach (var model in modelsTemp.Where(model => model.IsDefault))
                {
                    defaultModel = model;
                }
                
                _settingsPresenter = new SettingsPresenter(currentModel, settingsView);
                _settingsPresenter.SetDefaultModel(defaultModel);
                _settingsPresenter.SetUIGamePresenter(this);

                // The Interface settings tab is disabled when settings are opened from here.
                var tabsToDisable = new List<SettingsType>()
                {
                    SettingsType.Interface
                };
                _settingsPresenter.DisableTabs(tabsToDisable);
                
                _subscribers.Add(_settingsPresenter);
                
                // Done once, when the presenter is first built, not on every show.
                settingsView.SetOverlayStatusIsActive();
            }

            _viewInstantiator.ShowView(settingsView);
        }

        public void ShowEndGame()
        {
            if (!_viewInstantiator.TryGetView<EndGameView>(out EndGameView endGameView))
            {
                return;
            }
            
            if (!_uiModels.TryGetModel<EndGameModel>(out EndGameModel endGameModel))
            {
                return;
            }
            
            if (_endGamePresenter == null)
            {
                _endGamePresenter = new EndGamePresenter(this, endGameModel, endGameView);
                _subscribers.Add(_endGamePresenter);
            }

            _viewInstantiator.ShowView(endGameView);
        }
        
        /// <summary>
        /// Uses the same style test as LaunchUI but does not reapply the color theme.
        /// </summary>
        public void ChangeInterfaceStyle(InterfaceStyle value)
        {
            if (value == InterfaceStyle.Classic)
            {
                ShowClassicGame();
            }
            else
            {
                ShowModernGame();
            }
        }
        
        public void HideSettings()
        {
            if (!_uiModels.TryGetModel<GameModel>(out GameModel gameModel))
            {
                return;
            }
            
            gameModel.CloseOverlay();
        }
        
        /// <summary>
        /// Each stored presenter is unsubscribed, then the instantiator's subscriptions are cleared
        /// and the pop-up handlers detached; the _subscribers list itself is not emptied.
        /// </summary>
        public void Unsubscribe()
        {
            foreach (var subscriber in _subscribers)
            {
                subscriber.Unsubscribe();
            }
            _viewInstantiator.ClearSubscriptions();
            
            _utilitiesModel.OnShowPopUp -= ShowPopUp;
            _utilitiesModel.OnClosePopUp -= ClosePopUp;
            _utilitiesModel.OnCloseAllPopUp -= CloseAllPopUp;
        }

        private void Subscribe()
        {
            // Same lookup as SetUtilitiesModel; if it fails, an error is logged and no pop-up
            // handler is attached.
            if (!_uiModels.TryGetModel<UtilitiesModel>(out UtilitiesModel utilitiesModel))
            {
                ValravioLogger.Log(LogLevel.Error, "Model unavailable - UtilitiesModel");
                return;
            }

            _utilitiesModel.OnShowPopUp += ShowPopUp;
            _utilitiesModel.OnClosePopUp += ClosePopUp;
            _utilitiesModel.OnCloseAllPopUp += CloseAllPopUp;
        }

        /// <summary>
        /// Does nothing until _exitPopUp holds a model.
        /// </summary>
        private void ExitOperation()
        {
            if (_exitPopUp != null)
            {
                _utilitiesModel.ClosePopUp(_exitPopUp);
            }
        }

        private void BackOperation()
        {
            if (_exitPopUp != null)
            {
                _utilitiesModel.ClosePopUp(_exitPopUp);
            }
        }

        private void SetUtilitiesModel()
        {
            if (!_uiModels.TryGetModel<UtilitiesModel>(out UtilitiesModel utilitiesModel))
            {
                return;
            }
            _utilitiesModel = utilitiesModel;
        }

        private void ShowPopUp(PopUpModel popUpModel)
        {
            // Each successful call makes a new presenter and window, so several pop-ups can be
            // open at once.
            if (!_viewInstantiator.TryGetPopUp<PopUpView>(out PopUpView popUpView))
            {
                return;
            }
            
            if (popUpModel == null)
            {
                return;
            }
            
            _popUpPresenter = new PopUpPresenter(popUpModel, popUpView);
            _popUpPresenters.Add(_popUpPresenter);
            _viewInstantiator.ShowPopUp(popUpView);
        }

        private void ClosePopUp(PopUpModel popUpModel)
        {
            // Matches the first presenter whose PopUpModel == the given model, and does nothing
            // when none matches. The break ends the loop right after Remove, before the enumerator
            // moves on over the changed list.
            foreach (var presenter in _popUpPresenters)
            {
                if (presenter.PopUpModel == popUpModel)
                {
                    _viewInstantiator.DestroyWindow(presenter.PopUpView);
                    presenter.Unsubscribe();
                    _popUpPresenters.Remove(presenter);
                    break;
                }
            }
        }

        private void CloseAllPopUp()
        {
            foreach (var presenter in _popUpPresenters)
            {
                presenter.Unsubscribe();
                _viewInstantiator.DestroyWindow(presenter.PopUpView);
            }
            
            // Cleared after the loop because removing entries inside the foreach would invalidate
            // the enumerator.
            _popUpPresenters.Clear();
        }

        private void SetColorTheme()
        {
            try
            {
                var modelsAvailble = _uiModels.TryGetModels<SettingsModel>(out var models);
                var currentModel = default(SettingsModel);
                var defaultModel = default(SettingsModel);
                // A failed lookup gives an empty list, so nothing is sorted and the check below
                // logs it.
                SortSettingsModels(models, ref currentModel, ref defaultModel);

                // Also catches a lookup that succeeded but held only default models, since
                // currentModel then stays null.
                if (!modelsAvailble || currentModel == null)
                {
                    ValravioLogger.Log(LogLevel.Error, 
                                   $"Class: '{GetType().Name}', " +
                                   $"Method: '{nameof(SetColorTheme)}', " +
                                   $"Message: 'modelsAvailable == false || currentModel == null'");
                    return;
                }
                
                ThemeData.ChangeColorTheme(currentModel.InterfaceSettings.ColorThemesName.Value);
            }
            catch (Exception e)
            {
                // Errors are logged and then rethrown, so the caller still receives the original
                // exception.
                ValravioLogger.Log(LogLevel.Error, 
                               $"Class: '{GetType().Name}', " +
                               $"Method: '{nameof(SetColorTheme)}', " +
                               $"Message: 'catch'");
                Console.WriteLine(e);
                throw;
            }
        }
        
        /// <summary>
        /// The last non-default model becomes currentModel and the last default model becomes
        /// defaultModel. A ref is left untouched when nothing matches, so a caller passing null
        /// gets null back.
        /// </summary>
        private void SortSettingsModels(List<SettingsModel> models, ref SettingsModel currentModel, ref SettingsModel defaultModel)
        {
            try
            {
                foreach (var model in models.Where(model => !model.IsDefault))
                {
                    currentModel = model;
                }
                
                foreach (var model in models.Where(model => model.IsDefault))
                {
                    defaultModel = model;
                }
            }
            catch (Exception e)
            {
                ValravioLogger.Log(LogLevel.Info, 
                               $"Class: '{GetType().Name}', " +
                               $"Method: '{nameof(SortSettingsModels)}', " +
                               $"Message: 'catch'");
                Console.WriteLine(e);
                throw;
            }
        }
    }
}

/*
 * Drives the authorization flow: it shows the sign-in or sign-up window, builds each window's
 * presenter once, and manages pop-ups on request of the utilities model. The constructor caches
 * the utilities model and subscribes to its show, close and close-all pop-up events. LaunchUI
 * applies the color theme from the non-default settings model and then shows sign-in. Unsubscribe
 * releases every child presenter, the view instantiator's subscriptions and the pop-up events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Classes;
using UI.Data;
using UI.Views.Models;

namespace UI.Views
{
    public class UIAuthorizationPresenter
    {
        private readonly UIModels _uiModels;
        private readonly ViewInstantiator _viewInstantiator;

        /// <summary>
        /// Created lazily by ShowSignIn and ShowSignUp and reused on later calls.
        /// </summary>
        private SignInPresenter _signInPresenter;
        private SignUpPresenter _signUpPresenter;
        /// <summary>
        /// Holds only the most recently opened pop-up; every open pop-up is tracked in
        /// _popUpPresenters.
        /// </summary>
        private PopUpPresenter _popUpPresenter;

        private UtilitiesModel _utilitiesModel;
        
        /// <summary>
        /// Child presenters whose Unsubscribe is called from this class's Unsubscribe.
        /// </summary>
        private List<IUnsubscribe> _subscribers = new List<IUnsubscribe>();
        private List<PopUpPresenter> _popUpPresenters = new List<PopUpPresenter>();

        public UIAuthorizationPresenter(UIModels uiModels, ViewInstantiator viewInstantiator)
        {
            _uiModels = uiModels;
            _viewInstantiator = viewInstantiator;

            // The utilities model must be fetched before Subscribe, otherwise Subscribe logs an
            // error and attaches nothing.
            SetUtilitiesModel();
            Subscribe();
        }

        public void LaunchUI()
        {
            // The theme is applied before any window is shown, so the first window is drawn with
            // the chosen colors.
            SetColorTheme();
            ShowSignIn();
        }

        public void ShowSignIn()
        {
            // A missing model or view makes the call a silent no-op.
            if (!_uiModels.TryGetModel<SignInModel>(out var signInModel))
            {
                return;
            }
            
            if (!_viewInstantiator.TryGetView<SignInView>(out var signInView))
            {
                return;
            }

            // The presenter is created only once, so repeated calls just show the same view again
            // without adding duplicate subscribers.
            if (_signInPresenter == null)
            {
                _signInPresenter = new SignInPresenter(this, signInModel, signInView);
                _subscribers.Add(_signInPresenter);
            }

            _viewInstantiator.ShowView(signInView);
        }

        public void ShowSignUp()
        {
            if (!_uiModels.TryGetModel<SignUpModel>(out var signUpModel))
            {
                return;
            }
            
            if (!_viewInstantiator.TryGetView<SignUpView>(out var signUpView))
            {
                return;
            }

            if (_signUpPresenter == null)
            {
                _signUpPresenter = new SignUpPresenter(this, signUpModel, signUpView);
                _subscribers.Add(_signUpPresenter);
            }

            _viewInstantiator.ShowView(signUpView);
        }

        /// <summary>
        /// The utilities model is looked up again here rather than taken from the cached field.
        /// </summary>
        public void CloseClick()
        {
            if (!_uiModels.TryGetModel<UtilitiesModel>(out var utilitiesModel))
            {
                return;
            }
            utilitiesModel.CloseAppClick();
        }
        
        public void Unsubscribe()
        {
            foreach (IUnsubscribe subscriber in _subscribers)
            {
                subscriber.Unsubscribe();
            }

            // The child presenters are released first, then the view instantiator's own
            // subscriptions.
            _viewInstantiator.ClearSubscriptions();
            
            if (_utilitiesModel == null)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'UIAuthorizationPresenter', Method: 'Unsubscribe', Message: '_utilitiesModel == null'");
                return;
            }
            
            _utilitiesModel.OnShowPopUp -= ShowPopUp;
            _utilitiesModel.OnClosePopUp -= ClosePopUp;
            _utilitiesModel.OnCloseAllPopUp -= CloseAllPopUp;
        }
        
        private void Subscribe()
        {
            if (_utilitiesModel == null)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'UIAuthorizationPresenter', Method: 'Subscribe', Message: '_utilitiesModel == null'");
                return;
            }
            
            _utilitiesModel.OnShowPopUp += ShowPopUp;
            _utilitiesModel.OnClosePopUp += ClosePopUp;
            _utilitiesModel.OnCloseAllPopUp += CloseAllPopUp;
        }

        private void SetUtilitiesModel()
        {
            if (!_uiModels.TryGetModel<UtilitiesModel>(out var utilitiesModel))
            {
                return;
            }

            _utilitiesModel = utilitiesModel;
        }

        /// <summary>
        /// Each request builds a fresh presenter and view; a null model or a missing pop-up view is
        /// ignored.
        /// </summary>
        private void ShowPopUp(PopUpModel popUpModel)
        {
            if (popUpModel == null)
            {
                return;
            }

            if (!_viewInstantiator.TryGetPopUp<PopUpView>(out var popUpView))
            {
                return;
            }

            _popUpPresenter = new PopUpPresenter(popUpModel, popUpView);
            _popUpPresenters.Add(_popUpPresenter);
            _viewInstantiator.ShowPopUp(popUpView);
        }

        /// <summary>
        /// Matches presenters by comparing their PopUpModel with ==, and closes at most the first
        /// match.
        /// </summary>
        private void ClosePopUp(PopUpModel popUpModel)
        {
            foreach (var popUpPresenter in _popUpPresenters)
            {
                if (popUpPresenter.PopUpModel == popUpModel)
                {
                    _viewInstantiator.DestroyWindow(popUpPresenter.PopUpView);
                    popUpPresenter.Unsubscribe();
                    _popUpPresenters.Remove(popUpPresenter);
                    // Returning right after Remove ends the enumeration, so the list is not
                    // enumerated again after it changed; removing without the return would make
                    // the foreach throw.
                    return;
                }
            }
        }
        
        /// <summary>
        /// Each pop-up is released and destroyed while looping, and the list is cleared only
        /// afterwards, because removing items inside the foreach would throw.
        /// </summary>
        private void CloseAllPopUp()
        {
            foreach (var popUpPresenter in _popUpPresenters)
            {
                popUpPresenter.Unsubscribe();
                _viewInstantiator.DestroyWindow(popUpPresenter.PopUpView);
            }
            
            _popUpPresenters.Clear();
        }
        
        /// <summary>
        /// Any exception is logged, written to the console and rethrown, so it still propagates out
        /// of LaunchUI.
        /// </summary>
        private void SetColorTheme()
        {
            try
            {
                bool modelsAvailable = _uiModels.TryGetModels<SettingsModel>(out var settingsModels);
                SettingsModel currentModel = null;
                SettingsModel defaultModel = null;
                
                SortSettingsModels(settingsModels, ref currentModel, ref defaultModel);
                
                if (modelsAvailable && currentModel != null)
                {
                    // The stored theme number is cast straight to ColorThemesName.
                    ThemeData.ChangeColorTheme((ColorThemesName)currentModel.InterfaceSettings.ColorThemesName);
                }
                else
                {
                    ValravioLogger.Log(LogLevel.Error, "Class: 'UIAuthorizationPresenter', Method: 'SetColorTheme', Message: 'modelsAvailable == false || currentModel == null'");
                }
            }
            catch (Exception e)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'UIAuthorizationPresenter', Method: 'SetColorTheme', Message: 'catch'");
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Keeps the last non-default model and the last default one: for [A default, B, C] this
        /// gives current C and default A. An empty list leaves both null.
        /// </summary>
        private void SortSettingsModels(List<SettingsModel> models, ref SettingsModel currentModel, ref SettingsModel defaultModel)
        {
            try
            {
                foreach (var model in models.Where(model => model.IsDefault == false))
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
                ValravioLogger.Log(LogLevel.Info, "Class: 'UIAuthorizationPresenter', Method: 'SortSettingsModels', Message: 'catch'");
                Console.WriteLine(e);
                throw;
            }
        }
    }
}

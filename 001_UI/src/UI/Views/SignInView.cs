/*
 * Implements the sign-in screen as a model, a presenter and a view. The view turns button clicks
 * into events that carry the login and password text. The presenter routes those to the model's
 * SignIn, which re-raises OnSignInClick for external handlers, and routes sign-up and close clicks
 * to UIAuthorizationPresenter. In the other direction, the model's ShowError and RequestSignIn
 * reach the view, which either marks both fields as errors or submits the current fields. Editing
 * either field hides the error message again.
 */
using System;
using TMPro;
using Classes;
using UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Views
{
    /// <summary>
    /// Login, if set before the view is initialized, is copied into the login field as its starting
    /// text.
    /// </summary>
    public class SignInModel : IModel
    {
        public string Login;
        public event Action<string, string> OnSignInClick;
        public event Action OnError;
        public event Action OnRequestSignIn;

        /// <summary>
        /// Re-raises the view's credentials to external subscribers. The model keeps no state
        /// besides Login, and this call does not update Login.
        /// </summary>
        public void SignIn(string login, string password) => OnSignInClick?.Invoke(login, password);
        public void ShowError() => OnError?.Invoke();
        /// <summary>
        /// Lets code outside the view trigger a submission, which the view makes with whatever is
        /// typed at that moment.
        /// </summary>
        public void RequestSignIn() => OnRequestSignIn?.Invoke();
    }

    public class SignInPresenter : IUnsubscribe
    {
        private readonly UIAuthorizationPresenter _uiAuthorizationPresenter;
        private readonly SignInModel _signInModel;
        private readonly SignInView _signInView;

        /// <summary>
        /// Wires both directions before initializing the view, so the view's events already have
        /// handlers when it is set up.
        /// </summary>
        public SignInPresenter(UIAuthorizationPresenter uiAuthorizationPresenter,
            SignInModel signInModel,
            SignInView signInView)
        {
            _uiAuthorizationPresenter = uiAuthorizationPresenter;
            _signInModel = signInModel;
            _signInView = signInView;
            Subscribe();
            _signInView.Initialize(signInModel);
        }

        /// <summary>
        /// Removes the handlers that Subscribe adds. The view-side removals come before the null
        /// check, so they still run when the model is missing.
        /// </summary>
        public void Unsubscribe()
        {
            _signInView.OnSignUpClick -= _uiAuthorizationPresenter.ShowSignUp;
            _signInView.OnSignInClick -= _signInModel.SignIn;
            _signInView.OnCloseClick -= _uiAuthorizationPresenter.CloseClick;
            if (_signInModel == null)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'SignInPresenter', Method: 'Unsubscribe', Message: '_signInModel == null'");
                return;
            }

            _signInModel.OnError -= _signInView.ShowErrorState;
            _signInModel.OnRequestSignIn -= _signInView.RequestSignIn;
        }

        private void Subscribe()
        {
            _signInView.OnSignUpClick += _uiAuthorizationPresenter.ShowSignUp;
            _signInView.OnSignInClick += _signInModel.SignIn;
            _signInView.OnCloseClick += _uiAuthorizationPresenter.CloseClick;
            if (_signInModel == null)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'SignInPresenter', Method: 'Subscribe', Message: '_signInModel == null'");
                return;
            }

            _signInModel.OnError += _signInView.ShowErrorState;
            _signInModel.OnRequestSignIn += _signInView.RequestSignIn;
        }
    }

    public class SignInView : View
    {
        [SerializeField, Space] private BasicInputField _login;
        [SerializeField] private BasicInputField _password;
        [SerializeField] private Button _signUp;
        [SerializeField] private Button _signIn;
        [SerializeField] private Button _close;
        [SerializeField] private TMP_Text _errorMessage;
        public event Action OnSignUpClick;
        public event Action<string, string> OnSignInClick;
        public event Action OnCloseClick;

        /// <summary>
        /// Registers the button listeners and field change handlers, initializes both fields, then
        /// fills in the login from the model. A model of another type is only logged, and the login
        /// field is left as its Initialize set it.
        /// </summary>
        public override void Initialize(IModel model)
        {
            AddListeners();
            Subscribe();
            _login.Initialize();
            _password.Initialize();
            if (model is not SignInModel signInModel)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'SignInView', Method: 'Initialize', Message: 'model is not SignInModel'");
            }
            else
            {
                _login.SetText(signInModel.Login);
            }
        }

        /// <summary>
        /// DisableErrorState hides the message again as soon as either field's text changes.
        /// </summary>
        public void ShowErrorState()
        {
            _login.ShowErrorState();
            _password.ShowErrorState();
            _errorMessage.gameObject.SetActive(true);
        }

        public override void Show()
        {
            _canvasGroup.alpha = 1f;
            _canvasGroup.interactable = true;
            _canvasGroup.blocksRaycasts = true;
        }

        public override void Hide()
        {
            _canvasGroup.alpha = 0f;
            _canvasGroup.interactable = false;
            _canvasGroup.blocksRaycasts = false;
        }

        /// <summary>
        /// Hide marks the screen as hidden by setting alpha to 0, so a request made while hidden is
        /// dropped. Otherwise this raises the same event as pressing the sign-in button.
        /// </summary>
        public void RequestSignIn()
        {
            if (_canvasGroup.alpha == 0)
            {
                return;
            }

            OnSignInClick?.Invoke(_login.Text, _password.Text);
        }

        /// <summary>
        /// Undoes AddListeners and the field subscriptions made in Initialize.
        /// </summary>
        public override void Unsubscribe()
        {
            RemoveListeners();
            _login.OnValueChange -= DisableErrorState;
            _password.OnValueChange -= DisableErrorState;
        }

        protected override void Subscribe()
        {
            _login.OnValueChange += DisableErrorState;
            _password.OnValueChange += DisableErrorState;
        }

        private void AddListeners()
        {
            _signUp.onClick.AddListener(SignUpClick);
            _signIn.onClick.AddListener(SignInClick);
            _close.onClick.AddListener(CloseClick);
        }

        private void RemoveListeners()
        {
            _signUp.onClick.RemoveListener(SignUpClick);
            _signIn.onClick.RemoveListener(SignInClick);
            _close.onClick.RemoveListener(CloseClick);
        }

        private void SignUpClick() => OnSignUpClick?.Invoke();
        private void SignInClick() => OnSignInClick?.Invoke(_login.Text, _password.Text);
        private void CloseClick() => OnCloseClick?.Invoke();

        /// <summary>
        /// The changed text is ignored. Any edit hides the message text but does not call anything
        /// on the fields themselves.
        /// </summary>
        private void DisableErrorState(string value) => _errorMessage.gameObject.SetActive(false);
    }
}

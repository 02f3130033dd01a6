/*
 * Implements the sign-up screen as a model, a presenter and a view, like sign-in but with no close
 * button and no prefilled login. Sign-up clicks carry the login and password through the presenter
 * to SignUpModel.SignUp, which re-raises OnSignUpClick for external handling. The back button
 * returns to the sign-in screen through UIAuthorizationPresenter. The model's ShowError and
 * RequestSignUp reach the view, which marks the fields as errors or submits the current text.
 * Editing either field hides the error message.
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
    /// Holds no state and only relays between the view and outside code through events.
    /// </summary>
    public class SignUpModel : IModel
    {
        public event Action<string, string> OnSignUpClick;
        public event Action OnError;
        public event Action OnRequestSignUp;

        public void SignUp(string login, string password) => OnSignUpClick?.Invoke(login, password);
        public void ShowError() => OnError?.Invoke();
        public void RequestSignUp() => OnRequestSignUp?.Invoke();
    }

    public class SignUpPresenter : IUnsubscribe
    {
        private readonly UIAuthorizationPresenter _uiAuthorizationPresenter;
        private readonly SignUpModel _signUpModel;
        private readonly SignUpView _signUpView;

        /// <summary>
        /// Subscribes in both directions before initializing the view, so the view's events have
        /// handlers once it is set up.
        /// </summary>
        public SignUpPresenter(UIAuthorizationPresenter uiAuthorizationPresenter,
            SignUpModel signUpModel,
            SignUpView signUpView)
        {
            _uiAuthorizationPresenter = uiAuthorizationPresenter;
            _signUpModel = signUpModel;
            _signUpView = signUpView;
            Subscribe();
            _signUpView.Initialize(signUpModel);
        }

        /// <summary>
        /// Removes the handlers that Subscribe adds. The view-side removals come before the null
        /// check, so they still run when the model is missing.
        /// </summary>
        public void Unsubscribe()
        {
            _signUpView.OnBackClick -= _uiAuthorizationPresenter.ShowSignIn;
            _signUpView.OnSignUpClick -= _signUpModel.SignUp;
            if (_signUpModel == null)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'SignUpPresenter', Method: 'Unsubscribe', Message: '_signUpModel == null'");
                return;
            }

            _signUpModel.OnError -= _signUpView.ShowErrorState;
            _signUpModel.OnRequestSignUp -= _signUpView.RequestSignUp;
        }

        /// <summary>
        /// Attaches the model's error and request events to the view first. Then it attaches the
        /// view's back and sign-up clicks to the authorization presenter and to the model.
        /// </summary>
        private void Subscribe()
        {
            _signUpModel.OnError += _signUpView.ShowErrorState;
            _signUpModel.OnRequestSignUp += _signUpView.RequestSignUp;
            if (_signUpModel == null)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'SignUpPresenter', Method: 'Subscribe', Message: '_signUpModel == null'");
                return;
            }

            _signUpView.OnBackClick += _uiAuthorizationPresenter.ShowSignIn;
            _signUpView.OnSignUpClick += _signUpModel.SignUp;
        }
    }

    public class SignUpView : View
    {
        [SerializeField, Space] private BasicInputField _login;
        [SerializeField] private BasicInputField _password;
        [SerializeField] private Button _back;
        [SerializeField] private Button _signUp;
        [SerializeField] private TMP_Text _errorMessage;

        public event Action OnBackClick;
        public event Action<string, string> OnSignUpClick;

        /// <summary>
        /// Registers the button listeners and field change handlers and initializes both fields.
        /// The model is only type-checked, because this view reads nothing from it.
        /// </summary>
        public override void Initialize(IModel model)
        {
            AddListeners();
            Subscribe();
            _login.Initialize();
            _password.Initialize();
            if (model is not SignUpModel)
            {
                ValravioLogger.Log(LogLevel.Error, "Class: 'SignUpView', Method: 'Initialize', Message: 'model is not SignUpModel'");
            }
        }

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
        /// Skips the request when Hide has set alpha to 0. Otherwise it sends the current login and
        /// password exactly as the sign-up button does.
        /// </summary>
        public void RequestSignUp()
        {
            if (_canvasGroup.alpha == 0)
            {
                return;
            }

            OnSignUpClick?.Invoke(_login.Text, _password.Text);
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
            _back.onClick.AddListener(BackClick);
            _signUp.onClick.AddListener(SignUpClick);
        }

        private void RemoveListeners()
        {
            _back.onClick.RemoveListener(BackClick);
            _signUp.onClick.RemoveListener(SignUpClick);
        }

        private void BackClick() => OnBackClick?.Invoke();
        private void SignUpClick() => OnSignUpClick?.Invoke(_login.Text, _password.Text);

        /// <summary>
        /// Any text change in either field hides the error message, and the text itself is not
        /// used.
        /// </summary>
        private void DisableErrorState(string value) => _errorMessage.gameObject.SetActive(false);
    }
}

using System.Collections.Generic;
using Handlers;
using Interfaces;
using Networking;
using Networking.Api.Models;
using Networking.Api.Services;
using UI;
using UI.Bootstrap;
using UI.Views;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AuthorizationLevel
{
    /// <summary>
    /// Authorization scene entry point: loads the sign-in, sign-up and utilities models into the
    /// bootstrap and signs in or registers through the API. The received token pair is kept and the
    /// main menu is loaded again; a refused request shows the view's error state.
    /// </summary>
    public class Main : MonoBehaviour, ICoroutineRunner
    {
        [SerializeField] private ApiConnectionData _apiConnectionData;
        [SerializeField] private AuthorizationBootstrap _bootstrap;

        private AuthService _authService;
        private SignInModel _signInModel;
        private SignUpModel _signUpModel;

        private void Start()
        {
            _authService = new AuthService(this, _apiConnectionData.ConnectionString);

            _signInModel = new SignInModel();
            _signUpModel = new SignUpModel();
            var utilitiesModel = new UtilitiesModel();

            _signInModel.OnSignInClick += OnSignInClick;
            _signUpModel.OnSignUpClick += OnSignUpClick;
            utilitiesModel.OnCloseAppClick += Application.Quit;

            _bootstrap.Load(new List<IModel>() { _signInModel, _signUpModel, utilitiesModel });
        }

        private void Update()
        {
            // Delivers the queued API answers on the main thread.
            _authService.UpdateTick();
        }

        private void OnDestroy()
        {
            _bootstrap.Unload();
        }

        private void OnSignInClick(string login, string password)
        {
            _authService.LoginAsync(login, password, result =>
                result.Match(OnAuthorized, error => _signInModel.ShowError()));
        }

        private void OnSignUpClick(string login, string password)
        {
            _authService.RegisterAsync(login, password, result =>
                result.Match(OnAuthorized, error => _signUpModel.ShowError()));
        }

        private void OnAuthorized(AuthTokens tokens)
        {
            SecretsHandler.UpdateAuth(tokens.AccessToken, tokens.RefreshToken);
            SceneManager.LoadScene(Consts.SCENES_MAIN_MENU_NAME);
        }
    }
}

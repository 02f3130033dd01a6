/*
 * Performs login, registration and token checks against the API, turning each enquiry's outcome
 * into a Result whose error side is one of this class's reason enums. Public methods start
 * coroutines on the given runner; each coroutine waits for its enquiry task, maps success or
 * failure with Match, and pushes the callback and result into a shared DelegatesPipe. Nothing
 * drains that pipe on its own: the owner must call UpdateTick regularly, and callbacks run only
 * then. The token methods read stored tokens from SecretsHandler and settle the empty and locally
 * expired cases without sending any request.
 */
using System;
using System.Net.Http;
using Networking.Api.Enquiries.AccountEnquiries;
using Networking.Api.Models;
using UnityEngine;

namespace Networking.Api.Services
{
    public class AuthService : IClocked
    {
        public enum RegisterErrorReason
        {
            UsernameIsTaken = 0,
            Unknown = 1
        }

        public enum LoginErrorReason
        {
            WrongPass = 0,
            Unknown = 1
        }

        public enum UpdateTokenErrorReason
        {
            EmptyToken = 0,
            WrongToken = 1,
            ExpiredToken = 2,
            Unknown = 3
        }

        public enum CheckTokenErrorReason
        {
            EmptyToken = 0,
            WrongToken = 1,
            ExpiredToken = 2,
            Unknown = 3
        }

        private Interfaces.ICoroutineRunner _coroutinesRunner;
        private string _apiConnectionString;
        private HttpClient _httpClient;
        private Misc.DelegatesPipe _executionPipe;

        public AuthService(Interfaces.ICoroutineRunner coroutineRunner, string apiConnectionString)
        {
            _coroutinesRunner = coroutineRunner;
            _apiConnectionString = apiConnectionString;
            _executionPipe = new Misc.DelegatesPipe();
            _httpClient = new HttpClient();
        }

        /// <summary>
        /// Only the HTTP client is released; callbacks already queued stay in the pipe until the
        /// next UpdateTick.
        /// </summary>
        public void CloseLink()
        {
            _httpClient?.Dispose();
        }

        /// <summary>
        /// Drains the pipe; without regular calls here, no result from this service reaches its
        /// caller.
        /// </summary>
        public void UpdateTick()
        {
            _executionPipe.Execute();
        }

        public void CheckAccessTokenAsync(Action<Result<string, CheckTokenErrorReason>> resultCallback)
        {
            var accessToken = Handlers.SecretsHandler.Auth.AccessToken;
            // Only the empty string short-circuits here; a null token passes on to IsExpired.
            if (accessToken == string.Empty)
            {
                // The error is queued rather than called directly, so the callback arrives on a
                // later UpdateTick just like a network result. The cast selects Result's implicit
                // conversion from the error enum.
                _executionPipe.Push(resultCallback,
                    (Result<string, CheckTokenErrorReason>)CheckTokenErrorReason.EmptyToken);
                return;
            }

            // Local expiry check: the JWT payload is decoded and compared with the current time.
            // Any decode failure also counts as expired, so no request is sent for such tokens.
            if (TokenUtils.IsExpired<JwtModelsVault.AccessToken>(accessToken))
            {
                _executionPipe.Push(resultCallback,
                    (Result<string, CheckTokenErrorReason>)CheckTokenErrorReason.ExpiredToken);
                return;
            }

            // Only tokens that pass both local checks are sent to the server for verification.
            _coroutinesRunner.StartCoroutine(CheckAccessTokenCoroutine(accessToken, resultCallback));
        }

        public void LoginAsync(string username, string password,
            Action<Result<AuthTokens, LoginErrorReason>> resultCallback)
        {
            _coroutinesRunner.StartCoroutine(LoginCoroutine(username, password, resultCallback));
        }

        public void RegisterAsync(string username, string password,
            Action<Result<AuthTokens, RegisterErrorReason>> resultCallback)
        {
            _coroutinesRunner.StartCoroutine(RegisterCoroutine(username, password, resultCallback));
        }

        public void UpdateAccessTokenAsync(Action<Result<AuthTokens, UpdateTokenErrorReason>> resultCallback)
        {
            var refreshToken = Handlers.SecretsHandler.Auth.RefreshToken;
            // Same two local checks as CheckAccessTokenAsync, but on the refresh token and its
            // RefreshToken payload model.
            if (refreshToken == string.Empty)
            {
                _executionPipe.Push(resultCallback,
                    (Result<AuthTokens, UpdateTokenErrorReason>)UpdateTokenErrorReason.EmptyToken);
                return;
            }

            if (TokenUtils.IsExpired<JwtModelsVault.RefreshToken>(refreshToken))
            {
                _executionPipe.Push(resultCallback,
                    (Result<AuthTokens, UpdateTokenErrorReason>)UpdateTokenErrorReason.ExpiredToken);
                return;
            }

            _coroutinesRunner.StartCoroutine(UpdateAccessTokenCoroutine(refreshToken, resultCallback));
        }

        private System.Collections.IEnumerator CheckAccessTokenCoroutine(string accessToken,
            Action<Result<string, CheckTokenErrorReason>> resultCallback)
        {
            CheckAccessTokenEnquiry enquiry =
                new CheckAccessTokenEnquiry(_httpClient, _apiConnectionString);
            var result = enquiry.CheckToken(accessToken);

            // Waits frame by frame on the runner until the enquiry task completes.
            yield return new WaitUntil(() => result.IsCompleted);
            // On success the verified user's Id becomes the value; every failure collapses to
            // WrongToken through CheckTokenFailureToError.
            var resultToPush = result.Result.Match<Result<string, CheckTokenErrorReason>>(
                user => user.Id,
                failure => CheckTokenFailureToError(failure)
            );
            _executionPipe.Push(resultCallback, resultToPush);
        }

        private System.Collections.IEnumerator LoginCoroutine(string username, string password,
            Action<Result<AuthTokens, LoginErrorReason>> resultCallback)
        {
            LoginEnquiry enquiry = new LoginEnquiry(_httpClient, _apiConnectionString);
            var result = enquiry.Login(username, password);

            yield return new WaitUntil(() => result.IsCompleted);
            // Tokens pass through unchanged as the value; any login failure becomes Unknown.
            var resultToPush = result.Result.Match<Result<AuthTokens, LoginErrorReason>>(
                data => data,
                error => LoginFailureToError(error));
            _executionPipe.Push(resultCallback, resultToPush);
        }

        private System.Collections.IEnumerator RegisterCoroutine(string username, string password,
            Action<Result<AuthTokens, RegisterErrorReason>> resultCallback)
        {
            RegisterEnquiry enquiry = new RegisterEnquiry(_httpClient, _apiConnectionString);
            var result = enquiry.Register(username, password);

            yield return new WaitUntil(() => result.IsCompleted);
            // As with login, any registration failure becomes Unknown.
            var resultToPush = result.Result.Match<Result<AuthTokens, RegisterErrorReason>>(
                data => data,
                error => RegisterFailureToError(error));
            _executionPipe.Push(resultCallback, resultToPush);
        }

        private System.Collections.IEnumerator UpdateAccessTokenCoroutine(string refreshToken,
            Action<Result<AuthTokens, UpdateTokenErrorReason>> resultCallback)
        {
            UpdateAccessTokenEnquiry enquiry = new UpdateAccessTokenEnquiry(_httpClient, _apiConnectionString);
            var result = enquiry.UpdateAccessToken(refreshToken);

            yield return new WaitUntil(() => result.IsCompleted);
            // New tokens become the value; any refresh failure is reported as WrongToken.
            var resultToPush = result.Result.Match<Result<AuthTokens, UpdateTokenErrorReason>>(
                data => data,
                failure => UpdateTokenFailureToError(failure));
            _executionPipe.Push(resultCallback, resultToPush);
        }

        /// <summary>
        /// Ignores the failure's details and always returns WrongToken; each of the other three
        /// mappers below likewise returns one fixed reason.
        /// </summary>
        private static CheckTokenErrorReason CheckTokenFailureToError(CheckAccessTokenEnquiry.Failure failure)
        {
            return CheckTokenErrorReason.WrongToken;
        }

        private static LoginErrorReason LoginFailureToError(LoginEnquiry.Failure failure)
        {
            return LoginErrorReason.Unknown;
        }

        private static RegisterErrorReason RegisterFailureToError(RegisterEnquiry.Failure failure)
        {
            return RegisterErrorReason.Unknown;
        }

        private static UpdateTokenErrorReason UpdateTokenFailureToError(UpdateAccessTokenEnquiry.Failure failure)
        {
            return UpdateTokenErrorReason.WrongToken;
        }
    }
}

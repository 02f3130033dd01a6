using System;
using System.Collections;
using Networking.Api.Enquiries.UserEnquiries;
using UnityEngine;

namespace Networking.Api.Services
{
    /// <summary>
    /// User profile requests, in the pattern of the other services: the callback is queued and
    /// delivered on a later UpdateTick, on the main loop.
    /// </summary>
    public class UserService
    {
        #region PublicTypes

        public enum GetUserDataErrorReason
        {
            Unknown
        }

        #endregion

        #region Fields

        private Interfaces.ICoroutineRunner _coroutinesRunner;

        private string _apiConnectionString;

        private System.Net.Http.HttpClient _httpClient;

        private Misc.DelegatesPipe _executionPipe;

        #endregion

        #region PublicMethods

        /// <summary>
        /// Each service creates its own HttpClient and shares it across all of its requests.
        /// </summary>
        public UserService(Interfaces.ICoroutineRunner coroutineRunner, string apiConnectionString)
        {
            _coroutinesRunner = coroutineRunner;
            _apiConnectionString = apiConnectionString;
            _executionPipe = new Misc.DelegatesPipe();
            _httpClient = new System.Net.Http.HttpClient();
        }

        /// <summary>
        /// Queued callbacks run only inside this call, so it must be driven from the main loop.
        /// </summary>
        public void UpdateTick()
        {
            _executionPipe.Execute();
        }

        public void GetUserDataAsync(string userId, Action<Result<Models.UserData, GetUserDataErrorReason>> resultCallback)
        {
            // The coroutine polls the task, so the runner must keep running until the result is
            // delivered.
            _coroutinesRunner.StartCoroutine(getUserDataIterator());

            IEnumerator getUserDataIterator()
            {
                var getUserDataEnquiry = new GetUserDataEnquiry(_httpClient, _apiConnectionString);
                var task = getUserDataEnquiry.GetUserData(userId);

                yield return new WaitUntil(() => task.IsCompleted);

                // Every enquiry failure maps to Unknown because the Failure carries no detail.
                Result<Models.UserData, GetUserDataErrorReason> result = task.Result.Match<Result<Models.UserData, GetUserDataErrorReason>>
                (
                    data => data,
                    error => getUserDataFailure(error)
                );

                // The callback is pushed rather than invoked, so it runs on a later UpdateTick and
                // not inside the coroutine.
                _executionPipe.Push(resultCallback, result);
            }
        }

        #endregion

        #region PrivateMethods

        private static GetUserDataErrorReason getUserDataFailure(GetUserDataEnquiry.Failure failure)
        {
            return GetUserDataErrorReason.Unknown;
        }

        #endregion
    }
}

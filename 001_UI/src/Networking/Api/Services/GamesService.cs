/*
 * Fetches game data for a given id without blocking the Unity main loop. A coroutine started on
 * the injected runner awaits a GetGameDataEnquiry task that uses the shared HttpClient, turns its
 * outcome into a Result, and pushes the caller's callback into a DelegatesPipe. The callback is
 * never invoked directly, and UpdateTick is the only member that calls Execute on that pipe.
 * CloseLink disposes the shared client.
 */
using System;
using System.Collections;
using Networking.Api.Enquiries.GameEnquiries;
using UnityEngine;

namespace Networking.Api.Services
{
    public class GamesService
    {
        #region PublicTypes

        public enum GetGameDataErrorReason
        {
            UserNotFound,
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

        public GamesService(Interfaces.ICoroutineRunner coroutineRunner, string apiConnectionString)
        {
            _coroutinesRunner = coroutineRunner;
            _apiConnectionString = apiConnectionString;
            _executionPipe = new Misc.DelegatesPipe();
            _httpClient = new System.Net.Http.HttpClient();
        }

        public void CloseLink()
        {
            _httpClient?.Dispose();
        }
        
        public void UpdateTick()
        {
            _executionPipe.Execute();
        }
        
        public void GetGameDataAsync(string gameId, Action<Result<Models.GameData, GetGameDataErrorReason>> resultCallback)
        {
            _coroutinesRunner.StartCoroutine(getGameDataIterator());
            
            IEnumerator getGameDataIterator()
            {
                var getGameDataEnquiry = new GetGameDataEnquiry(_httpClient, _apiConnectionString);
                var task = getGameDataEnquiry.GetGameData(gameId);

                // WaitUntil checks the predicate once per frame, so the coroutine resumes on the
                // Unity thread after the task completes.
                yield return new WaitUntil(() => task.IsCompleted);

                // Both lambdas return a value where a Result is expected, which relies on implicit
                // conversions from the data and from the error reason.
                Result<Models.GameData, GetGameDataErrorReason> result = task.Result.Match<Result<Models.GameData, GetGameDataErrorReason>>
                (
                    data => data,
                    error => getGameDataFailure(error)
                );

                _executionPipe.Push(resultCallback, result);
            }
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Ignores what the failure holds and maps every failure to Unknown.
        /// </summary>
        private static GetGameDataErrorReason getGameDataFailure(GetGameDataEnquiry.Failure failure)
        {
            return GetGameDataErrorReason.Unknown;
        }

        #endregion
    }
}

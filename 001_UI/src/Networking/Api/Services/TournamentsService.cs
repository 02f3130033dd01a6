/*
 * Wraps the tournament endpoints in callback-style calls for Unity code. Each public Async method
 * starts a coroutine on the injected runner. That coroutine builds a fresh enquiry over the shared
 * HttpClient and connection string, waits frame by frame for its task, and turns the outcome into
 * a Result or a nullable error reason. It then pushes the caller's callback with that value into a
 * DelegatesPipe. Callbacks are only handed over through that pipe, and UpdateTick is what calls
 * Execute on it. CloseLink disposes the client that every enquiry shares.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Networking.Api.Enquiries.TournamentEnquiries;
using UnityEngine;

namespace Networking.Api.Services
{
    public class TournamentsService
    {
        #region PublicTypes

        /// <summary>
        /// Each call has its own error reason type, and the private mappers decide which member a
        /// failure becomes.
        /// </summary>
        public enum GetAllTournamentsErrorReason
        {
            Unknown
        }

        public enum GetStartingTournamentsErrorReason
        {
            Unknown
        }

        public enum GetTournamentDataErrorReason
        {
            TournamentNotFound,
            Unknown
        }

        public enum GetTournamentScoresErrorReason
        {
            TournamentNotFound,
            Unknown
        }
        
        public enum GetTournamentToursErrorReason
        {
            TournamentNotFound,
            Unknown
        }
        
        public enum SignOnTournamentErrorReason
        {
            TournamentNotFound,
            WrongToken,
            Unknown
        }
        
        public enum SignOffTournamentErrorReason
        {
            TournamentNotFound,
            WrongToken,
            Unknown
        }

        #endregion

        #region Fields

        /// <summary>
        /// Every Async method starts its work through this runner, so a null runner makes each call
        /// throw.
        /// </summary>
        private Interfaces.ICoroutineRunner _coroutinesRunner;
        
        private string _apiConnectionString;
        
        /// <summary>
        /// One client is shared by all enquiries this service creates. It is created in the
        /// constructor and disposed only by CloseLink.
        /// </summary>
        private System.Net.Http.HttpClient _httpClient;
        
        /// <summary>
        /// Receives each callback and its argument from the coroutines; only UpdateTick calls
        /// Execute on it.
        /// </summary>
        private Misc.DelegatesPipe _executionPipe;

        #endregion

        #region PublicMethods

        public TournamentsService(Interfaces.ICoroutineRunner coroutineRunner, string apiConnectionString)
        {
            _coroutinesRunner = coroutineRunner;
            _apiConnectionString = apiConnectionString;
            _executionPipe = new Misc.DelegatesPipe();
            _httpClient = new System.Net.Http.HttpClient();
        }
        
        /// <summary>
        /// The ?. skips Dispose if the field is null, and nothing here recreates the client
        /// afterwards.
        /// </summary>
        public void CloseLink()
        {
            _httpClient?.Dispose();
        }
        
        /// <summary>
        /// Calls Execute on the pipe that every finished coroutine pushes its callback into, so
        /// results reach callers only through this call.
        /// </summary>
        public void UpdateTick()
        {
            _executionPipe.Execute();
        }
        
        public void GetAllTournamentsDataAsync(Action<Result<Models.TournamentHeadersChunk, GetAllTournamentsErrorReason>> resultCallback)
        {
            // The iterator is a local function, so the coroutine captures the callback and, in the
            // other methods, the id and token as well.
            _coroutinesRunner.StartCoroutine(getAllTournamentsDataIterator());
            
            IEnumerator getAllTournamentsDataIterator()
            {
                var getAllTournamentsEnquiry = new GetAllTournamentsEnquiry(_httpClient, _apiConnectionString);
                var task = getAllTournamentsEnquiry.GetAllTournamentsHeaders(null, null);

                // WaitUntil checks IsCompleted once per frame. A faulted or cancelled task also
                // counts as completed; reading task.Result then throws inside the coroutine, and
                // no callback is pushed.
                yield return new WaitUntil(() => task.IsCompleted);

                // Match runs exactly one branch. The data lambda returns the payload where a
                // Result is expected, relying on an implicit conversion, and the error branch maps
                // the enquiry failure through getAllTournamentsFailure.
                Result<Models.TournamentHeadersChunk, GetAllTournamentsErrorReason> result = task.Result.Match<Result<Models.TournamentHeadersChunk, GetAllTournamentsErrorReason>>
                (
                    data => data,
                    error => getAllTournamentsFailure(error)
                );

                _executionPipe.Push(resultCallback, result);
            }
        }

        public void GetStartingTournamentsAsync(Action<Result<Models.TournamentHeadersChunk, GetStartingTournamentsErrorReason>> resultCallback)
        {
            _coroutinesRunner.StartCoroutine(getStartingTournamentsIterator());
            
            IEnumerator getStartingTournamentsIterator()
            {
                var getStartingTournamentsEnquiry = new GetStartingTournamentsEnquiry(_httpClient, _apiConnectionString);
                var task = getStartingTournamentsEnquiry.GetAllStartingTournamentsHeaders();

                yield return new WaitUntil(() => task.IsCompleted);

                // Same conversion as above, with failures mapped through
                // getStartingTournamentsFailure to Unknown.
                Result<Models.TournamentHeadersChunk, GetStartingTournamentsErrorReason> result = task.Result.Match<Result<Models.TournamentHeadersChunk, GetStartingTournamentsErrorReason>>
                (
                    data => data,
                    error => getStartingTournamentsFailure(error)
                );

                _executionPipe.Push(resultCallback, result);
            }
        }
        
        public void GetTournamentDataAsync(string tournamentId, Action<Result<Models.TournamentData, GetTournamentDataErrorReason>> resultCallback)
        {
            _coroutinesRunner.StartCoroutine(getTournamentDataIterator());
            
            IEnumerator getTournamentDataIterator()
            {
                var getTournamentEnquiry = new GetTournamentEnquiry(_httpClient, _apiConnectionString);
                // The id is captured from the outer call and sent unchanged; nothing here checks
                // it for null or empty.
                var task = getTournamentEnquiry.GetTournamentData(tournamentId);

                yield return new WaitUntil(() => task.IsCompleted);

                Result<Models.TournamentData, GetTournamentDataErrorReason> result = task.Result.Match<Result<Models.TournamentData, GetTournamentDataErrorReason>>
                (
                    data => data,
                    error => getTournamentFailure(error)
                );

                _executionPipe.Push(resultCallback, result);
            }
        }

        public void GetTournamentScoresAsync(string tournamentId, Action<Result<List<Models.TournamentUserScore>, GetTournamentScoresErrorReason>> resultCallback)
        {
            _coroutinesRunner.StartCoroutine(getTournamentScoresIterator());
            
            IEnumerator getTournamentScoresIterator()
            {
                var getTournamentScoresEnquiry = new GetTournamentScoresEnquiry(_httpClient, _apiConnectionString);
                var task = getTournamentScoresEnquiry.GetTournamentUsersScores(tournamentId);

                yield return new WaitUntil(() => task.IsCompleted);

                // A successful result carries the score list exactly as the enquiry returned it.
                Result<List<Models.TournamentUserScore>, GetTournamentScoresErrorReason> result = task.Result.Match<Result<List<Models.TournamentUserScore>, GetTournamentScoresErrorReason>>
                (
                    data => data,
                    error => getTournamentScoresFailure(error)
                );

                _executionPipe.Push(resultCallback, result);
            }
        }

        public void GetTournamentToursAsync(string tournamentId, Action<Result<List<Models.TournamentTourResult>, GetTournamentToursErrorReason>> resultCallback)
        {
            _coroutinesRunner.StartCoroutine(getTournamentToursIterator());
            
            IEnumerator getTournamentToursIterator()
            {
                var getTournamentToursEnquiry = new GetTournamentToursEnquiry(_httpClient, _apiConnectionString);
                var task = getTournamentToursEnquiry.GetTournamentTours(tournamentId);

                yield return new WaitUntil(() => task.IsCompleted);

                // Any tours failure, whatever its details, becomes Unknown through
                // getTournamentToursFailure.
                Result<List<Models.TournamentTourResult>, GetTournamentToursErrorReason> result = task.Result.Match<Result<List<Models.TournamentTourResult>, GetTournamentToursErrorReason>>
                (
                    data => data,
                    error => getTournamentToursFailure(error)
                );

                _executionPipe.Push(resultCallback, result);
            }
        }
        
        /// <summary>
        /// Reports only an optional error. The callback gets null when the enquiry returned no
        /// failure, and an error reason otherwise.
        /// </summary>
        public void SignOnTournamentAsync(string tournamentId, string accessToken, Action<SignOnTournamentErrorReason?> resultCallback)
        {
            _coroutinesRunner.StartCoroutine(signOnTournamentIterator());
            
            IEnumerator signOnTournamentIterator()
            {
                var signOnTournamentEnquiry = new SignOnTournamentEnquiry(_httpClient, _apiConnectionString);
                var task = signOnTournamentEnquiry.SignOn(tournamentId, accessToken);

                yield return new WaitUntil(() => task.IsCompleted);

                // task.Result is passed straight to signOnFailure, which takes the enquiry's
                // Failure type and turns it into the nullable reason.
                _executionPipe.Push(resultCallback, signOnFailure(task.Result));
            }
        }
        
        public void SignOffTournamentAsync(string tournamentId, string accessToken, Action<SignOffTournamentErrorReason?> resultCallback)
        {
            _coroutinesRunner.StartCoroutine(signOffTournamentIterator());
            
            IEnumerator signOffTournamentIterator()
            {
                var signOffTournamentEnquiry = new SignOffTournamentEnquiry(_httpClient, _apiConnectionString);
                var task = signOffTournamentEnquiry.SignOff(tournamentId, accessToken);

                yield return new WaitUntil(() => task.IsCompleted);

                // Mirrors sign-on: a null failure becomes a null reason that is pushed with the
                // callback.
                _executionPipe.Push(resultCallback, signOffFailure(task.Result));
            }
        }

        #endregion

        #region PrivateMethods

        /// <summary>
        /// Ignores the failure's details and returns Unknown, like each of the data-query mappers
        /// below.
        /// </summary>
        private static  GetAllTournamentsErrorReason getAllTournamentsFailure(GetAllTournamentsEnquiry.Failure failure)
        {
            return GetAllTournamentsErrorReason.Unknown;
        }

        private static GetStartingTournamentsErrorReason getStartingTournamentsFailure(GetStartingTournamentsEnquiry.Failure failure)
        {
            return GetStartingTournamentsErrorReason.Unknown;
        }

        private static GetTournamentDataErrorReason getTournamentFailure(GetTournamentEnquiry.Failure failure)
        {
            return GetTournamentDataErrorReason.Unknown;
        }

        private static GetTournamentScoresErrorReason getTournamentScoresFailure(GetTournamentScoresEnquiry.Failure failure)
        {
            return GetTournamentScoresErrorReason.Unknown;
        }

        private static GetTournamentToursErrorReason getTournamentToursFailure(GetTournamentToursEnquiry.Failure failure)
        {
            return GetTournamentToursErrorReason.Unknown;
        }

        /// <summary>
        /// For example, a null failure returns null, and any non-null failure returns Unknown
        /// whatever it holds.
        /// </summary>
        private static SignOnTournamentErrorReason? signOnFailure(SignOnTournamentEnquiry.Failure failure)
        {
            if (failure == null)
                return null;

            return SignOnTournamentErrorReason.Unknown;
        }
        
        /// <summary>
        /// Same null-to-null rule as signOnFailure, so a null argument means the caller receives no
        /// error reason.
        /// </summary>
        private static SignOffTournamentErrorReason? signOffFailure(SignOffTournamentEnquiry.Failure failure)
        {
            if (failure == null)
                return null;

            return SignOffTournamentErrorReason.Unknown;
        }

        #endregion
    }
}

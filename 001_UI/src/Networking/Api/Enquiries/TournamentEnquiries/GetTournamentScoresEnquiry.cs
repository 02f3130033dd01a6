using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Networking.Api.Models;

namespace Networking.Api.Enquiries.TournamentEnquiries
{
    /// <summary>
    /// GET {api}/tournaments/{tournamentId}/scores → {Scores: [...]}, one per participant.
    /// </summary>
    public class GetTournamentScoresEnquiry
    {
        public class Failure
        {
        }

        /// <summary>
        /// Wraps the {Scores: [...]} body, so the field must stay named Scores for the list to be
        /// filled.
        /// </summary>
        [Serializable]
        private class Answer
        {
            public List<TournamentUserScore> Scores;
        }

        private readonly HttpClient _httpClient;
        private readonly string _apiConnectionString;

        public GetTournamentScoresEnquiry(HttpClient httpClient, string apiConnectionString)
        {
            _httpClient = httpClient;
            _apiConnectionString = apiConnectionString;
        }

        public async Task<Result<List<TournamentUserScore>, Failure>> GetTournamentUsersScores(string tournamentId)
        {
            try
            {
                string url = new UriBuilder(_apiConnectionString).AddPathPart("tournaments").AddPathPart(tournamentId).AddPathPart("scores").Build();
                var answer = await EnquiryRequest.GetAsync<Answer>(_httpClient, HttpMethod.Get, url);
                // A missing Scores list fails the call, while an empty list succeeds with no
                // entries.
                if (answer?.Scores == null)
                    return new Failure();
                return answer.Scores;
            }
            catch (Exception)
            {
                return new Failure();
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Networking.Api.Models;

namespace Networking.Api.Enquiries.TournamentEnquiries
{
    /// <summary>
    /// GET {api}/tournaments/{tournamentId}/tours → {Tours: [...]}, one per tour begun.
    /// </summary>
    public class GetTournamentToursEnquiry
    {
        public class Failure
        {
        }

        /// <summary>
        /// Wraps the {Tours: [...]} body, so the field must stay named Tours for the list to be
        /// filled.
        /// </summary>
        [Serializable]
        private class Answer
        {
            public List<TournamentTourResult> Tours;
        }

        private readonly HttpClient _httpClient;
        private readonly string _apiConnectionString;

        public GetTournamentToursEnquiry(HttpClient httpClient, string apiConnectionString)
        {
            _httpClient = httpClient;
            _apiConnectionString = apiConnectionString;
        }

        public async Task<Result<List<TournamentTourResult>, Failure>> GetTournamentTours(string tournamentId)
        {
            try
            {
                string url = new UriBuilder(_apiConnectionString).AddPathPart("tournaments").AddPathPart(tournamentId).AddPathPart("tours").Build();
                var answer = await EnquiryRequest.GetAsync<Answer>(_httpClient, HttpMethod.Get, url);
                // A missing Tours list fails the call, while an empty list, meaning no tour has
                // begun, succeeds.
                if (answer?.Tours == null)
                    return new Failure();
                return answer.Tours;
            }
            catch (Exception)
            {
                return new Failure();
            }
        }
    }
}

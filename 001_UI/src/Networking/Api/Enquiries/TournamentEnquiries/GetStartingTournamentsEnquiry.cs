using System;
using System.Net.Http;
using System.Threading.Tasks;
using Networking.Api.Models;

namespace Networking.Api.Enquiries.TournamentEnquiries
{
    /// <summary>
    /// GET {api}/tournaments/starting → the tournaments still waiting for players.
    /// </summary>
    public class GetStartingTournamentsEnquiry
    {
        public class Failure
        {
        }

        private readonly HttpClient _httpClient;
        private readonly string _apiConnectionString;

        public GetStartingTournamentsEnquiry(HttpClient httpClient, string apiConnectionString)
        {
            _httpClient = httpClient;
            _apiConnectionString = apiConnectionString;
        }

        /// <summary>
        /// Sends no paging query, unlike GetAllTournamentsEnquiry, though the answer has the same
        /// chunk type.
        /// </summary>
        public async Task<Result<TournamentHeadersChunk, Failure>> GetAllStartingTournamentsHeaders()
        {
            try
            {
                // starting is a fixed segment in the same position where GetTournamentEnquiry puts
                // an id.
                string url = new UriBuilder(_apiConnectionString).AddPathPart("tournaments").AddPathPart("starting").Build();
                var answer = await EnquiryRequest.GetAsync<TournamentHeadersChunk>(_httpClient, HttpMethod.Get, url);
                // A null answer fails the call, and a chunk with no entries succeeds.
                if (answer == null)
                    return new Failure();
                return answer;
            }
            catch (Exception)
            {
                return new Failure();
            }
        }
    }
}

using System;
using System.Net.Http;
using System.Threading.Tasks;
using Networking.Api.Models;

namespace Networking.Api.Enquiries.TournamentEnquiries
{
    /// <summary>
    /// GET {api}/tournaments?offset=&count= → a chunk of the tournament list; a null argument is left out.
    /// </summary>
    public class GetAllTournamentsEnquiry
    {
        public class Failure
        {
        }

        private readonly HttpClient _httpClient;
        private readonly string _apiConnectionString;

        public GetAllTournamentsEnquiry(HttpClient httpClient, string apiConnectionString)
        {
            _httpClient = httpClient;
            _apiConnectionString = apiConnectionString;
        }

        /// <summary>
        /// Example: offset 20 and count 10 give tournaments?offset=20&amp;count=10, while a null
        /// offset gives tournaments?count=10.
        /// </summary>
        public async Task<Result<TournamentHeadersChunk, Failure>> GetAllTournamentsHeaders(int? offset, int? count)
        {
            try
            {
                string url = new UriBuilder(_apiConnectionString).AddPathPart("tournaments").TryAddQuery("offset", offset).TryAddQuery("count", count).Build();
                // Sent without an access token.
                var answer = await EnquiryRequest.GetAsync<TournamentHeadersChunk>(_httpClient, HttpMethod.Get, url);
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

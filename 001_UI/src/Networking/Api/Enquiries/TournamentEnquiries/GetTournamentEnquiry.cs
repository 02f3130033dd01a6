using System;
using System.Net.Http;
using System.Threading.Tasks;
using Networking.Api.Models;

namespace Networking.Api.Enquiries.TournamentEnquiries
{
    /// <summary>
    /// GET {api}/tournaments/{tournamentId} → the tournament's data.
    /// </summary>
    public class GetTournamentEnquiry
    {
        public class Failure
        {
        }

        private readonly HttpClient _httpClient;
        private readonly string _apiConnectionString;

        public GetTournamentEnquiry(HttpClient httpClient, string apiConnectionString)
        {
            _httpClient = httpClient;
            _apiConnectionString = apiConnectionString;
        }

        /// <summary>
        /// tournamentId is one path segment after tournaments, the same shape the scores and tours
        /// URLs extend.
        /// </summary>
        public async Task<Result<TournamentData, Failure>> GetTournamentData(string tournamentId)
        {
            try
            {
                string url = new UriBuilder(_apiConnectionString).AddPathPart("tournaments").AddPathPart(tournamentId).Build();
                var answer = await EnquiryRequest.GetAsync<TournamentData>(_httpClient, HttpMethod.Get, url);
                // A null answer or any exception gives the same empty Failure.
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

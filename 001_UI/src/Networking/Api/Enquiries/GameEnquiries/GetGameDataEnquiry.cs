/*
 * Fetches the data of one game by its id and returns a Failure when the request does not succeed.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Networking.Api.Models;

namespace Networking.Api.Enquiries.GameEnquiries
{
    /// <summary>
    /// GET {api}/games/{gameId} → the game's two players.
    /// </summary>
    public class GetGameDataEnquiry
    {
        public class Failure
        {
        }

        private readonly HttpClient _httpClient;
        private readonly string _apiConnectionString;

        public GetGameDataEnquiry(HttpClient httpClient, string apiConnectionString)
        {
            _httpClient = httpClient;
            _apiConnectionString = apiConnectionString;
        }

        public async Task<Result<GameData, Failure>> GetGameData(string gameId)
        {
            try
            {
                string url = new UriBuilder(_apiConnectionString).AddPathPart("games").AddPathPart(gameId).Build();
                // Unlike the token check, no access token is sent, so this GET goes out with
                // neither a body nor an Authorization header.
                var answer = await EnquiryRequest.GetAsync<GameData>(_httpClient, HttpMethod.Get, url);
                if (answer == null)
                    return new Failure();
                return answer;
            }
            catch (Exception)
            {
                // Also catches exceptions from building the URL, so the task never faults.
                return new Failure();
            }
        }
    }
}

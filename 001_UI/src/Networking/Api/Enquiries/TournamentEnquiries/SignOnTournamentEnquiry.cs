using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Networking.Api.Enquiries.TournamentEnquiries
{
    /// <summary>
    /// POST {api}/tournaments/{tournamentId}/participants with the access token as Bearer; null means success.
    /// </summary>
    public class SignOnTournamentEnquiry
    {
        public class Failure
        {
        }

        private readonly HttpClient _httpClient;
        private readonly string _apiConnectionString;

        public SignOnTournamentEnquiry(HttpClient httpClient, string apiConnectionString)
        {
            _httpClient = httpClient;
            _apiConnectionString = apiConnectionString;
        }

        public async Task<Failure> SignOn(string tournamentId, string accessToken)
        {
            try
            {
                // Same URL as sign-off, and only the method differs: POST here against DELETE
                // there.
                string url = new UriBuilder(_apiConnectionString).AddPathPart("tournaments").AddPathPart(tournamentId).AddPathPart("participants").Build();
                string answer = await EnquiryRequest.SendAsync(_httpClient, HttpMethod.Post, url, null, accessToken);
                // Any non-null answer, even an empty string, means the sign-on succeeded.
                return answer == null ? new Failure() : null;
            }
            catch (Exception)
            {
                return new Failure();
            }
        }
    }
}

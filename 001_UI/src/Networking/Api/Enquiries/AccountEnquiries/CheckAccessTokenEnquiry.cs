/*
 * Asks the API which user an access token belongs to. A token the server refuses, a network error
 * and an unreadable answer all come back as the same Failure.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Networking.Api.Models;

namespace Networking.Api.Enquiries.AccountEnquiries
{
    /// <summary>
    /// GET {api}/accounts/me with the access token as Bearer → the token's user.
    /// </summary>
    public class CheckAccessTokenEnquiry
    {
        /// <summary>
        /// Carries no data, so a caller cannot tell a refused token from a lost connection.
        /// </summary>
        public class Failure
        {
        }

        private readonly HttpClient _httpClient;
        private readonly string _apiConnectionString;

        public CheckAccessTokenEnquiry(HttpClient httpClient, string apiConnectionString)
        {
            _httpClient = httpClient;
            _apiConnectionString = apiConnectionString;
        }

        public async Task<Result<UserData, Failure>> CheckToken(string accessToken)
        {
            try
            {
                string url = new UriBuilder(_apiConnectionString).AddPathPart("accounts").AddPathPart("me").Build();
                // A GET with no body, so the request goes out without content and with only the
                // Bearer header.
                var answer = await EnquiryRequest.GetAsync<UserData>(_httpClient, HttpMethod.Get, url, null, accessToken);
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

/*
 * Trades a refresh token for a new access and refresh token pair.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Networking.Api.Models;

namespace Networking.Api.Enquiries.AccountEnquiries
{
    /// <summary>
    /// POST {api}/accounts/refresh {RefreshToken} → a new token pair; the old refresh token is spent.
    /// </summary>
    public class UpdateAccessTokenEnquiry
    {
        public class Failure
        {
        }

        [Serializable]
        private class Request
        {
            /// <summary>
            /// The only body field, serialized by JsonUtility under the key RefreshToken.
            /// </summary>
            public string RefreshToken;
        }

        private readonly HttpClient _httpClient;
        private readonly string _apiConnectionString;

        public UpdateAccessTokenEnquiry(HttpClient httpClient, string apiConnectionString)
        {
            _httpClient = httpClient;
            _apiConnectionString = apiConnectionString;
        }

        public async Task<Result<AuthTokens, Failure>> UpdateAccessToken(string refreshToken)
        {
            try
            {
                string url = new UriBuilder(_apiConnectionString).AddPathPart("accounts").AddPathPart("refresh").Build();
                // No access token is passed, so the request carries no Authorization header and
                // the refresh token in the body is the only credential sent.
                var answer = await EnquiryRequest.GetAsync<AuthTokens>(_httpClient, HttpMethod.Post, url, new Request { RefreshToken = refreshToken });
                // A non-2xx answer, an empty body or JSON that fails to parse all end up here as a
                // Failure.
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

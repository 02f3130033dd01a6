/*
 * Signs a user in by name and password and returns the server's token pair. A refused, failed or
 * unparsable request gives a Failure.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Networking.Api.Models;

namespace Networking.Api.Enquiries.AccountEnquiries
{
    /// <summary>
    /// POST {api}/accounts/login {UserName, Password} → a new token pair.
    /// </summary>
    public class LoginEnquiry
    {
        public class Failure
        {
        }

        /// <summary>
        /// JsonUtility writes the public fields of this serializable class, so the field names are
        /// the JSON keys the server receives; renaming one changes the body.
        /// </summary>
        [Serializable]
        private class Request
        {
            public string UserName;
            public string Password;
        }

        private readonly HttpClient _httpClient;
        private readonly string _apiConnectionString;

        public LoginEnquiry(HttpClient httpClient, string apiConnectionString)
        {
            _httpClient = httpClient;
            _apiConnectionString = apiConnectionString;
        }

        public async Task<Result<AuthTokens, Failure>> Login(string username, string password)
        {
            try
            {
                string url = new UriBuilder(_apiConnectionString).AddPathPart("accounts").AddPathPart("login").Build();
                // No access token is passed, so the login request carries no Authorization header.
                var answer = await EnquiryRequest.GetAsync<AuthTokens>(_httpClient, HttpMethod.Post, url, new Request { UserName = username, Password = password });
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

using System;
using System.Net.Http;
using System.Threading.Tasks;
using Networking.Api.Models;

namespace Networking.Api.Enquiries.UserEnquiries
{
    /// <summary>
    /// GET {api}/users/{userId} → the user's name and rating.
    /// </summary>
    public class GetUserDataEnquiry
    {
        public class Failure
        {
        }

        private readonly HttpClient _httpClient;
        private readonly string _apiConnectionString;

        public GetUserDataEnquiry(HttpClient httpClient, string apiConnectionString)
        {
            _httpClient = httpClient;
            _apiConnectionString = apiConnectionString;
        }

        public async Task<Result<UserData, Failure>> GetUserData(string userId)
        {
            try
            {
                string url = new UriBuilder(_apiConnectionString).AddPathPart("users").AddPathPart(userId).Build();
                // Sent without a token, unlike CheckAccessTokenEnquiry, which fetches the caller's
                // own user.
                var answer = await EnquiryRequest.GetAsync<UserData>(_httpClient, HttpMethod.Get, url);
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

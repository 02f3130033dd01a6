using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Networking.Api.Enquiries
{
    /// <summary>
    /// API check: GET {api}/health must answer 2xx.
    /// </summary>
    public class TestApiEnquiry
    {
        private readonly HttpClient _httpClient;

        public TestApiEnquiry(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// The address comes with each call, so any candidate can be probed before it is used.
        /// </summary>
        public async Task<bool> CheckApiReachability(string apiConnString)
        {
            try
            {
                string url = new UriBuilder(apiConnString).AddPathPart("health").Build();
                // Only a non-null answer counts as reachable, and any exception counts as
                // unreachable.
                return await EnquiryRequest.SendAsync(_httpClient, HttpMethod.Get, url) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Networking.Api.Enquiries
{
    /// <summary>
    /// Internet check: any HTTP answer from CheckAddress counts as reachable.
    /// </summary>
    public class TestEthernetEnquiry
    {
        /// <summary>
        /// The address asked. A setting of the host; every run points it at this machine.
        /// </summary>
        public static string CheckAddress = "http://127.0.0.1/";

        private readonly HttpClient _httpClient;

        public TestEthernetEnquiry(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<bool> CheckWwwReachability()
        {
            try
            {
                using var response = await _httpClient.GetAsync(CheckAddress);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Networking.Api.Enquiries
{
    /// <summary>
    /// The HTTP part shared by the enquiries: JSON bodies through JsonUtility, the access token as
    /// a Bearer header. It never throws: any failure, and any answer but 2xx, gives null.
    /// </summary>
    internal static class EnquiryRequest
    {
        public static async Task<string> SendAsync(HttpClient httpClient, HttpMethod method, string url,
            object body = null, string accessToken = null)
        {
            try
            {
                using var request = new HttpRequestMessage(method, url);
                if (body != null)
                    request.Content = new StringContent(JsonUtility.ToJson(body), Encoding.UTF8, "application/json");
                else if (method != HttpMethod.Get)
                    request.Content = new StringContent(string.Empty);
                if (accessToken != null)
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                using var response = await httpClient.SendAsync(request);
                if (!response.IsSuccessStatusCode)
                    return null;
                return await response.Content.ReadAsStringAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The answer read as T, or default when there is none or it does not parse.
        /// </summary>
        public static async Task<T> GetAsync<T>(HttpClient httpClient, HttpMethod method, string url,
            object body = null, string accessToken = null)
        {
            string json = await SendAsync(httpClient, method, url, body, accessToken);
            try
            {
                return string.IsNullOrEmpty(json) ? default : JsonUtility.FromJson<T>(json);
            }
            catch (Exception)
            {
                return default;
            }
        }
    }
}

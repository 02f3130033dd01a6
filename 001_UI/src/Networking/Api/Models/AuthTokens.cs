using System;

namespace Networking.Api.Models
{
    /// <summary>
    /// The token pair given by sign-up, sign-in and refresh.
    /// </summary>
    [Serializable]
    public class AuthTokens
    {
        public string AccessToken;
        public string RefreshToken;
    }
}

/*
 * A lazily created singleton that keeps an access token and a refresh token in memory. The first
 * use of Instance or Auth runs the constructor, which loads both tokens from PlayerPrefs, with an
 * empty string when a key is absent. UpdateAuth replaces both tokens in memory and writes them
 * back.
 */
using System;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Handlers
{
    public class SecretsHandler
    {
        [Serializable]
        public struct AuthSecrets
        {
            public string AccessToken { get; set; }
            public string RefreshToken { get; set; }
        }

        private static SecretsHandler _instance;
        public static SecretsHandler Instance => _instance ??= new SecretsHandler();

        private AuthSecrets _auth;

        /// <summary>
        /// AuthSecrets is a struct, so callers get a copy, and changing its properties does not
        /// change the stored tokens. Only UpdateAuth replaces them.
        /// </summary>
        public static AuthSecrets Auth => Instance._auth;

        private SecretsHandler()
        {
            _auth = new AuthSecrets
            {
                AccessToken = "",
                RefreshToken = ""
            };

            _auth.AccessToken = PlayerPrefs.GetString("SECRETS_ACCESS_TOKEN", "");
            _auth.RefreshToken = PlayerPrefs.GetString("SECRETS_REFRESH_TOKEN", "");
        }

        public static void UpdateAuth(string accessToken, string refreshToken)
        {
            Instance._auth = new AuthSecrets
            {
                AccessToken = accessToken,
                RefreshToken = refreshToken
            };

            PlayerPrefs.SetString("SECRETS_ACCESS_TOKEN", accessToken);
            PlayerPrefs.SetString("SECRETS_REFRESH_TOKEN", refreshToken);
            // Save writes the PlayerPrefs changes to storage now, so the new tokens are still
            // there if the app exits before Unity saves on its own.
            PlayerPrefs.Save();
        }
    }
}

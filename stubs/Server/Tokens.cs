// Stand-in for the game's servers (stubs/Server): access and refresh tokens. Three base64url parts
// (header, payload, HMAC-SHA256 signature); the payload holds "Id", "exp" (Unix seconds) and "typ".
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed class Tokens
    {
        public const string Access = "access";
        public const string Refresh = "refresh";

        private readonly byte[] _key = RandomNumberGenerator.GetBytes(32);
        private readonly TimeSpan _accessLifetime;
        private readonly TimeSpan _refreshLifetime;

        public Tokens(TimeSpan accessLifetime, TimeSpan refreshLifetime)
        {
            _accessLifetime = accessLifetime;
            _refreshLifetime = refreshLifetime;
        }

        private class Payload
        {
            public string Id;
            public long exp;
            public string typ;
            public string jti;
        }

        public string Issue(string userId, string type)
        {
            var lifetime = type == Access ? _accessLifetime : _refreshLifetime;
            var payload = new Payload
            {
                Id = userId, exp = DateTimeOffset.UtcNow.Add(lifetime).ToUnixTimeSeconds(), typ = type,
                jti = Guid.NewGuid().ToString("N")
            };
            string head = Encode(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            string body = Encode(JsonSerializer.SerializeToUtf8Bytes(payload, ApiServer.Json));
            return head + "." + body + "." + Encode(Sign(head + "." + body));
        }

        /// <summary>
        /// The user id of a token of this type with a good signature that has not expired, else null.
        /// </summary>
        public string Verify(string token, string type)
        {
            try
            {
                var parts = token?.Split('.');
                if (parts == null || parts.Length != 3)
                    return null;
                if (!CryptographicOperations.FixedTimeEquals(Decode(parts[2]), Sign(parts[0] + "." + parts[1])))
                    return null;
                var payload = JsonSerializer.Deserialize<Payload>(Decode(parts[1]), ApiServer.Json);
                if (payload.typ != type || payload.exp <= DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                    return null;
                return payload.Id;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private byte[] Sign(string data) => HMACSHA256.HashData(_key, Encoding.ASCII.GetBytes(data));

        private static string Encode(byte[] data) =>
            Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        private static byte[] Decode(string part)
        {
            string s = part.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s + new string('=', (4 - s.Length % 4) % 4));
        }
    }
}

/*
 * Decodes JWT strings locally, without checking signatures, and judges expiry from the payload.
 * IsExpired calls GetPayload, which calls Decode to split and base64url-decode the token, then
 * parses the payload JSON into T with JsonUtility. Each step catches and logs its own exceptions.
 * Failures therefore surface as null parts, a default payload, or an expired verdict.
 */
using System;
using System.Text;
using Classes;
using Misc;
using UnityEngine;
using Utils;

namespace Networking.Api
{
    public abstract class TokenUtils
    {
        public static bool IsExpired<T>(string token)
        {
            try
            {
                T payload = GetPayload<T>(token);

                // T must expose a public property named Exp of type ulong, as the JwtModelsVault
                // models do. Otherwise the ArgumentException or the unboxing cast is caught below,
                // and the token counts as expired.
                var expProperty = typeof(T).GetProperty("Exp");
                if (expProperty == null) throw new ArgumentException();

                var time = Converter.ConvertJwtTime((ulong) expProperty.GetValue(payload));
                // The expiry is shifted by the configured extra seconds before comparing with
                // local time. The token is valid only while that shifted time is still ahead.
                time = time.AddSeconds(Consts.API_EXP_TIME_ADDITIONAL_TIME_S);
                
                if (time > DateTime.Now)
                    return false;
            }
            catch (Exception e)
            {
                ValravioLogger.LogError(0, $"При получении Exp токена возникло исключение. Текст: {e.Message}");
            }

            return true;
        }

        public static T GetPayload<T>(string token)
        {
            try
            {
                Decode(token, out _, out string payload, out _);
                var payloadModel = JsonUtility.FromJson<T>(payload);
                return payloadModel;
            }
            catch (Exception e)
            {
                ValravioLogger.LogError(0, $"При получении payload токена возникло исключение. Текст: {e.Message}");
            }
            return default;
        }

        public static void Decode(string token, out string header, out string payload, out string signature)
        {
            header = null;
            payload = null;
            signature = null;

            string FromUrlBase64ToBase64(string data)
            {
                string str = data.Replace('-', '+').Replace('_', '/');

                // Restores the padding that base64url drops: a 6-character segment leaves 2 after
                // dividing by 4 and gets "==". A remainder of 1 is left as is for Convert to
                // reject.
                return (str.Length % 4) switch
                {
                    2 => str + "==",
                    3 => str + "=",
                    _ => str
                };
            }

            try
            {
                string[] tokenParts = token.Split('.');

                var binaryParts = new[]
                {
                    Convert.FromBase64String(FromUrlBase64ToBase64(tokenParts[0])),
                    Convert.FromBase64String(FromUrlBase64ToBase64(tokenParts[1])),
                    Convert.FromBase64String(FromUrlBase64ToBase64(tokenParts[2])),
                };

                var decodedParts = new[]
                {
                    Encoding.UTF8.GetString(binaryParts[0]),
                    Encoding.UTF8.GetString(binaryParts[1]),
                    Encoding.UTF8.GetString(binaryParts[2]),
                };
                
                // Outputs are set only after all three parts decode. A token with fewer than three
                // dot-separated parts, or with any bad segment, leaves all three null.
                header = decodedParts[0];
                payload = decodedParts[1];
                signature = decodedParts[2];
            }
            catch (Exception e)
            {
                ValravioLogger.LogError(0, $"При декодировании токена возникло исключение. Текст: {e.Message}");
            }
        }
    }
}

/*
 * Converts Color and Resolution values to and from strings for saving settings. For any other
 * type, or for any failure during conversion, the Try methods return false with an empty string
 * instead of throwing, which lets callers fall back to a TypeDescriptor converter. Colors are
 * stored as RGBA hex with no leading '#', and resolutions as width, height and refresh rate joined
 * by slashes.
 */
using System;
using UnityEngine;

namespace Misc.Settings
{
    public class FieldsSerializeUtility
    {
        public static bool TrySerialize(object data, out string result)
        {
            try
            {
                // Types are matched by their full name. Null data throws inside the try block and
                // also yields false.
                switch (data.GetType().FullName)
                {
                    case "UnityEngine.Color":
                        result = FromUnityColor((Color)data);
                        break;
                    case "UnityEngine.Resolution":
                        result = FromUnityResolution((Resolution)data);
                        break;
                    default:
                        throw new ArgumentException();
                }

                return true;
            }
            catch { }

            result = string.Empty;
            return false;
        }

        public static bool TryDeserialize(string data, Type dataType, out object result)
        {
            try
            {
                switch (dataType.FullName)
                {
                    case "UnityEngine.Color":
                        result = ToUnityColor(data);
                        break;
                    case "UnityEngine.Resolution":
                        result = ToUnityResolution(data);
                        break;
                    default:
                        throw new ArgumentException();
                }

                return true;
            }
            catch { }

            // On failure the result is the empty string and not null, even though the result is
            // typed as object.
            result = string.Empty;
            return false;

        }

        private static string FromUnityColor(Color data) => ColorUtility.ToHtmlStringRGBA(data);
        private static Color ToUnityColor(string data)
        {
            // The '#' is added back because the serialized form leaves it out, so 'FF000080' is
            // parsed as '#FF000080'.
            if (!ColorUtility.TryParseHtmlString("#"+data, out var res))
            {
                throw new ParseException("При попытке парсинга Color возникло исключение");
            }

            return res;
        }

        private static string FromUnityResolution(Resolution data) => $"{data.width}/{data.height}/{data.refreshRate}";
        private static Resolution ToUnityResolution(string data)
        {
            var fullList = data.Split('/');
            // Expects three slash-separated integers. Fewer parts or a non-number throws, and
            // TryDeserialize turns that into false.
            return new Resolution {width = int.Parse(fullList[0]), height = int.Parse(fullList[1]), refreshRate = int.Parse(fullList[2])};
        }
    }
}

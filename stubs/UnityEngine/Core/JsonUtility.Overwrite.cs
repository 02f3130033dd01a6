// Stand-in for Unity's JsonUtility.FromJsonOverwrite: reads JSON into an existing object (how a
// ScriptableObject asset is filled), by the same field rules as FromJson.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            try
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, Settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }
}

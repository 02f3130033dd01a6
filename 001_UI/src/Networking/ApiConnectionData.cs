using UnityEngine;

namespace Networking
{
    /// <summary>
    /// The API's base address, kept as an asset so that every scene reads the same one.
    /// </summary>
    public class ApiConnectionData : ScriptableObject
    {
        public string ConnectionString;
    }
}

/*
 * Holds serializable payload models that JsonUtility fills from a decoded JWT's JSON by field
 * name. TokenUtils.IsExpired reads each model's Exp property by reflection to judge expiry.
 */
using UnityEngine;

namespace Networking.Api
{
    public abstract class JwtModelsVault
    {
        [System.Serializable]
        public class AccessToken
        {
            [SerializeField] private string Id;
            [SerializeField] private ulong exp;
            public string ID => Id;
            public ulong Exp => exp;
        }
        
        [System.Serializable]
        public class RefreshToken
        {
            [SerializeField] private string Id;
            [SerializeField] private ulong exp;
            public string ID => Id;
            public ulong Exp => exp;
        }
    }
}

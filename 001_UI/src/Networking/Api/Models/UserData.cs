using System;

namespace Networking.Api.Models
{
    /// <summary>
    /// A user as the API gives it: the profile, a token's owner, a tournament participant.
    /// </summary>
    [Serializable]
    public class UserData
    {
        public string Id;
        public string UserName;
        public int Rating;
    }
}

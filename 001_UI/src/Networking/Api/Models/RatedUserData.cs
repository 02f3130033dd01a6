using System;

namespace Networking.Api.Models
{
    /// <summary>
    /// A player of one game with the rating before it and after it (equal until the result is known).
    /// </summary>
    [Serializable]
    public class RatedUserData
    {
        public string Id;
        public string UserName;
        public int StartRating;
        public int EndRating;
    }
}

using System;

namespace Networking.Api.Models
{
    /// <summary>
    /// A participant's points.
    /// </summary>
    [Serializable]
    public class TournamentUserScore
    {
        public string UserId;
        public float Score;
    }
}

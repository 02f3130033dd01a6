using System;
using Networking.Api.Common;

namespace Networking.Api.Models
{
    /// <summary>
    /// One participant's result in one tour.
    /// </summary>
    [Serializable]
    public class TournamentUserResult
    {
        public string UserId;
        public ParticipantTourResult Result;
    }
}

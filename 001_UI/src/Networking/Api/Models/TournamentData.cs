using System;
using System.Collections.Generic;
using Networking.Api.Common;

namespace Networking.Api.Models
{
    /// <summary>
    /// One tournament: its settings, its participants and its state. Times are in seconds.
    /// </summary>
    [Serializable]
    public class TournamentData
    {
        public string Id;
        public string Name;
        public int ToursCount;
        public List<UserData> Participants;
        public int MainTime;
        public int AdditionalTime;
        /// <summary>
        /// Unix seconds (UTC): JsonUtility reads no DateTime, so StartDate is made from it.
        /// </summary>
        public long StartTime;
        public int WaitForPlayersTime;
        public int BreakDuration;
        public TournamentStatus Status;

        public DateTime StartDate => DateTimeOffset.FromUnixTimeSeconds(StartTime).UtcDateTime;
    }
}

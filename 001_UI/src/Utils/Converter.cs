/*
 * Maps between the network API enums and the UI data enums, converts JWT timestamps and truncates
 * floats. Each enum mapping throws ArgumentException for a value it does not list.
 */
using System;
using Networking.Api.Common;
using UI.Data;

namespace Utils
{
    public static class Converter
    {
        /// <summary>
        /// Only this direction is an extension method; the reverse overload takes the UI team as a
        /// plain argument.
        /// </summary>
        public static OwnerTeam ConvertLegacy(this Types.GameTeam team)
        {
            return team switch
            {
                Types.GameTeam.White => OwnerTeam.White,
                Types.GameTeam.Black => OwnerTeam.Black,
                _ => throw new ArgumentException()
            };
        }
        
        public static Types.GameTeam ConvertLegacy(OwnerTeam team)
        {
            return team switch
            {
                OwnerTeam.White => Types.GameTeam.White,
                OwnerTeam.Black => Types.GameTeam.Black,
                _ => throw new ArgumentException()
            };
        }
        
        /// <summary>
        /// The network Lose value maps to the UI value spelled Loose; the other six names match one
        /// to one.
        /// </summary>
        public static UI.Data.ParticipantTourResult ConvertLegacy(Networking.Api.Common.ParticipantTourResult result)
        {
            return result switch
            {
                Networking.Api.Common.ParticipantTourResult.Absent => UI.Data.ParticipantTourResult.Absent,
                Networking.Api.Common.ParticipantTourResult.Late => UI.Data.ParticipantTourResult.Late,
                Networking.Api.Common.ParticipantTourResult.Win => UI.Data.ParticipantTourResult.Win,
                Networking.Api.Common.ParticipantTourResult.Lose => UI.Data.ParticipantTourResult.Loose,
                Networking.Api.Common.ParticipantTourResult.Draw => UI.Data.ParticipantTourResult.Draw,
                Networking.Api.Common.ParticipantTourResult.LackOfOpponent => UI.Data.ParticipantTourResult.LackOfOpponent,
                Networking.Api.Common.ParticipantTourResult.InGame => UI.Data.ParticipantTourResult.InGame,
                _ => throw new ArgumentException()
            };
        }

        public static DateTime ConvertJwtTime(ulong seconds)
        {
            DateTime unixEpoch = new(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // The seconds count from the Unix epoch in UTC, so 3600 gives one hour past the epoch,
            // which is then shifted to the machine's local time zone. Values beyond the DateTime
            // range make AddSeconds throw.
            return unixEpoch.AddSeconds(seconds).ToLocalTime();
        }

        public static int FloatToIntTruncated(float value)
        {
            // Truncation goes toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
            return (int)Math.Truncate(value);
        }
    }
}

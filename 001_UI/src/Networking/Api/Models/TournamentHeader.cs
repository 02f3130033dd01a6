using System;
using Networking.Api.Common;

namespace Networking.Api.Models
{
    /// <summary>
    /// A tournament's entry in the list.
    /// </summary>
    [Serializable]
    public class TournamentHeader
    {
        public string Id;
        public TournamentStatus Status;
        public TournamentSystem System;
    }
}

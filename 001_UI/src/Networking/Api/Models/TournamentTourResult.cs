using System;
using System.Collections.Generic;

namespace Networking.Api.Models
{
    /// <summary>
    /// One tour: the results known so far.
    /// </summary>
    [Serializable]
    public class TournamentTourResult
    {
        public List<TournamentUserResult> Results;
    }
}

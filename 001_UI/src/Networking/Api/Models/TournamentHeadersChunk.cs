using System;
using System.Collections.Generic;

namespace Networking.Api.Models
{
    /// <summary>
    /// A part of the tournament list.
    /// </summary>
    [Serializable]
    public class TournamentHeadersChunk
    {
        public List<TournamentHeader> Chunk;
    }
}

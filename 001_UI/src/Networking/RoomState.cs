using System.Collections.Generic;
using Shared.Messaging.Messages;
using Misc;

namespace Networking
{
    /// <summary>
    /// Per-room data: its settings, its id and the moves received so far, in arrival order.
    /// </summary>
    public class RoomState
    {
        public RoomSettings Settings { get; set; }
        public int Id { get; set; }
        public List<MoveFigureMessage> MoveHistory { get; } = new();
    }
}

/*
 * Client-side record of one room: an id, its RoomSettings, and a list of MoveFigureMessage
 * objects. IsFirstConnectedPlayer is kept in its own field and mirrored into the current settings,
 * so the two agree whichever of them is assigned first.
 */
using System.Collections.Generic;
using Shared.Messaging.Messages;
using Misc;

namespace Networking
{
    public class RoomState
    {
        private RoomSettings _settings;
        private bool _isFirstConnectedPlayer;

        /// <summary>
        /// Settings handed in get the room's IsFirstConnectedPlayer, which only the server knows.
        /// </summary>
        public RoomSettings Settings
        {
            get => _settings;
            set { _settings = value; IsFirstConnectedPlayer = _isFirstConnectedPlayer; }
        }

        public bool IsFirstConnectedPlayer
        {
            get => _isFirstConnectedPlayer;
            // With no settings yet, only the field changes, and the next Settings assignment
            // copies the value across.
            set { _isFirstConnectedPlayer = value; if (_settings != null) _settings.IsFirstConnectedPlayer = value; }
        }

        public int Id { get; set; }
        /// <summary>
        /// Created empty together with the object and never replaced, so callers add to this same
        /// list.
        /// </summary>
        public List<MoveFigureMessage> MoveHistory { get; } = new();
    }
}

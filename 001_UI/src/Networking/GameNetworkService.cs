using Shared.Messaging;
using Shared.Messaging.Messages;
using Shared.Messaging.Messages.Common;

namespace Networking
{
    /// <summary>
    /// The connection to the game room of SessionContext.RoomID. It keeps RoomData: the moves that
    /// come before the room's confirmation (the room sends those played so far first) or before the
    /// scene has the room's settings, and so before the game's board exists, go to MoveHistory,
    /// which the scene replays once its core is built, instead of being raised; and whether this
    /// player came first, which the core reads from the settings.
    /// </summary>
    public class GameNetworkService : NetworkService
    {
        public RoomState RoomData { get; } = new RoomState();

        private string _roomId;
        private bool _isRoomJoined;

        protected override void OnConnecting()
        {
            _roomId = Handlers.SessionContext.RoomID;
            _isRoomJoined = false;
        }

        protected override IMessage CreateAuthMessage()
        {
            return new JoinRoomMessage { RoomId = _roomId, AccessToken = AccessToken };
        }

        protected override void OnMessageReceived(IMessage message)
        {
            switch (message)
            {
                case RoomConnectionSuccessfulMessage roomConnectionSuccessfulMessage:
                    _isRoomJoined = true;
                    RoomData.IsFirstConnectedPlayer = roomConnectionSuccessfulMessage.IsFirstConnectedPlayer;
                    break;
                // Once the opponent is here the game does not wait for them any more, even if this
                // message comes before the core has started to listen for it.
                case ClientConnectedMessage:
                    RoomData.IsFirstConnectedPlayer = false;
                    break;
                case MoveFigureMessage moveFigureMessage when !_isRoomJoined || RoomData.Settings == null:
                    RoomData.MoveHistory.Add(moveFigureMessage);
                    return;
            }

            base.OnMessageReceived(message);
        }
    }
}

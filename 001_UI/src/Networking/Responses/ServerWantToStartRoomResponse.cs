/*
 * Carries the GameId from YourGameStartedMessage, as received, under the name RoomGUID.
 */
namespace Networking.Responses
{
    public class ServerWantToStartRoomResponse : IResponse
    {
        public string RoomGUID { get; }
        
        public ServerWantToStartRoomResponse(string roomGuid)
        {
            RoomGUID = roomGuid;
        }
    }
}

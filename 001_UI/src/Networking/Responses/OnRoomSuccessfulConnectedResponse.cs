/*
 * Room settings that subscribers receive once GameClient handles a
 * RoomConnectionSuccessfulMessage. The constructor copies each argument into a public, writable
 * field. IsInfinityTimeMode is filled from the message's IsUseNoLimits, and PlayerTeam from its
 * raw team number cast to GameTeam.
 */
using static Types;

namespace Networking.Responses
{
    public class OnRoomSuccessfulConnectedResponse : IResponse
    {
        public float MainTime;
        public float AdditionalTime;
        public bool IsInfinityTimeMode;
        public GameTeam PlayerTeam;
        public bool IsFirstConnectedPlayer;
        public string RoomId;

        public OnRoomSuccessfulConnectedResponse(float mainTime, float additionalTime, bool isInfinityTimeMode,
            GameTeam playerTeam, bool isFirstConnectedPlayer, string roomId)
        {
            MainTime = mainTime;
            AdditionalTime = additionalTime;
            IsInfinityTimeMode = isInfinityTimeMode;
            PlayerTeam = playerTeam;
            IsFirstConnectedPlayer = isFirstConnectedPlayer;
            RoomId = roomId;
        }
    }
}

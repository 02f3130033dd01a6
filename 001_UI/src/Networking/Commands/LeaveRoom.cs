/*
 * Command whose flag GameClient copies into LeaveRoomMessage.WithRemoval before sending.
 */
namespace Networking.Commands
{
    public class LeaveRoom : ICommand
    {
        public bool IsFullRemoveNeeded;

        public LeaveRoom(bool isFullRemoveNeeded)
        {
            IsFullRemoveNeeded = isFullRemoveNeeded;
        }
    }
}

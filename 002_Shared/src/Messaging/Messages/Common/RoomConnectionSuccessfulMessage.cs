/*
 * Carries two times, a team and two flags; with Pack = 1 and one-byte bools the fields lie back to
 * back: 4+4+1+4+1 = 14 bytes.
 */
using System.Runtime.InteropServices;

namespace Shared.Messaging.Messages.Common {
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct RoomConnectionSuccessfulMessage : IMessage {
        public int MainTime;
        public int AdditionalTime;
        [MarshalAs(UnmanagedType.U1)]
        public bool IsUseNoLimits;
        public int GameTeam;
        [MarshalAs(UnmanagedType.U1)]
        public bool IsFirstConnectedPlayer;
    }
}

/*
 * Carries two float times, white then black, in eight bytes; the constructor sets both, while
 * IdManager's empty instance leaves both at 0.
 */
using System.Runtime.InteropServices;

namespace Shared.Messaging.Messages.Common {
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct SyncTimersTimeMessage : IMessage {
        public float whiteTeamTime;
        public float blackTeamTime;

        public SyncTimersTimeMessage(float whiteTeamTime, float blackTeamTime) {
            this.whiteTeamTime = whiteTeamTime;
            this.blackTeamTime = blackTeamTime;
        }
    }
}

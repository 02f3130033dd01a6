/*
 * Carries a 64-char participant id (128 bytes) and a float score: 132 bytes in all.
 */
using System.Runtime.InteropServices;

namespace Shared.Messaging.Messages.Tournaments {
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct ParticipantScoreChangedMessage : IMessage {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string ParticipantId;
        public float Score;
    }
}

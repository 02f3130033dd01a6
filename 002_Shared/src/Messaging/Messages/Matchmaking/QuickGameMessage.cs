/*
 * Carries two ints, MainTime then AdditionalTime, packed into eight bytes with no padding.
 */
using System.Runtime.InteropServices;

namespace Shared.Messaging.Messages.Matchmaking {
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct QuickGameMessage : IMessage {
        public int MainTime;
        public int AdditionalTime;
    }
}

/*
 * Carries the game id in a fixed 64-char Unicode field, 128 bytes when marshalled.
 */
using System.Runtime.InteropServices;

namespace Shared.Messaging.Messages {
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct YourGameStartedMessage : IMessage {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string GameId;
    }
}

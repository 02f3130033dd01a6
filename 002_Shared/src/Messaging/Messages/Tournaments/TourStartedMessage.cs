/*
 * Has no fields; only its IdManager id, TourStarted, is conveyed.
 */
using System.Runtime.InteropServices;

namespace Shared.Messaging.Messages.Tournaments {
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct TourStartedMessage : IMessage {
    }
}

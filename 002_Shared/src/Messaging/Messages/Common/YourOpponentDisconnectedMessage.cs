/*
 * Fieldless; receivers learn only its IdManager id, YourOpponentDisconnected, from it.
 */
using System.Runtime.InteropServices;

namespace Shared.Messaging.Messages.Common {
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct YourOpponentDisconnectedMessage : IMessage {
    }
}

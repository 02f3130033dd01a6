using System.Runtime.InteropServices;

namespace Shared.Messaging.Messages.Common {
    /// <summary>
    /// Первое сообщение клиента игровому серверу: вход в комнату партии RoomId с токеном доступа
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct JoinRoomMessage : IMessage {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string RoomId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string AccessToken;
    }
}

using System.Runtime.InteropServices;

namespace Shared.Messaging.Messages {
    /// <summary>
    /// Первое сообщение клиента серверу подбора и турнирному серверу: токен доступа пользователя
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct AuthMessage : IMessage {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string AccessToken;
    }
}

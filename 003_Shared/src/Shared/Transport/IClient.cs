/*
 * Defines the client side of the transport: connect to a host and port, send raw byte messages,
 * and learn of connection changes, errors and received data through events.
 */
using Shared.Transport.Misc;
using System;

namespace Shared.Transport
{
    public interface IClient : IDisposable
    {
        event Action Connected;
        event Action Disconnected;
        event Action<ErrorCode, string> ErrorOccurred;
        event Action<byte[]> DataReceived;

        int TickRate { get; set; }


        void Connect(string ipAddress, ushort port);
        void Connect(System.Net.IPAddress address, ushort port);

        bool Send(byte[] data);

        void Disconnect();

        bool IsConnected();
    }
}

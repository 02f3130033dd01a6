/*
 * Defines the server side of the transport: start and stop on a port, a periodic Tick event at
 * TickRate, and per-connection send, kick and address lookup keyed by an int connection id.
 */
using System;

using Shared.Transport.Misc;

namespace Shared.Transport
{
    public interface IServer : IDisposable
    {
        event Action Started;
        event Action Stopped;
        event Action Tick;
        event Action<int> ClientConnected;
        event Action<int> ClientDisconnected;
        event Action<int, ErrorCode, string> ClientErrorOccurred;
        event Action<ErrorCode, string> ServerErrorOccurred;
        event Action<int, byte[]> DataReceived;

        int TickRate { get; set; }


        void Start(ushort port);
        void Stop();


        void Send(int connId, byte[] data);
        void Kick(int connId);
        string GetClientAddress(int connId);

        bool IsStarted();
        void Dispose();
    }
}

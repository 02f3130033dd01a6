// Stand-in for the Telepathy TCP library's server: real TCP, one thread per connection,
// events raised by Tick.
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Telepathy
{
    public class Server
    {
        public Action<int> OnConnected;
        public Action<int> OnDisconnected;
        public Action<int, ArraySegment<byte>> OnData;

        public int SendTimeout = 5000;
        public int ReceiveTimeout = 0;
        public int SendQueueLimit = 10000;
        public int ReceiveQueueLimit = 10000;

        public readonly int MaxMessageSize;

        private TcpListener _listener;
        private Thread _listenerThread;
        private int _nextConnectionId;
        private readonly ConcurrentDictionary<int, Connection> _connections = new ConcurrentDictionary<int, Connection>();
        private readonly EventQueue _events = new EventQueue();

        public Server(int MaxMessageSize)
        {
            this.MaxMessageSize = MaxMessageSize;
        }

        public bool Active => _listenerThread != null && _listenerThread.IsAlive;

        public bool Start(int port)
        {
            if (Active) return false;
            try
            {
                // This stub accepts connections only on the loopback address, unlike Telepathy,
                // which listens on every interface.
                _listener = new TcpListener(IPAddress.Loopback, port);
                _listener.Start();
            }
            catch (Exception e)
            {
                Log.Error("Telepathy Server: could not listen on port " + port + ": " + e.Message);
                return false;
            }
            _listenerThread = new Thread(Listen) { IsBackground = true };
            _listenerThread.Start();
            return true;
        }

        private void Listen()
        {
            try
            {
                while (true)
                {
                    TcpClient tcp = _listener.AcceptTcpClient();
                    int connectionId = Interlocked.Increment(ref _nextConnectionId);
                    var connection = new Connection(tcp, SendTimeout, ReceiveTimeout, SendQueueLimit);
                    _connections[connectionId] = connection;
                    _events.Add(() => OnConnected?.Invoke(connectionId));
                    new Thread(connection.SendLoop) { IsBackground = true }.Start();
                    new Thread(() =>
                    {
                        connection.ReceiveLoop(MaxMessageSize, message =>
                        {
                            if (_events.Count >= ReceiveQueueLimit)
                            {
                                Log.Warning("Telepathy Server: receive queue is full, disconnecting " + connectionId);
                                connection.Close();
                                return;
                            }
                            _events.Add(() => OnData?.Invoke(connectionId, new ArraySegment<byte>(message)));
                        });
                        _connections.TryRemove(connectionId, out _);
                        _events.Add(() => OnDisconnected?.Invoke(connectionId));
                    }) { IsBackground = true }.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        public void Tick(int processLimit) => _events.Tick(processLimit);

        /// <summary>
        /// Stop leaves the connection id counter as it is in this stub, so ids go on counting after
        /// a restart; Telepathy resets it so that ids start from 1 again.
        /// </summary>
        public void Stop()
        {
            if (!Active) return;
            _listener.Stop();
            _listenerThread.Join();
            foreach (var connection in _connections.Values) connection.Close();
            _connections.Clear();
            _listenerThread = null;
        }

        public bool Send(int connectionId, ArraySegment<byte> message)
        {
            // A full send queue makes Send return false here and keeps the connection, unlike
            // Telepathy, which also disconnects that connection once its send queue reaches
            // SendQueueLimit.
            return _connections.TryGetValue(connectionId, out var connection) && connection.Enqueue(message, MaxMessageSize);
        }

        public bool Disconnect(int connectionId)
        {
            if (!_connections.TryGetValue(connectionId, out var connection)) return false;
            connection.Close();
            return true;
        }

        public string GetClientAddress(int connectionId)
        {
            try
            {
                if (_connections.TryGetValue(connectionId, out var connection))
                    return ((IPEndPoint)connection.Tcp.Client.RemoteEndPoint).Address.ToString();
            }
            catch (Exception) { }
            return string.Empty;
        }
    }
}

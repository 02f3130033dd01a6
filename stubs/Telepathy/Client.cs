// Stand-in for the Telepathy TCP library's client: real TCP, connect and I/O on background
// threads, events raised by Tick.
using System;
using System.Net.Sockets;
using System.Threading;

namespace Telepathy
{
    public class Client
    {
        public Action OnConnected;
        public Action OnDisconnected;
        public Action<ArraySegment<byte>> OnData;

        public int SendTimeout = 5000;
        public int ReceiveTimeout = 0;
        public int SendQueueLimit = 10000;
        public int ReceiveQueueLimit = 10000;

        public readonly int MaxMessageSize;

        private Connection _connection;
        private volatile bool _connecting;
        private readonly EventQueue _events = new EventQueue();

        public Client(int MaxMessageSize)
        {
            this.MaxMessageSize = MaxMessageSize;
        }

        public bool Connected => _connection != null && !_connection.Closed;

        public void Connect(string ip, int port)
        {
            if (_connecting || Connected) return;
            _connecting = true;
            new Thread(() =>
            {
                var tcp = new TcpClient();
                try
                {
                    tcp.Connect(ip, port);
                }
                catch (Exception e)
                {
                    Log.Info("Telepathy Client: could not connect to " + ip + ":" + port + ": " + e.Message);
                    _connecting = false;
                    _events.Add(() => OnDisconnected?.Invoke());
                    return;
                }
                var connection = new Connection(tcp, SendTimeout, ReceiveTimeout, SendQueueLimit);
                _connection = connection;
                _connecting = false;
                _events.Add(() => OnConnected?.Invoke());
                new Thread(connection.SendLoop) { IsBackground = true }.Start();
                connection.ReceiveLoop(MaxMessageSize, message =>
                {
                    if (_events.Count >= ReceiveQueueLimit)
                    {
                        Log.Warning("Telepathy Client: receive queue is full, disconnecting");
                        connection.Close();
                        return;
                    }
                    _events.Add(() => OnData?.Invoke(new ArraySegment<byte>(message)));
                });
                _events.Add(() => OnDisconnected?.Invoke());
            }) { IsBackground = true }.Start();
        }

        public bool Send(ArraySegment<byte> message)
        {
            // A full send queue makes Send return false here and leaves the connection open,
            // unlike Telepathy, which also closes the connection when its send queue reaches
            // SendQueueLimit.
            return _connection != null && _connection.Enqueue(message, MaxMessageSize);
        }

        public void Disconnect()
        {
            _connection?.Close();
        }

        public void Tick(int processLimit) => _events.Tick(processLimit);
    }
}

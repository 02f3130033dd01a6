// Stand-in for the Telepathy TCP library: the 4-byte big-endian length header per message,
// and the connection state that both ends share.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Telepathy
{
    internal class Connection
    {
        public readonly TcpClient Tcp;
        public readonly NetworkStream Stream;
        public readonly BlockingCollection<byte[]> SendQueue;
        public volatile bool Closed;

        public Connection(TcpClient tcp, int sendTimeout, int receiveTimeout, int sendQueueLimit)
        {
            Tcp = tcp;
            Tcp.NoDelay = true;
            Tcp.SendTimeout = sendTimeout;
            Tcp.ReceiveTimeout = receiveTimeout;
            Stream = tcp.GetStream();
            SendQueue = new BlockingCollection<byte[]>(Math.Max(1, sendQueueLimit));
        }

        public bool Enqueue(ArraySegment<byte> message, int maxMessageSize)
        {
            if (Closed || message.Count > maxMessageSize) return false;
            return SendQueue.TryAdd(message.ToArray());
        }

        // Runs on its own thread: writes the queued messages until the connection closes.
        public void SendLoop()
        {
            try
            {
                foreach (var message in SendQueue.GetConsumingEnumerable())
                {
                    byte[] frame = new byte[4 + message.Length];
                    frame[0] = (byte)(message.Length >> 24);
                    frame[1] = (byte)(message.Length >> 16);
                    frame[2] = (byte)(message.Length >> 8);
                    frame[3] = (byte)message.Length;
                    Buffer.BlockCopy(message, 0, frame, 4, message.Length);
                    Stream.Write(frame, 0, frame.Length);
                }
            }
            catch (Exception) { Close(); }
        }

        // Runs on its own thread: reads framed messages and hands each one on until the
        // connection closes or a frame is larger than allowed.
        public void ReceiveLoop(int maxMessageSize, Action<byte[]> onMessage)
        {
            try
            {
                byte[] header = new byte[4];
                while (!Closed)
                {
                    if (!ReadExactly(header)) break;
                    int size = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
                    if (size <= 0 || size > maxMessageSize)
                    {
                        Log.Warning($"Telepathy: message of {size} bytes is over the limit of {maxMessageSize}");
                        break;
                    }
                    byte[] message = new byte[size];
                    if (!ReadExactly(message)) break;
                    onMessage(message);
                }
            }
            catch (Exception) { }
            Close();
        }

        private bool ReadExactly(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = Stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        public void Close()
        {
            if (Closed) return;
            Closed = true;
            SendQueue.CompleteAdding();
            try { Tcp.Close(); } catch (Exception) { }
        }
    }

    // Events are queued by the socket threads and raised by Tick on the caller's thread.
    internal class EventQueue
    {
        private readonly ConcurrentQueue<Action> _events = new ConcurrentQueue<Action>();

        public void Add(Action raise) => _events.Enqueue(raise);

        public int Count => _events.Count;

        public void Tick(int processLimit)
        {
            int processed = 0;
            while (processed < processLimit && _events.TryDequeue(out var raise))
            {
                raise();
                processed++;
            }
        }
    }
}

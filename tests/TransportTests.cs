/*
 * Tests the Telepathy transport end to end over loopback. xUnit builds a new instance for each
 * test, so each test gets its own server, started in the constructor on a free port, and disposes
 * it afterwards. The server's events fill concurrent queues, and the test polls them with WaitFor
 * until the expected count arrives or five seconds pass. Typed clients check that messages keep
 * their order and fields in both directions, and that kicks and client disconnects reach both
 * sides. A raw client sends hand-built byte packets to check that the server drops malformed ones
 * and logs each one.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using Shared.Messaging;
using Shared.Messaging.Messages;
using Shared.Messaging.Messages.Common;
using Shared.Messaging.Messages.Tournaments;
using Shared.Transport;
using Xunit;

namespace Tests
{
    public class TransportTests : IDisposable
    {
        /// <summary>
        /// Collects what the transport logs, so tests can assert on warnings such as the
        /// refused-layout one or the count of dropped packets.
        /// </summary>
        private class RecordingLogger : ILogger
        {
            public readonly ConcurrentQueue<string> Warnings = new ConcurrentQueue<string>();
            public readonly ConcurrentQueue<string> Errors = new ConcurrentQueue<string>();
            public void LogWarning(string message) => Warnings.Enqueue(message);
            public void LogError(string message) => Errors.Enqueue(message);
            /// <summary>
            /// The exception overload appends the exception's message with no separator, so
            /// assertions should use Contains, not Equals.
            /// </summary>
            public void LogError(Exception exception, string message) => Errors.Enqueue(message + exception.Message);
        }

        /// <summary>
        /// A struct message with no StructLayout attribute; the client is expected to refuse it and
        /// log a warning that names StructLayout.
        /// </summary>
        private struct UnpackedLayoutMessage : IMessage
        {
            public int Value;
        }

        private readonly RecordingLogger _serverLog = new RecordingLogger();
        private readonly RecordingLogger _clientLog = new RecordingLogger();
        private readonly TelepathyServer _server;
        private readonly ushort _port;
        /// <summary>
        /// Holds the connection id and the message in arrival order, so a test can read the
        /// sender's id from its first message.
        /// </summary>
        private readonly ConcurrentQueue<(int, IMessage)> _serverReceived = new ConcurrentQueue<(int, IMessage)>();
        private readonly ConcurrentQueue<int> _serverConnected = new ConcurrentQueue<int>();
        private readonly ConcurrentQueue<int> _serverDisconnected = new ConcurrentQueue<int>();

        /// <summary>
        /// The loop reassigns the readonly _port, which is allowed only in a constructor; after ten
        /// failed starts the assertion below fails the test.
        /// </summary>
        public TransportTests()
        {
            _server = new TelepathyServerBuilder(_serverLog).Build();
            _server.DataReceived += (id, message) => _serverReceived.Enqueue((id, message));
            _server.ClientConnected += id => _serverConnected.Enqueue(id);
            _server.ClientDisconnected += id => _serverDisconnected.Enqueue(id);
            // A free port can be taken by another socket before the server listens on it.
            for (int attempt = 0; attempt < 10 && !_server.IsStarted(); attempt++)
                _server.Start(_port = NetHarness.FreePort());
            Assert.True(_server.IsStarted());
        }

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// Checks the condition before each deadline test, so a condition that already holds
        /// returns at once; otherwise it polls every 10 ms and fails with "timed out" once the
        /// deadline passes.
        /// </summary>
        internal static void WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "timed out");
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void MessagesTravelBothWaysAndDisconnectsAreSeenOnBothSides()
        {
            var client = new TelepathyClientBuilder(_clientLog).Build();
            var clientReceived = new ConcurrentQueue<IMessage>();
            bool clientConnected = false, clientDisconnected = false;
            client.Connected += () => clientConnected = true;
            client.Disconnected += () => clientDisconnected = true;
            client.DataReceived += message => clientReceived.Enqueue(message);
            client.Connect(IPAddress.Loopback, _port);
            // Waits for both sides, because the client's Connected and the server's
            // ClientConnected are raised separately.
            WaitFor(() => clientConnected && _serverConnected.Count == 1);

            client.Send(new StartFigureHoverMessage { Id = 17 });
            client.Send(new ListenToTournamentMessage { TournamentId = "tournament-7" });
            WaitFor(() => _serverReceived.Count == 2);
            var received = _serverReceived.ToArray();
            // Index 0 is the first message sent, so this also checks that the server keeps the
            // send order.
            Assert.Equal(17, Assert.IsType<StartFigureHoverMessage>(received[0].Item2).Id);
            Assert.Equal("tournament-7", Assert.IsType<ListenToTournamentMessage>(received[1].Item2).TournamentId);

            int connectionId = received[0].Item1;
            _server.Send(connectionId, new YourGameStartedMessage { GameId = "game-1" });
            // The two constructor arguments come back as whiteTeamTime and blackTeamTime, in that
            // order.
            _server.Send(connectionId, new SyncTimersTimeMessage(12.5f, 30f));
            WaitFor(() => clientReceived.Count == 2);
            Assert.Equal("game-1", Assert.IsType<YourGameStartedMessage>(clientReceived.ToArray()[0]).GameId);
            var sync = Assert.IsType<SyncTimersTimeMessage>(clientReceived.ToArray()[1]);
            Assert.Equal((12.5f, 30f), (sync.whiteTeamTime, sync.blackTeamTime));

            // The server drops the client: both sides hear of it.
            _server.Kick(connectionId);
            // A kick must raise the client's Disconnected and also the server's ClientDisconnected
            // with the same id.
            WaitFor(() => clientDisconnected && _serverDisconnected.Contains(connectionId));
            Assert.False(client.IsConnected());
            client.Dispose();

            // The client leaves: the server hears of it.
            var second = new TelepathyClientBuilder(_clientLog).Build();
            second.Connect(IPAddress.Loopback, _port);
            // The second connection takes the connected count to 2; its disconnect below takes the
            // disconnected count to 2.
            WaitFor(() => _serverConnected.Count == 2 && second.IsConnected());
            second.Disconnect();
            WaitFor(() => _serverDisconnected.Count == 2);
            second.Dispose();
        }

        [Fact]
        public void StructWithoutRequiredLayoutIsRefused()
        {
            var client = new TelepathyClientBuilder(_clientLog).Build();
            client.Connect(IPAddress.Loopback, _port);
            WaitFor(() => client.IsConnected());

            // The refused struct must not break the connection: the message sent after it still
            // arrives, and it is the only one.
            client.Send(new UnpackedLayoutMessage { Value = 1 });
            client.Send(new EndFigureHoverMessage { Id = 3 });

            WaitFor(() => _serverReceived.Count == 1);
            Assert.IsType<EndFigureHoverMessage>(_serverReceived.Single().Item2);
            Assert.Contains(_clientLog.Warnings, w => w.Contains("StructLayout"));
            client.Dispose();
        }

        [Fact]
        public void PacketWithWrongLengthOrUnknownIdIsDropped()
        {
            // This client sends byte arrays exactly as given, which lets the test build packets
            // the typed client would never produce.
            var raw = new TelepathyClientWrapper(false);
            raw.Connect("127.0.0.1", _port);
            WaitFor(() => raw.IsConnected());

            ushort hoverId = (ushort)IdManager.MessageUID.StartFigureHover;
            int hoverSize = Marshal.SizeOf<StartFigureHoverMessage>();
            // Each packet is a two-byte id, low byte first, followed by the struct's bytes; this
            // one carries one byte more than Marshal.SizeOf gives.
            byte[] wrongLength = new byte[2 + hoverSize + 1];
            wrongLength[0] = (byte)hoverId;
            wrongLength[1] = (byte)(hoverId >> 8);
            byte[] unknownId = { 0xFF, 0xFF, 1, 2, 3, 4 };
            byte[] valid = new byte[2 + hoverSize];
            valid[0] = (byte)hoverId;
            valid[1] = (byte)(hoverId >> 8);
            // The first payload byte is the low byte of Id, so the server should read Id as 9.
            valid[2] = 9;

            raw.Send(wrongLength);
            raw.Send(unknownId);
            raw.Send(valid);

            WaitFor(() => _serverReceived.Count == 1);
            Assert.Equal(9, Assert.IsType<StartFigureHoverMessage>(_serverReceived.Single().Item2).Id);
            // One warning for each dropped packet: the wrong length and the unknown id.
            Assert.Equal(2, _serverLog.Warnings.Count);
            raw.Dispose();
        }
    }
}

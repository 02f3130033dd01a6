/*
 * Wraps the transport-level server and re-raises its lifecycle, per-client, tick and data events
 * as this class's own events. Clients are identified by the integer connection id that the
 * transport supplies. Outgoing IMessage values are packed by Packer.TryPack into a two-byte type
 * id followed by the struct bytes, and incoming frames are unpacked by Packer.TryUnpack. Errors
 * reported for a single client and errors reported for the server itself both surface through the
 * one ErrorOccurred string event. Start, Stop and Kick log exceptions instead of throwing, but
 * GetClientIpAddress rethrows them.
 */
using System;
using System.Net;
using Shared.Transport;
using Shared.Transport.Misc;

namespace Shared.Messaging {
    /// <summary>
    /// Класс-обертка вокруг реализации транспортного уровня для более приятной работы вызова и отлова событий
    /// </summary>
    public class TelepathyServer : IDisposable {
        private readonly ILogger _logger;
        private readonly TelepathyServerWrapper _server;

        public event Action Started;
        public event Action Stopped;
        public event Action Tick;
        public event Action<int> ClientConnected;
        public event Action<int> ClientDisconnected;
        public event Action<string> ErrorOccurred;
        public event Action<int, IMessage> DataReceived;


        /// <summary>
        /// Both queue limits take maxQueueLength. All eight forwarding handlers are attached here
        /// and nowhere else, so after Stop has removed them, calling Start again on this instance
        /// would not forward events.
        /// </summary>
        public TelepathyServer(int receiveTimeout, int sendTimeout, int maxQueueLength, int maxMessageSize,
            int maxMessagesPerTick, int tickRate, ILogger logger) {
            _server = new TelepathyServerWrapper {
                MaxMessageSize = maxMessageSize, MaxMessagesPerTick = maxMessagesPerTick, TickRate = tickRate
            };
            _server.ServerNetworkOptions.ReceiveTimeout = receiveTimeout;
            _server.ServerNetworkOptions.ReceiveQueueLimit = maxQueueLength;
            _server.ServerNetworkOptions.SendTimeout = sendTimeout;
            _server.ServerNetworkOptions.SendQueueLimit = maxQueueLength;

            _logger = logger;

            _server.Started += OnStarted;
            _server.Stopped += OnStopped;
            _server.ClientConnected += OnClientConnected;
            _server.ClientDisconnected += OnClientDisconnected;
            _server.Tick += OnTick;
            _server.ClientErrorOccurred += OnClientErrorOccured;
            _server.ServerErrorOccurred += OnServerErrorOccured;
            _server.DataReceived += OnDataReceived;
        }

        /// <summary>
        /// If the transport throws, for example because the port cannot be used, only the exception
        /// message is logged, and the Started event is not raised by this method.
        /// </summary>
        public void Start(ushort port) {
            try {
                _server.Start(port);
            }
            catch (Exception e) {
                _logger.LogError("Не удалось выполнить запуск сервера. Ошибка: " + e.Message);
            }
        }

        /// <summary>
        /// Handlers are removed only after _server.Stop returns normally. If it throws, they remain
        /// attached and the server instance keeps forwarding events.
        /// </summary>
        public void Stop() {
            try {
                _server.Stop();
                _server.Started -= OnStarted;
                _server.Stopped -= OnStopped;
                _server.ClientConnected -= OnClientConnected;
                _server.ClientDisconnected -= OnClientDisconnected;
                _server.Tick -= OnTick;
                _server.ClientErrorOccurred -= OnClientErrorOccured;
                _server.ServerErrorOccurred -= OnServerErrorOccured;
                _server.DataReceived -= OnDataReceived;
            }
            catch (Exception e) {
                _logger.LogError("Не удалось выполнить остановку сервера. Ошибка: " + e.Message);
            }
        }

        /// <summary>
        /// A message that fails the StructLayout check or has no registered id is logged and not
        /// sent. The connId is passed to the transport unchanged.
        /// </summary>
        public void Send(int connId, IMessage message) {
            var packedData = Array.Empty<byte>();
            if (!Packer.TryPack(message, _logger, out packedData)) {
                _logger.LogError("Не удалось упаковать структуру с данными");
                return;
            }

            _server?.Send(connId, packedData);
        }

        /// <summary>
        /// Kicking an id that the transport rejects ends in a logged message rather than an
        /// exception.
        /// </summary>
        public void Kick(int connId) {
            try {
                _server.Kick(connId);
            }
            catch (Exception e) {
                _logger.LogError("Не удалось выкинуть игрока с сервера. Ошибка: " + e.Message);
            }
        }

        /// <summary>
        /// Returns null when the transport's address string is not a valid IP address. Unlike the
        /// other methods, transport exceptions are written to the console and then rethrown to the
        /// caller.
        /// </summary>
        public IPAddress GetClientIpAddress(int connId) {
            try {
                var rawStr = _server.GetClientAddress(connId);
                if (IPAddress.TryParse(rawStr, out var ip))
                    return ip;
            }
            catch (Exception e) {
                Console.WriteLine(e);
                throw;
            }

            return null;
        }

        public bool IsStarted() {
            return _server.IsStarted();
        }

        /// <summary>
        /// Clears the outward events before disposing the wrapper, so callbacks raised during or
        /// after disposal reach no outside subscriber.
        /// </summary>
        public void Dispose() {
            Started = null;
            Stopped = null;
            Tick = null;
            ClientConnected = null;
            ClientDisconnected = null;
            ErrorOccurred = null;
            DataReceived = null;
            _server?.Dispose();
        }

        /// <summary>
        /// Frames that fail to unpack are logged and dropped, so DataReceived fires only with a
        /// fully marshalled IMessage and the sender's connId.
        /// </summary>
        private void OnDataReceived(int connId, byte[] data) {
            IMessage unpackedData = null;
            if (!Packer.TryUnpack(data, _logger, out unpackedData)) {
                _logger.LogError("Не удалось распаковать структуру с данными");
                return;
            }

            DataReceived?.Invoke(connId, unpackedData);
        }

        /// <summary>
        /// Errors for one client carry that client's connId in the text.
        /// </summary>
        private void OnClientErrorOccured(int connId, ErrorCode errCode, string message) {
            ErrorOccurred?.Invoke("В транспортном уровне сервера возникла ошибка с" +
                                  $"кодом {errCode}, CONN_ID {connId} и сообщением: {message}");
        }

        /// <summary>
        /// Server-wide errors use the same event as client errors, but their text has no connection
        /// id.
        /// </summary>
        private void OnServerErrorOccured(ErrorCode errCode, string message) {
            ErrorOccurred?.Invoke("В транспортном уровне сервера возникла ошибка с" +
                                  $"кодом {errCode} и сообщением: {message}");
        }

        private void OnStarted() {
            Started?.Invoke();
        }

        private void OnStopped() {
            Stopped?.Invoke();
        }

        private void OnTick() {
            Tick?.Invoke();
        }

        private void OnClientConnected(int connId) {
            ClientConnected?.Invoke(connId);
        }

        private void OnClientDisconnected(int connId) {
            ClientDisconnected?.Invoke(connId);
        }
    }
}

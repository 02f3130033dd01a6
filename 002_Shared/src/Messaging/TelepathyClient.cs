/*
 * Wraps the transport-level client and re-raises its connect, disconnect, error and data events as
 * this class's own events. Outgoing IMessage values are turned into bytes with Packer.TryPack
 * before sending, and incoming byte arrays are turned back into IMessage values with
 * Packer.TryUnpack. Each frame is a two-byte type id, low byte first, followed by the marshalled
 * struct. Failures in Connect, Tick and Disconnect are logged rather than thrown. The constructor
 * is internal, so instances come from TelepathyClientBuilder.
 */
using System;
using System.Net;
using Shared.Transport;
using Shared.Transport.Misc;

namespace Shared.Messaging {
    /// <summary>
    /// Класс-обертка вокруг реализации транспортного уровня для более приятной работы вызова и отлова событий
    /// </summary>
    public class TelepathyClient : IDisposable {
        private readonly ILogger _logger;
        private readonly TelepathyClientWrapper _client;

        public event Action Connected;
        public event Action Disconnected;
        public event Action<string> ErrorOccurred;
        public event Action<IMessage> DataReceived;

        /// <summary>
        /// The same maxQueueLength limits both the receive and the send queue. The forwarding
        /// handlers are attached only here, so an instance whose handlers were removed by
        /// Disconnect no longer forwards events, even if it connects again.
        /// </summary>
        internal TelepathyClient(bool useExternalTickSource, int receiveTimeout, int sendTimeout, int maxQueueLength,
            int maxMessageSize, int maxMessagesPerTick, int tickRate, ILogger logger) {
            _client = new TelepathyClientWrapper(useExternalTickSource) {
                MaxMessageSize = maxMessageSize, MaxMessagesPerTick = maxMessagesPerTick, TickRate = tickRate
            };
            _client.ClientNetworkOptions.ReceiveTimeout = receiveTimeout;
            _client.ClientNetworkOptions.ReceiveQueueLimit = maxQueueLength;
            _client.ClientNetworkOptions.SendTimeout = sendTimeout;
            _client.ClientNetworkOptions.SendQueueLimit = maxQueueLength;

            _logger = logger;

            _client.Connected += OnConnected;
            _client.Disconnected += OnDisconnected;
            _client.ErrorOccurred += OnErrorOccured;
            _client.DataReceived += OnDataReceived;
        }

        /// <summary>
        /// Transport exceptions are caught and only their message is logged, so the caller gets no
        /// exception when the connection attempt fails.
        /// </summary>
        public void Connect(IPAddress address, ushort port) {
            try {
                _client.Connect(address, port);
            }
            catch (Exception e) {
                _logger.LogError("Не удалось выполнить подключение к серверу. Ошибка: " + e.Message);
            }
        }

        public void Tick() {
            try {
                _client.Tick();
            }
            catch (Exception e) {
                _logger.LogError("Не удалось выполнить тактирование клиента. Ошибка: " + e.Message);
            }
        }

        /// <summary>
        /// If packing fails, the failure is logged and nothing is sent. For example, a message with
        /// id 0x0102 and a 4-byte struct is sent as 6 bytes starting 0x02, 0x01.
        /// </summary>
        public void Send(IMessage message) {
            var packedData = Array.Empty<byte>();
            if (!Packer.TryPack(message, _logger, out packedData)) {
                _logger.LogError("Не удалось упаковать структуру с данными");
                return;
            }

            _client?.Send(packedData);
        }

        /// <summary>
        /// The wrapper's handlers are removed only if _client.Disconnect returns without throwing.
        /// If it throws, the handlers stay attached and only the error message is logged.
        /// </summary>
        public void Disconnect() {
            try {
                _client.Disconnect();
                _client.Connected -= OnConnected;
                _client.Disconnected -= OnDisconnected;
                _client.ErrorOccurred -= OnErrorOccured;
                _client.DataReceived -= OnDataReceived;
            }
            catch (Exception e) {
                _logger.LogError("Не удалось отключиться от сервера. Ошибка: " + e.Message);
            }
        }

        public bool IsConnected() {
            return _client.IsConnected();
        }

        /// <summary>
        /// Clearing the public events stops any later wrapper callbacks from reaching outside
        /// subscribers, because the forwarding handlers invoke them with ?.Invoke.
        /// </summary>
        public void Dispose() {
            Connected = null;
            Disconnected = null;
            ErrorOccurred = null;
            DataReceived = null;
            _client?.Dispose();
        }

        /// <summary>
        /// Frames that are too short, carry an unknown type id, or do not match the struct's size
        /// are logged and dropped, and DataReceived is not raised for them.
        /// </summary>
        private void OnDataReceived(byte[] data) {
            IMessage unpackedData = null;
            if (!Packer.TryUnpack(data, _logger, out unpackedData)) {
                _logger.LogError("Не удалось распаковать структуру с данными");
                return;
            }

            DataReceived?.Invoke(unpackedData);
        }

        /// <summary>
        /// Folds the transport error code and text into one string, so subscribers to ErrorOccurred
        /// receive text only and not the ErrorCode value.
        /// </summary>
        private void OnErrorOccured(ErrorCode errCode, string message) {
            ErrorOccurred?.Invoke("В транспортном уровне клиента возникла ошибка с" +
                                  $"кодом {errCode} и сообщением: {message}");
        }

        private void OnConnected() {
            Connected?.Invoke();
        }

        private void OnDisconnected() {
            Disconnected?.Invoke();
        }
    }
}

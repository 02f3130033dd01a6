namespace Shared.Messaging {
    // ReSharper disable UnusedMethodReturnValue.Global
    /// <summary>
    /// Класс-билдер для настройки основных параметров обмена по сети для клиента
    /// </summary>
    public class TelepathyClientBuilder {
        private int _receiveTimeout;
        private int _sendTimeout;
        private int _maxMessageSize;
        private int _maxMessagesQueueLength;
        private int _maxMessagesPerTick;
        private int _tickRate;
        private bool _tickMode;

        private ILogger _logger;

        /// <summary>
        /// Defaults: no receive timeout, 5000 ms for send, 32 KiB messages, 100 messages per tick,
        /// queues of 1024 and 64 ticks per second.
        /// </summary>
        public TelepathyClientBuilder(ILogger logger) {
            _receiveTimeout = 0;
            _sendTimeout = 5000;
            _maxMessageSize = 32 * 1024;
            _maxMessagesPerTick = 100;
            _maxMessagesQueueLength = 1024;
            _tickRate = 64;
            _logger = logger;
        }

        /// <summary>
        /// Метод для включения ручного обновления кадров
        /// </summary>
        /// <param name="tickMode">true, если включено ручное управление</param>
        public TelepathyClientBuilder SetTickMode(bool tickMode) {
            // With true the client is driven from outside through TelepathyClient.Tick instead of
            // its own tick source.
            _tickMode = tickMode;
            return this;
        }

        /// <summary>
        /// Метод для настройки таймаутов подключения. Приоритет переопределения таймаутов: настройка ОС;
        /// настройка Telepathy_ClientTcp (если настроена); настройка конкретного клиента с помощью метода
        /// </summary>
        /// <param name="receiveTimeout">Таймаут на попытку получить данные в миллисекундах, по умол. 0</param>
        /// <param name="sendTimeout">Таймаут на попытку отправить данные в миллисекундах, по умолч 5000</param>
        public TelepathyClientBuilder SetTimeouts(int receiveTimeout, int sendTimeout) {
            // Values are passed on without checks; 0 for receive keeps the default of no timeout.
            _receiveTimeout = receiveTimeout;
            _sendTimeout = sendTimeout;
            return this;
        }

        /// <summary>
        /// Метод для ограничения размера сообщений и их очереди
        /// </summary>
        /// <param name="maxMessageSize">Размер одного сообщения в байтах</param>
        /// <param name="maxMessagesQueueLength">Максимальная длина очереди сообщений, по умолч 1024.</param>
        public TelepathyClientBuilder SetDataLimitations(int maxMessageSize, int maxMessagesQueueLength) {
            // The single queue length is used for both the send and the receive queue.
            _maxMessageSize = maxMessageSize;
            _maxMessagesQueueLength = maxMessagesQueueLength;
            return this;
        }

        /// <summary>
        /// Метод для ограничения количества тиков на сервере и размера
        /// </summary>
        /// <param name="maxMessagesPerTick">Максимальное количество пакетов за тик на сервере</param>
        public TelepathyClientBuilder SetClockLimitations(int maxMessagesPerTick) {
            _maxMessagesPerTick = maxMessagesPerTick;
            return this;
        }

        /// <summary>
        /// Метод для ограничения количества тиков на сервере
        /// </summary>
        /// <param name="tickRate">Максимальное количество тиков в секунду на сервере</param>
        public TelepathyClientBuilder SetTickRate(int tickRate) {
            _tickRate = tickRate;
            return this;
        }

        /// <summary>
        /// Метод для построения экземпляра класса, согласно спецификации билдера
        /// </summary>
        public TelepathyClient Build() {
            // Each call makes a new client with the current settings, so one builder can make
            // several clients.
            return new TelepathyClient(_tickMode, _receiveTimeout, _sendTimeout, _maxMessagesQueueLength,
                _maxMessageSize, _maxMessagesPerTick, _tickRate, _logger);
        }
    }
}

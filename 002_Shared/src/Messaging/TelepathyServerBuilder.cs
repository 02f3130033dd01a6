namespace Shared.Messaging {
    // ReSharper disable UnusedMethodReturnValue.Global
    /// <summary>
    /// Класс-билдер для настройки основных параметров обмена по сети для сервера
    /// </summary>
    public class TelepathyServerBuilder {
        private int _receiveTimeout;
        private int _sendTimeout;
        private int _maxMessageSize;
        private int _maxMessagesQueueLength;
        private int _maxMessagesPerTick;
        private int _tickRate;

        private ILogger _logger;

        /// <summary>
        /// Same defaults as the client builder, so that both sides agree on message size and queue
        /// limits when left unchanged.
        /// </summary>
        public TelepathyServerBuilder(ILogger logger) {
            _receiveTimeout = 0;
            _sendTimeout = 5000;
            _maxMessageSize = 32 * 1024;
            _maxMessagesPerTick = 100;
            _maxMessagesQueueLength = 1024;
            _tickRate = 64;
            _logger = logger;
        }

        /// <summary>
        /// Метод для настройки таймаутов подключения. Приоритет переопределения таймаутов: настройка ОС;
        /// настройка Telepathy_ClientTcp (если настроена); настройка конкретного клиента с помощью метода
        /// </summary>
        /// <param name="receiveTimeout">Таймаут на попытку получить данные в миллисекундах, по умол. 0</param>
        /// <param name="sendTimeout">Таймаут на попытку отправить данные в миллисекундах, по умолч 5000</param>
        public TelepathyServerBuilder SetTimeouts(int receiveTimeout, int sendTimeout) {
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
        public TelepathyServerBuilder SetDataLimitations(int maxMessageSize, int maxMessagesQueueLength) {
            // maxMessageSize must be no less than the largest packed message, its struct size plus
            // two bytes of type id.
            _maxMessageSize = maxMessageSize;
            _maxMessagesQueueLength = maxMessagesQueueLength;
            return this;
        }

        /// <summary>
        /// Метод для ограничения количества тиков на сервере и размера
        /// </summary>
        /// <param name="maxMessagesPerTick">Максимальное количество пакетов за тик на сервере</param>
        public TelepathyServerBuilder SetClockLimitations(int maxMessagesPerTick) {
            _maxMessagesPerTick = maxMessagesPerTick;
            return this;
        }

        /// <summary>
        /// Метод для ограничения количества тиков на сервере
        /// </summary>
        /// <param name="tickRate">Максимальное количество тиков в секунду на сервере</param>
        public TelepathyServerBuilder SetTickRate(int tickRate) {
            _tickRate = tickRate;
            return this;
        }

        /// <summary>
        /// Метод для построения экземпляра класса, согласно спецификации билдера
        /// </summary>
        public TelepathyServer Build() {
            // The server has no tick mode setting, so it is always built with its own tick source.
            return new TelepathyServer(_receiveTimeout, _sendTimeout, _maxMessagesQueueLength, _maxMessageSize,
                _maxMessagesPerTick,
                _tickRate, _logger);
        }
    }
}

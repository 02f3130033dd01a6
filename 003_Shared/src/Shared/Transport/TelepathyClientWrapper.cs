/*
 * Connect builds the Telepathy Client from MaxMessageSize and ClientNetworkOptions and attaches
 * the three private handlers. Each Tick then drains queued network events, which the handlers
 * re-raise as Connected, Disconnected or DataReceived on whichever thread called Tick. Disconnect
 * closes the client, detaches the handlers and stops the clocking thread; Dispose first drops
 * every subscriber. Connect and the clocking thread report their exceptions through ErrorOccurred
 * instead of throwing.
 */
using System;
using System.Net;
using System.Threading;

using Shared.Transport.Misc;
using Telepathy;

namespace Shared.Transport
{
    /// <summary>
    /// Wraps a Telepathy Client: owns its lifetime and re-raises its callbacks as the events below.
    /// Its message queue is pumped by a background clocking thread, or by the owner through Tick
    /// when the tick source is external.
    /// </summary>
    public class TelepathyClientWrapper : IClient
    {
        #region Published events
        public event Action Connected;
        public event Action Disconnected;
        public event Action<ErrorCode, string> ErrorOccurred;
        public event Action<byte[]> DataReceived;
        #endregion

        /// <summary>
        /// Fixed for the wrapper's lifetime; when true, no thread starts and events flow only when
        /// the owner calls Tick.
        /// </summary>
        public TelepathyClientWrapper(bool useExternalTickSource)
        {
            _useExternalTickSource = useExternalTickSource;
        }

        #region Init
        public void Connect(IPAddress address, ushort port)
        {
            Connect(address.ToString(), port);
        }

        public void Connect(string ipAddress, ushort port)
        {
            try
            {
                // Options are read only here, as in the server wrapper.
                _client = new Client(this.MaxMessageSize)
                {
                    SendTimeout = ClientNetworkOptions.SendTimeout,
                    ReceiveTimeout = ClientNetworkOptions.ReceiveTimeout,
                    SendQueueLimit = ClientNetworkOptions.SendQueueLimit,
                    ReceiveQueueLimit = ClientNetworkOptions.ReceiveQueueLimit
                };

                _client.OnConnected += OnConnected;
                _client.OnDisconnected += OnDisconnected;
                _client.OnData += OnDataReceived;
                _client.Connect(ipAddress, port);

                if (!_useExternalTickSource)
                {
                    // At the default TickRate of 64 this is 1000 / 64 = 15.625 ms.
                    this._clockingPeriod = 1000.0 / this.TickRate;
                    _clockingThread = new Thread(() =>
                    {
                        try
                        {
                            ClientTickRoutine();
                        }
                        catch (ThreadInterruptedException)
                        {
                            // Disconnect interrupts the thread, which raises this inside
                            // Thread.Sleep; returning ends the loop quietly.
                            return;
                        }
                        catch (Exception ex)
                        {
                            // Any other exception, such as one from an event handler, is reported
                            // and ends the thread; ticking stops until the next Connect.
                            ErrorOccurred?.Invoke(ErrorCode.ClientClockingError, $"Возникла ошибка в потоке тактирования. Ошибка: {ex.Message}\n{ex.StackTrace}");
                        }
                    });
                    _clockingThread.IsBackground = true;
                    _clockingThread.Start();
                }
            }
            catch (Exception ex)
            {
                ErrorOccurred?.Invoke(ErrorCode.ClientConnectingError, "Не удалось выполнить подключение к серверу: " + ex.Message);
            }
        }

        private void ClientTickRoutine()
        {
            while (true)
            {
                DateTime tickBeginTime = DateTime.Now;

                this.Tick();

                int passedTime = (DateTime.Now - tickBeginTime).Milliseconds;
                // Example at 64 Hz: a 5 ms tick leaves 15.625 - 5 = 10.625, slept as 10 ms after
                // the cast; a tick longer than the period sleeps 0.
                double timeToSleep = this._clockingPeriod - passedTime;
                if (timeToSleep < 0) timeToSleep = 0;

                Thread.Sleep((int)timeToSleep);
            }
        }

        public void Tick()
        {
            // Does nothing without a client; otherwise handles at most MaxMessagesPerTick queued
            // events and leaves the rest for later ticks.
            _client?.Tick(this.MaxMessagesPerTick);
        }
        #endregion

        #region Termination
        public void Disconnect()
        {
            if (_client != null)
            {
                _client.Disconnect();

                _client.OnConnected -= OnConnected;
                _client.OnDisconnected -= OnDisconnected;
                _client.OnData -= OnDataReceived;

                // A handler raised inside Tick on the clocking thread may call Disconnect; in that
                // case the thread is not interrupted from itself.
                if (_clockingThread != Thread.CurrentThread)
                    _clockingThread?.Interrupt();
                _clockingThread = null;
                _client = null;
            }
        }

        public void Dispose()
        {
            // Subscribers are cleared before Disconnect, so nothing the shutdown raises reaches
            // them.
            this.Connected = null;
            this.Disconnected = null;
            this.ErrorOccurred = null;
            this.DataReceived = null;
            this.Disconnect();
        }
        #endregion

        #region Communications
        public bool Send(byte[] data)
        {
            // Fails at once without a client; any failure raises ClientSendingError and returns
            // false. The ArraySegment wraps data without copying it.
            bool success = _client != null && _client.Send(new ArraySegment<byte>(data));
            if (!success)
            {
                ErrorOccurred?.Invoke(ErrorCode.ClientSendingError, "Не удалось отправить данные серверу");
            }
            return success;
        }

        public bool IsConnected()
        {
            return _client?.Connected ?? false;
        }
        #endregion

        #region Published options
        /// <summary>
        /// 32 * 1024 = 32768 bytes, handed to the Client constructor in Connect.
        /// </summary>
        public int MaxMessageSize { get; set; } = 32 * 1024;
        public NetworkOptions ClientNetworkOptions = new NetworkOptions
        {
            SendTimeout = 5000,
            ReceiveTimeout = 0,
            SendQueueLimit = 1024,
            ReceiveQueueLimit = 1024
        };
        /// <summary>
        /// With the internal thread at the default 64 ticks a second, at most 6400 events are
        /// handled each second.
        /// </summary>
        public int MaxMessagesPerTick { get; set; } = 100;
        /// <summary>
        /// Used only by the internal clocking thread, to compute its period in Connect.
        /// </summary>
        public int TickRate { get; set; } = 64;
        #endregion

        #region Client events
        void OnDataReceived(ArraySegment<byte> data)
        {
            // ToArray copies the segment, so subscribers get their own array that outlives the
            // callback.
            DataReceived?.Invoke(data.ToArray());
        }

        void OnConnected()
        {
            Connected?.Invoke();
        }

        void OnDisconnected()
        {
            Disconnected?.Invoke();
        }
        #endregion

        #region Private fields
        private readonly bool _useExternalTickSource;
        private Client _client = null;
        private Thread _clockingThread = null;
        private double _clockingPeriod = 0;
        #endregion
    }
}

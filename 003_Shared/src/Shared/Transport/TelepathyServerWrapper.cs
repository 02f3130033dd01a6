/*
 * Adapts a Telepathy Server to IServer and drives it from its own background thread. Start builds
 * the Server from the published options and hooks its callbacks. Once the Server is active, Start
 * launches a loop that calls Server.Tick about TickRate times per second and raises Tick after
 * each pass. Telepathy callbacks are relayed as ClientConnected, ClientDisconnected and
 * DataReceived from inside that loop. Stop unhooks the callbacks, interrupts the loop and drops
 * the Server, after which Send, Kick and GetClientAddress do nothing. Failures in the public
 * methods are caught and logged rather than thrown.
 */
using System;
using System.Threading;

using Shared.Transport.Misc;
using Telepathy;

namespace Shared.Transport
{
    public class TelepathyServerWrapper : IServer
    {
        #region Published events
        public event Action Started;
        public event Action Stopped;
        public event Action Tick;
        public event Action<int> ClientConnected;
        public event Action<int> ClientDisconnected;
        public event Action<int, ErrorCode, string> ClientErrorOccurred;
        public event Action<ErrorCode, string> ServerErrorOccurred;
        public event Action<int, byte[]> DataReceived;



        #endregion

        #region Init
        public void Start(ushort port)
        {
            try
            {
                // Options are read only here, so changing MaxMessageSize or ServerNetworkOptions
                // affects the next Start, not a running server.
                _server = new Server(this.MaxMessageSize)
                {
                    SendTimeout = ServerNetworkOptions.SendTimeout,
                    ReceiveTimeout = ServerNetworkOptions.ReceiveTimeout,
                    SendQueueLimit = ServerNetworkOptions.SendQueueLimit,
                    ReceiveQueueLimit = ServerNetworkOptions.ReceiveQueueLimit
                };

                _server.OnConnected += OnConnected;
                _server.OnDisconnected += OnDisconnected;
                _server.OnData += OnDataReceived;
                _server.Start(port);

                if (this.IsStarted())
                {
                    Started?.Invoke();

                    // Milliseconds per tick, fixed at start: with TickRate 64 it is 1000 / 64 =
                    // 15.625 ms, so later TickRate changes don't reach a running loop.
                    this._clockingPeriod = 1000.0 / this.TickRate;

                    _clockingThread = new Thread(() =>
                    {
                        try
                        {
                            ServerTickRoutine();
                        }
                        catch (ThreadInterruptedException)
                        {
                            // Stop interrupts this thread, which makes the Sleep in the loop
                            // throw; returning here ends the thread without raising an error.
                            return;
                        }
                        catch (Exception ex)
                        {
                            // The loop is not restarted after this, so no further ticks happen
                            // until the next Start.
                            ServerErrorOccurred?.Invoke(ErrorCode.ServerClockingError, $"Возникла ошибка в потоке тактирования. Ошибка: {ex.Message}\n{ex.StackTrace}");
                        }
                    });
                    // Background, so a running loop doesn't keep the process alive.
                    _clockingThread.IsBackground = true;
                    _clockingThread.Priority = ThreadPriority.Normal;
                    _clockingThread.Start();
                }
                else
                {
                    // Tears down the Server that didn't become active and unhooks its callbacks
                    // before the failure is reported; this Stop also raises Stopped.
                    this.Stop();

                    ServerErrorOccurred?.Invoke(ErrorCode.ServerStartingError, "Не удалось выполнить запуск сервера");
                }
            }
            catch (Exception ex)
            {
                // Exceptions here are only logged; no ServerErrorOccurred is raised for them.
                Log.Error("Возникла необрабатываемая ошибка при попытке запуска сервера! Текст исключения: " + ex.Message);
            }
        }

        private void ServerTickRoutine()
        {
            // Runs until interrupted; each pass lets Telepathy process up to MaxMessagesPerTick
            // queued messages, which invokes the hooked callbacks, then raises Tick.
            while (true)
            {
                DateTime tickBeginTime = DateTime.Now;

                _server?.Tick(this.MaxMessagesPerTick);
                Tick?.Invoke();

                int passedTime = (DateTime.Now - tickBeginTime).Milliseconds;

                // Sleeps for the rest of the period: with a 15.625 ms period and a 5 ms pass,
                // 10.625 is truncated to 10 ms; a pass longer than the period gives no sleep.
                double timeToSleep = this._clockingPeriod - passedTime;
                if (timeToSleep < 0) timeToSleep = 0;

                Thread.Sleep((int)timeToSleep);
            }
        }
        #endregion

        #region Termination
        public void Stop()
        {
            try
            {
                // Does nothing if never started or already stopped, so Stopped is raised at most
                // once per Server created.
                if (_server != null)
                {
                    _server.Stop();

                    _server.OnConnected -= OnConnected;
                    _server.OnDisconnected -= OnDisconnected;
                    _server.OnData -= OnDataReceived;

                    // The interrupt lands in the loop's current or next Sleep and ends the thread
                    // through the ThreadInterruptedException handler in Start.
                    _clockingThread?.Interrupt();
                    _clockingThread = null;

                    Stopped?.Invoke();

                    _server = null;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Возникла необрабатываемая ошибка при попытке отключить сервер! Текст исключения: " + ex.Message);
            }
        }
        #endregion

        #region Communicaitons
        public void Send(int connId, byte[] data)
        {
            try
            {
                if (_server != null)
                {
                    // The whole array goes out as one message; a false result is reported per
                    // client through ClientErrorOccurred rather than thrown.
                    bool success = _server.Send(connId, new ArraySegment<byte>(data));
                    if (!success)
                    {
                        ClientErrorOccurred?.Invoke(connId, ErrorCode.ServerSendingError, $"Не удалось отправить данные клиенту CONN_ID: {connId}");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Возникла необрабатываемая ошибка при попытке отправки данных клиенту! Текст исключения: " + ex.Message);
            }
        }

        public void Kick(int connId)
        {
            try
            {
                if (_server != null)
                {
                    // A false result raises ClientErrorOccurred for that connection id.
                    bool success = _server.Disconnect(connId);
                    if (!success)
                    {
                        ClientErrorOccurred?.Invoke(connId, ErrorCode.ServerKickingError, $"Не удалось кикнуть клиента CONN_ID: {connId}");
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Возникла необрабатываемая ошибка при попытке кикнуть клиента [{connId}]! Текст исключения: {ex.Message}");
            }
        }

        public string GetClientAddress(int connId)
        {
            try
            {
                if (_server != null)
                {
                    string address = _server.GetClientAddress(connId);
                    // An empty string counts as failure: the error is raised and the method falls
                    // through to return string.Empty.
                    if (address != string.Empty)
                        return address;

                    ClientErrorOccurred?.Invoke(connId, ErrorCode.ServerGetClientIpError, $"Не удалось получить IP адрес клиента CONN_ID: {connId}");
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Возникла необрабатываемая ошибка при попытке получить IP клиента [{connId}]! Текст исключения: {ex.Message}");
            }

            // Empty is returned when no Server exists, when the lookup fails and after an
            // exception.
            return string.Empty;
        }
        #endregion

        #region Additional
        public bool IsStarted()
        {
            // False when no Server exists, otherwise whatever Telepathy reports as active.
            return _server?.Active ?? false;
        }

        public void Dispose()
        {
            // Handlers are cleared first so the Stop below shuts down without raising Stopped to
            // any subscriber.
            this.ClearAllEvents();
            this.Stop();
        }

        private void ClearAllEvents()
        {
            this.Started = null;
            this.Stopped = null;
            this.Tick = null;
            this.ClientConnected = null;
            this.ClientDisconnected = null;
            this.ClientErrorOccurred = null;
            this.ServerErrorOccurred = null;
            this.DataReceived = null;
        }
        #endregion

        #region Published options
        /// <summary>
        /// 32 * 1024 = 32768 bytes, passed to the Server constructor at Start.
        /// </summary>
        public int MaxMessageSize { get; set; } = 32 * 1024;
        /// <summary>
        /// Each value is copied into the Server's properties at Start.
        /// </summary>
        public NetworkOptions ServerNetworkOptions = new NetworkOptions
        {
            SendTimeout = 5000,
            ReceiveTimeout = 0,
            SendQueueLimit = 1024,
            ReceiveQueueLimit = 1024
        };
        /// <summary>
        /// Upper bound on messages handled per Server.Tick call in the clocking loop.
        /// </summary>
        public int MaxMessagesPerTick { get; set; } = 100;
        public int TickRate { get; set; } = 64;
        #endregion

        #region Server events
        void OnDataReceived(int connId, ArraySegment<byte> data)
        {
            // ToArray copies the segment into a new array that subscribers can keep after this
            // callback returns.
            DataReceived?.Invoke(connId, data.ToArray());
        }

        void OnConnected(int connId)
        {
            ClientConnected?.Invoke(connId);
        }

        void OnDisconnected(int connId)
        {
            ClientDisconnected?.Invoke(connId);
        }
        #endregion

        #region Private fields
        /// <summary>
        /// Null whenever the wrapper is stopped; Send, Kick, GetClientAddress and IsStarted check
        /// it first.
        /// </summary>
        private Server _server = null;
        private Thread _clockingThread = null;
        private double _clockingPeriod = 0;
        #endregion
    }
}

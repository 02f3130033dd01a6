using System;
using System.Net;
using Shared.Messaging;
using Shared.Messaging.Messages;
using UnityEngine;

namespace Networking
{
    /// <summary>
    /// One connection to one of the game's TCP servers. On connecting it authenticates with the
    /// stored access token; messages are raised by Tick, which NetworkManager calls every frame, so
    /// MessageReceived comes on the main thread. A TelepathyClient can't be reused after a
    /// disconnect, so each Connect builds a new one.
    /// </summary>
    public class NetworkService
    {
        public enum ConnectionState
        {
            Offline,
            Connecting,
            Online
        }

        /// <summary>
        /// Packer and TelepathyClient write their warnings to the Unity log.
        /// </summary>
        private class DebugLogger : ILogger
        {
            public void LogWarning(string message) => Debug.LogWarning(message);
            public void LogError(string message) => Debug.LogError(message);
            public void LogError(Exception exception, string message) => Debug.LogError($"{message}\n{exception}");
        }

        public event Action<IMessage> MessageReceived;

        public ConnectionState State { get; private set; } = ConnectionState.Offline;
        public bool IsConnected => State == ConnectionState.Online;

        /// <summary>
        /// Read when Connect is called: the token the user had then.
        /// </summary>
        protected string AccessToken { get; private set; }

        private TelepathyClient _client;

        public void Connect(IPAddress address, ushort port)
        {
            Disconnect();
            AccessToken = Handlers.SecretsHandler.Auth.AccessToken;
            OnConnecting();

            _client = new TelepathyClientBuilder(new DebugLogger()).SetTickMode(true).Build();
            _client.Connected += OnConnected;
            _client.Disconnected += OnDisconnected;
            _client.ErrorOccurred += OnErrorOccurred;
            _client.DataReceived += OnMessageReceived;

            State = ConnectionState.Connecting;
            _client.Connect(address, port);
        }

        public void Send(IMessage message)
        {
            _client?.Send(message);
        }

        public void Disconnect()
        {
            if (_client == null)
                return;

            var client = _client;
            _client = null;
            client.Dispose();
            State = ConnectionState.Offline;
        }

        public void Tick()
        {
            _client?.Tick();
        }

        /// <summary>
        /// The first message on a new connection; the game server wants a room instead.
        /// </summary>
        protected virtual IMessage CreateAuthMessage()
        {
            return new AuthMessage { AccessToken = AccessToken };
        }

        protected virtual void OnConnecting()
        {
        }

        protected virtual void OnMessageReceived(IMessage message)
        {
            MessageReceived?.Invoke(message);
        }

        private void OnConnected()
        {
            State = ConnectionState.Online;
            Send(CreateAuthMessage());
        }

        private void OnDisconnected()
        {
            State = ConnectionState.Offline;
        }

        private void OnErrorOccurred(string message)
        {
            Debug.LogWarning(message);
        }
    }
}

// Stand-in for the game's servers (stubs/Server): the common part of the three TCP servers. Each
// listens through the project's own Shared.Messaging.TelepathyServer; its events come on the
// server's tick thread and are handled under the store's lock.
using System;
using System.Collections.Generic;
using Shared.Messaging;
using Shared.Messaging.Messages;

namespace Stubs.Server
{
    public abstract class MessageServer
    {
        private sealed class ConsoleLogger : ILogger
        {
            private readonly string _name;
            public ConsoleLogger(string name) => _name = name;
            public void LogWarning(string message) => Console.WriteLine($"[{_name}] warning: {message}");
            public void LogError(string message) => Console.WriteLine($"[{_name}] error: {message}");
            public void LogError(Exception exception, string message) => Console.WriteLine($"[{_name}] error: {message} {exception.Message}");
        }

        protected readonly Store Store;
        protected readonly Tokens Tokens;
        /// <summary>
        /// Connections that sent a good AuthMessage, with their user ids.
        /// </summary>
        protected readonly Dictionary<int, string> UserByConnection = new Dictionary<int, string>();
        private TelepathyServer _server;

        protected MessageServer(Store store, Tokens tokens)
        {
            Store = store;
            Tokens = tokens;
        }

        public void Start(ushort port)
        {
            var logger = new ConsoleLogger(GetType().Name);
            _server = new TelepathyServerBuilder(logger).Build();
            _server.ErrorOccurred += message => logger.LogError(message);
            _server.ClientDisconnected += connId =>
            {
                lock (Store.Sync)
                {
                    UserByConnection.Remove(connId);
                    OnDisconnected(connId);
                }
            };
            _server.DataReceived += (connId, message) =>
            {
                lock (Store.Sync)
                {
                    if (message is AuthMessage auth)
                    {
                        Authenticate(connId, auth.AccessToken);
                    }
                    else if (UserByConnection.TryGetValue(connId, out var userId))
                    {
                        OnMessage(connId, userId, message);
                    }
                    else
                    {
                        OnUnauthenticatedMessage(connId, message);
                    }
                }
            };
            _server.Start(port);
            if (!_server.IsStarted())
                throw new InvalidOperationException($"{GetType().Name} could not listen on port {port}");
        }

        public void Stop()
        {
            _server?.Dispose();
        }

        /// <summary>
        /// A bad token closes the connection.
        /// </summary>
        private void Authenticate(int connId, string accessToken)
        {
            string userId = Tokens.Verify(accessToken, Tokens.Access);
            if (userId == null || !Store.Users.ContainsKey(userId))
            {
                Kick(connId);
                return;
            }
            UserByConnection[connId] = userId;
        }

        protected abstract void OnMessage(int connId, string userId, IMessage message);

        protected virtual void OnUnauthenticatedMessage(int connId, IMessage message)
        {
        }

        protected virtual void OnDisconnected(int connId)
        {
        }

        protected void Send(int connId, IMessage message) => _server.Send(connId, message);

        protected void Kick(int connId) => _server.Kick(connId);
    }
}

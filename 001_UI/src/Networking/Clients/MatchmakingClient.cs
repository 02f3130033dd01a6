/*
 * Client for the matchmaking stage. A QuickGameCommand becomes a QuickGameMessage sent through
 * NetworkService. While the Init event hook is active, incoming queue and game-start messages
 * become responses for subscribers, which are kept in this client's own SubscriptionsHandler and
 * matched by exact response type. Neither switch has a default branch, so any other command or
 * message type is ignored without a log entry.
 */
using System;
using System.Collections.Generic;
using Networking;
using Shared.Messaging;
using Shared.Messaging.Messages;
using Shared.Messaging.Messages.Matchmaking;
using UnityEngine;
using QuickGameCommand = Networking.Commands.QuickGameCommand;
using QuickGameEnteredQueueResponse = Networking.Responses.EnteredQuickGameQueueResponse;
using YourGameStartedMessage = Shared.Messaging.Messages.YourGameStartedMessage;

namespace Networking.Clients
{
    public class MatchmakingClient : IClient
    {
        /// <summary>
        /// Every outgoing message goes through this service, and Init and Deinit add and remove
        /// OnDataReceived on its MessageReceived event, so they must be called in pairs.
        /// </summary>
        private NetworkService _networkService; 
        private SubscriptionsHandler _subscriptions;

        public MatchmakingClient(NetworkService networkService)
        {
            _networkService = networkService;
            _subscriptions = new SubscriptionsHandler();
        }

        public void Init()
        {
            _networkService.MessageReceived += OnDataReceived;
        }
        
        public void Deinit()
        {
            _networkService.MessageReceived -= OnDataReceived;
        }
        
        /// <summary>
        /// In call position, QuickGameCommand refers to the private method below, while the case
        /// label refers to the command type alias.
        /// </summary>
        public void SendCommand(Commands.ICommand command)
        {
            switch (command)
            {
                case QuickGameCommand quickGameCommand:
                    QuickGameCommand(quickGameCommand.MainTime, quickGameCommand.AdditionalTime);
                    break;
            }
        }
        
        private void OnDataReceived(IMessage message)
        {
            switch (message)
            {
                case QuickGameQueueEnteredMessage:
                    OnQuickGameEnteredQueueMessageReceived();
                    break;
                // Only GameId is taken from the message, and it becomes RoomGUID of
                // ServerWantToStartRoomResponse.
                case YourGameStartedMessage yourGameStartedMessage:
                    OnYourGameStartedMessageReceived(yourGameStartedMessage);
                    break;
            }
        }
        
        public void SubscribeToResponse<T>(Action<T> method) where T : Responses.IResponse
        {
            _subscriptions.Add(method);
        }
        
        public void UnsubscribeFromResponse<T>(Action<T> method) where T : Responses.IResponse
        {
            _subscriptions.Remove(method);
        }

        private void InvokeCallback<T>(T response) where T : Responses.IResponse
        {
            _subscriptions.Invoke(response);
        }

        /// <summary>
        /// Copies both integer time settings into the message unchanged.
        /// </summary>
        private void QuickGameCommand(int mainTime, int additionalTime)
        {
            var message = new QuickGameMessage
            {
                MainTime = mainTime,
                AdditionalTime = additionalTime
            };
            
            _networkService.Send(message);
        }
        
        private void OnQuickGameEnteredQueueMessageReceived()
        {
            Debug.Log("Сервер поставил вас в очередь быстрой игры");
            InvokeCallback(new QuickGameEnteredQueueResponse());
        }
        
        private void OnYourGameStartedMessageReceived(YourGameStartedMessage message)
        {
            Debug.Log("Сервер хочет запустить комнату. Ее GUID: {" + message.GameId + "}");
            
            InvokeCallback(new Responses.ServerWantToStartRoomResponse(message.GameId));
        }
    }
}

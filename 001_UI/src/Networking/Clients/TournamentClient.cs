/*
 * Turns tournament messages from NetworkService into typed response objects for subscribers, and
 * sends the one supported outgoing request. Between Init and Deinit, every received message goes
 * through a type switch. The switch builds the matching response and hands it to the subscriptions
 * registered through SubscribeToResponse. SendCommand accepts only SubscribeToListeningTournament,
 * which becomes a ListenToTournamentMessage sent through the same service.
 */
using System;
using Classes;
using Networking.Commands;
using Networking.Commands.Tournaments;
using Networking.Responses;
using Networking.Responses.Tournaments;
using Shared.Messaging;
using Shared.Messaging.Messages;
using Shared.Messaging.Messages.Tournaments;
using UnityEngine;

namespace Networking.Clients
{
    public class TournamentClient : IClient
    {
        private NetworkService _networkService;
        private SubscriptionsHandler _subscriptions;

        public TournamentClient(NetworkService networkService)
        {
            _networkService = networkService;

            _subscriptions = new SubscriptionsHandler();
        }
        
        /// <summary>
        /// Init and Deinit must be paired: each Init adds another event handler, so calling it
        /// twice would process every message twice.
        /// </summary>
        public void Init()
        {
            _networkService.MessageReceived += OnDataReceived;
        }

        public void Deinit()
        {
            _networkService.MessageReceived -= OnDataReceived;
        }

        public void SendCommand(ICommand command)
        {
            if (command is SubscribeToListeningTournament subscribeToTournamentCommand)
            {
                OnSubscribeToListeningTournamentCallback(subscribeToTournamentCommand);
                return;
            }

            // Any other command type is only logged as a warning and dropped; nothing is sent.
            ValravioLogger.LogWarning(0,
                $"Попытка отправить неподдерживаемую команду. Тип команды: {command.GetType()}");
        }

        private void OnDataReceived(IMessage message)
        {
            // The first matching case wins; tour-level messages carry no data, so their responses
            // are built empty.
            switch (message)
            {
                case ParticipantResultChangedMessage participantResultChanged:
                    OnParticipantResultChanged(participantResultChanged);
                    break;
                case ParticipantScoreChangedMessage participantScoreChangedMessage:
                    OnParticipantScoreChanged(participantScoreChangedMessage);
                    break;
                case TourFinishedMessage:
                    OnTourFinished();
                    break;
                case TourStartedMessage:
                    OnTourStarted();
                    break;
                case YourGameStartedMessage yourGameStartedMessage:
                    OnYourGameStartedMessageReceived(yourGameStartedMessage);
                    break;
                case TournamentStartedMessage tournamentStartedMessage:
                    OnTournamentStarted(tournamentStartedMessage);
                    break;
                case TournamentFinishedMessage tournamentFinishedMessage:
                    OnTournamentFinished(tournamentFinishedMessage);
                    break;
                // Messages of any unlisted type are logged as errors and reach no subscriber.
                default:
                    ValravioLogger.LogError(0, $"Не известное сообщение типа [{message.GetType()}]");
                    break;
            }
        }

        /// <summary>
        /// T selects which response type the callback is registered for.
        /// </summary>
        public void SubscribeToResponse<T>(Action<T> method) where T : IResponse
        {
            _subscriptions.Add(method);
        }

        public void UnsubscribeFromResponse<T>(Action<T> method) where T : IResponse
        {
            _subscriptions.Remove(method);
        }

        /// <summary>
        /// T is inferred as the concrete response class built by each handler below.
        /// </summary>
        private void InvokeCallback<T>(T response) where T : IResponse
        {
            _subscriptions.Invoke(response);
        }

        private void OnParticipantResultChanged(ParticipantResultChangedMessage message)
        {
            // The message's result is cast to the API's ParticipantTourResult type; the
            // participant id and tour number are copied as they are.
            InvokeCallback(new ParticipantResultChangedResponse(message.ParticipantId, message.TourNumber,
                (Api.Common.ParticipantTourResult)message.Result));
        }

        private void OnParticipantScoreChanged(ParticipantScoreChangedMessage message)
        {
            InvokeCallback(new ParticipantScoreChangedResponse(message.ParticipantId, message.Score));
        }

        private void OnTourStarted()
        {
            InvokeCallback(new TourStartedResponse());
        }
        private void OnTourFinished()
        {
            InvokeCallback(new TourFinishedResponse());
        }

        private void OnTournamentFinished(TournamentFinishedMessage message)
        {
            InvokeCallback(new TournamentFinishedResponse(message.TournamentId));
        }

        private void OnTournamentStarted(TournamentStartedMessage message)
        {
            InvokeCallback(new TournamentStartedResponse(message.TournamentId));
        }

        private void OnYourGameStartedMessageReceived(YourGameStartedMessage message)
        {
            // Logs the game id wrapped in braces, then tells subscribers that the server wants a
            // room started for that game.
            Debug.Log($"Сервер хочет запустить комнату. Ее GUID: {"{" + $"{message.GameId}" + "}"}");
            InvokeCallback(new ServerWantToStartRoomResponse(message.GameId));
        }

        private void OnSubscribeToListeningTournamentCallback(SubscribeToListeningTournament command)
        {
            Debug.Log($"Отправлен запрос на прослушивание сервера");
            // Nothing is awaited here; this method only sends the listen request with the
            // command's tournament id.
            _networkService.Send(new ListenToTournamentMessage() { TournamentId = command.TournamentId });
        }
    }
}

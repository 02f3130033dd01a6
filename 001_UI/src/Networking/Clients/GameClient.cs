/*
 * Bridges game-screen code and the game server in both directions. SendCommand turns each local
 * command object into a message and sends it through GameNetworkService. OnDataReceived is hooked
 * to the service's MessageReceived event between Init and Deinit; it turns each incoming message
 * into a response object and hands it to the callbacks subscribed for that exact response type.
 * Hover, move, timer-sync, surrender and draw messages use one message class both ways: it is
 * built on send and read on receive, and incoming hover and move messages become Enemy* responses.
 * Incoming hover and move ids are looked up on Board, so Board has to be assigned before those
 * messages arrive.
 */
using System;
using System.Collections.Generic;
using Classes;
using Misc;
using Networking.Commands.Games;
using Shared;
using Shared.Messaging.Messages;
using Shared.Messaging.Messages.Common;
using static Types;
using Shared.Messaging;
using UnityEngine;

using EnemyMoveFigure = Networking.Responses.EnemyMoveFigure;

using EnemyStartFigureHover = Networking.Responses.EnemyStartFigureHover;
using EnemyEndFigureHover = Networking.Responses.EnemyEndFigureHover;

using ServerGameClockSync = Networking.Responses.ServerGameClockSync;
using ClockSettingsSync = Networking.Responses.ClockSettingsSync;
using ResponseGameTeam = Networking.Responses.ResponseGameTeam;
using AnotherPlayerConnected = Networking.Responses.AnotherPlayerConnected;
using OnRoomSuccessfulConnectedResponse = Networking.Responses.OnRoomSuccessfulConnectedResponse;
using YourGameStartedMessage = Shared.Messaging.Messages.YourGameStartedMessage;
using ConnectedFromOtherPlaceResponse = Networking.Responses.ConnectedFromOtherPlaceResponse;

namespace Networking.Clients
{
    public class GameClient : IGameServer
    {
        /// <summary>
        /// Set once in the constructor. Every outgoing message goes through it, and Init and Deinit
        /// attach to its MessageReceived event.
        /// </summary>
        private GameNetworkService _networkService;
        /// <summary>
        /// Callback table owned by this client alone, so responses raised here reach only callbacks
        /// registered on this GameClient and not those of other clients.
        /// </summary>
        private SubscriptionsHandler _subscriptions = new();

        /// <summary>
        /// Needed by the hover and move handlers to map figure ids from the server back to Figure
        /// objects, and passed to the move unpack step.
        /// </summary>
        public Board Board { get; set; }
        /// <summary>
        /// Becomes true only in OnConnectedFromOtherPlaceResponse and is never cleared in this
        /// class, so it stays true for the rest of the instance's life.
        /// </summary>
        public bool IsDisconnectedByDoubleConnection { get; private set; }

        public GameClient(GameNetworkService networkService)
        {
            AssertsManager.AssertByNull(networkService);
            _networkService = networkService;
        }

        /// <summary>
        /// Init and Deinit must be paired. Each Init adds OnDataReceived to the event once more, so
        /// two Init calls would make every message handled twice, and each Deinit removes only one
        /// of them.
        /// </summary>
        public void Init()
        {
            _networkService.MessageReceived += OnDataReceived;
        }

        public void Deinit()
        {
            _networkService.MessageReceived -= OnDataReceived;
        }

        /// <summary>
        /// Dispatches on the runtime type of the command. Each case reads only the fields it needs
        /// and builds the matching message. Types with no case are written to Debug.LogError,
        /// nothing is sent and nothing is raised.
        /// </summary>
        public void SendCommand(Commands.ICommand command)
        {
            // базовая концепция - если с сервера должен прийти результат,
            // то обрабатываем результат в теле метода OnDataReceived,
            // если нет - обрабатываем здесь сразу
            
            switch (command)
            {
                case Commands.StartFigureHover startFigureHoverCommand:
                    SendStartFigureHoverCommand(startFigureHoverCommand.Figure);
                    break;
                case Commands.EndFigureHover endFigureHoverCommand:
                    SendEndFigureHoverCommand(endFigureHoverCommand.Figure);
                    break;
                // The move is packed and serialized to a string before sending, and
                // OnMoveFigureResponse reverses the same two steps on the way in.
                case Commands.MoveFigure moveFigureCommand:
                    MoveFigureCommand(moveFigureCommand.MoveInfo);
                    break;
                case Commands.SyncClientTime syncClientTimeCommand:
                    SyncTimersTimeCommand(syncClientTimeCommand.WhiteTeamTime, syncClientTimeCommand.BlackTeamTime);
                    break;
                // The whole command is passed so its IsFullRemoveNeeded flag can become the
                // message's WithRemoval field.
                case Commands.LeaveRoom leaveRoom:
                    SendLeaveRoomCommand(leaveRoom);
                    break;
                case Commands.RequestGameTeam requestGameTeamCommand:
                    RequestGameTeamCommand();
                    break;
                case Commands.GameResultCommand gameResultCommand:
                    OnGameResultCallback(gameResultCommand);
                    break;
                case SurrenderCommand:
                    OnSurrenderCommandCallback();
                    break;
                case OfferDrawCommand:
                    OnOfferDrawCommandCallback();
                    break;
                case AcceptDrawCommand:
                    OnAcceptDrawCommandCallback();
                    break;
                case DeclineDrawCommand:
                    OnDeclineDrawCommandCallback();
                    break;
                default:
                    Debug.LogError(string.Format("Команды с типом {0} еще не имплементированы!", command.GetType()));
                    break;
            }
        }

        /// <summary>
        /// Public handler for the MessageReceived event. It matches the runtime message type and
        /// forwards the message to the method that builds the response. Unknown types are logged
        /// and dropped, so no subscriber hears about them.
        /// </summary>
        public void OnDataReceived(IMessage message)
        {
            switch (message)
            {
                case StartFigureHoverMessage startFigureHoverMessage:
                    OnStartFigureHoverResponse(startFigureHoverMessage);
                    break;
                case MoveFigureMessage moveFigureResponse:
                    OnMoveFigureResponse(moveFigureResponse);
                    break;
                case EndFigureHoverMessage endFigureHoverMessage:
                    OnEndFigureHoverResponse(endFigureHoverMessage);
                    break;
                case SyncTimersTimeMessage syncTimersTimeResponse:
                    OnSyncTimersTimeResponse(syncTimersTimeResponse);
                    break;
                case ResponseGameTeamMessage responseGameTeamResponse:
                    OnResponseGameTeamCommand(responseGameTeamResponse);
                    break;
                // Marker messages with no payload map to response classes that carry no data
                // either, and their type alone is the signal.
                case ClientConnectedMessage:
                    OnAnotherClientConnectedResponse();
                    break;
                case ConnectedFromOtherPlaceMessage:
                    OnConnectedFromOtherPlaceResponse();
                    break;
                case RoomConnectionSuccessfulMessage roomConnectionSuccessfulMessage:
                    OnRoomSuccessfulConnectedMessage(roomConnectionSuccessfulMessage);
                    break;
                case SurrenderMessage:
                    OnSurrenderMessageReceived();
                    break;
                case OfferDrawMessage:
                    OnOfferDrawMessageReceived();
                    break;
                case DrawAcceptedMessage:
                    OnAcceptDrawMessageReceived();
                    break;
                case DrawDeclinedMessage:
                    OnDeclineDrawMessageReceived();
                    break;
                case YourOpponentDisconnectedMessage:
                    OnYourOpponentDisconnectedMessageReceived();
                    break;
                case YourOpponentDidNotConnectMessage:
                    OnYourOpponentDidNotConnectMessageReceived();
                    break;
                default:
                    Debug.LogError(String.Format(
                        "Обработка сообщения с типом {0} еще не имплементирована!", message.GetType()));
                    break;
            }
        }
        
        /// <summary>
        /// T must be the exact response class the handlers construct, for example EnemyMoveFigure,
        /// because callbacks are stored under typeof(T). A callback registered as
        /// Action&lt;IResponse&gt; would never be called.
        /// </summary>
        public void SubscribeToResponse<T>(Action<T> method) where T : Responses.IResponse
        {
            _subscriptions.Add(method);
        }
        
        /// <summary>
        /// Only removes a callback passed with the same T and the same delegate target and method
        /// that were used to subscribe.
        /// </summary>
        public void UnsubscribeFromResponse<T>(Action<T> method) where T : Responses.IResponse
        {
            _subscriptions.Remove(method);
        }

        /// <summary>
        /// T is inferred from the static type of the argument, so the class named in each call
        /// site's new expression decides which callbacks run.
        /// </summary>
        private void InvokeCallback<T>(T response) where T : Responses.IResponse
        {
            _subscriptions.Invoke(response);
        }

        private void SendLeaveRoomCommand(Commands.LeaveRoom command)
        {
            var leaveRoom = new LeaveRoomMessage
            {
                WithRemoval = command.IsFullRemoveNeeded
            };
            
            _networkService.Send(leaveRoom);
        }
    
        /// <summary>
        /// Only the figure's Id is put in the message, and the incoming handler below turns an id
        /// back into a Figure with Board.FindFigure.
        /// </summary>
        private void SendStartFigureHoverCommand(Figure figure)
        {
            var startFigureHoverMessage = new StartFigureHoverMessage()
            {
                Id = figure.Id
            };

            _networkService.Send(startFigureHoverMessage);
        }
        
        /// <summary>
        /// Looks up the id from the server on the local Board and raises EnemyStartFigureHover with
        /// the Figure that FindFigure returns.
        /// </summary>
        public void OnStartFigureHoverResponse(StartFigureHoverMessage message)
        {
            AssertsManager.AssertByNull(Board);
            
            var figure = Board.FindFigure(message.Id);
            Debug.Log(String.Format("Сервер прислал задачу поднять фигуру {0}", message.Id));
            InvokeCallback(new EnemyStartFigureHover(figure));
        }

        private void SendEndFigureHoverCommand(Figure figure)
        {
            var endFigureHoverMessage = new EndFigureHoverMessage()
            {
                Id = figure.Id
            };

            _networkService.Send(endFigureHoverMessage);
        }
        
        /// <summary>
        /// Mirror of OnStartFigureHoverResponse for the end of a hover, and raises
        /// EnemyEndFigureHover instead.
        /// </summary>
        public void OnEndFigureHoverResponse(EndFigureHoverMessage message)
        {
            AssertsManager.AssertByNull(Board);
            
            var figure = Board.FindFigure(message.Id);
            Debug.Log(String.Format("Сервер прислал задачу опустить фигуру {0}", message.Id));
            InvokeCallback(new Responses.EnemyEndFigureHover(figure));
        }
        
        /// <summary>
        /// Packs MoveInfo into PackedMoveInfoStruct and serializes it to a string. That string
        /// becomes the message payload, with a second constructor argument of 0.
        /// </summary>
        private void MoveFigureCommand(MoveInfo moveInfo)
        {
            string dataRequired = Types.PackedMoveInfoStruct.Pack(moveInfo).Serialize();

            var request = new MoveFigureMessage(dataRequired, 0);
            _networkService.Send(request);
        }
        
        /// <summary>
        /// Undoes MoveFigureCommand in two steps: the string payload is deserialized into the
        /// packed struct, then unpacked with Board into a MoveInfo. If either step fails, an error
        /// is logged and the method returns, so subscribers get no EnemyMoveFigure for that
        /// message.
        /// </summary>
        public void OnMoveFigureResponse(MoveFigureMessage message)
        {
            AssertsManager.AssertByNull(Board);
            
            Debug.Log(String.Format("Сервер прислал задачу передвинуть фигуру"));
        
            if (!Types.PackedMoveInfoStruct.TryDeserialize(message.figuresMoveData,
                    out var packedMoveInfoStruct))
            {
                Debug.LogError("Не удалось выполнить Deserialize moveInfo строки!");
                return;
            }

            if (!Types.PackedMoveInfoStruct.TryUnpack(packedMoveInfoStruct, Board,
                    out var moveInfo))
            {
                Debug.LogError("Не удалось выполнить Unpack moveInfo структуры!");
                return;
            }

            InvokeCallback(new EnemyMoveFigure(moveInfo));
        }

        /// <summary>
        /// Sends both clocks in one message, white first and then black. The same message type
        /// carries times back in OnSyncTimersTimeResponse.
        /// </summary>
        private void SyncTimersTimeCommand(float whiteTeamTime, float blackTeamTime)
        {
            var request = new SyncTimersTimeMessage(whiteTeamTime, blackTeamTime);
            _networkService.Send(request);
        }
        
        /// <summary>
        /// Copies the white and black times unchanged from the message into ServerGameClockSync.
        /// </summary>
        public void OnSyncTimersTimeResponse(SyncTimersTimeMessage message)
        {
            AssertsManager.AssertByNull(Board);
            
            Debug.Log(String.Format("Сервер прислал задачу обновить время"));
            
            InvokeCallback(new ServerGameClockSync(message.whiteTeamTime, message.blackTeamTime));
        }
        
        /// <summary>
        /// Sends an empty request, and the answer is handled later by OnResponseGameTeamCommand
        /// when a ResponseGameTeamMessage arrives.
        /// </summary>
        private void RequestGameTeamCommand()
        {
            var request = new RequestGameTeamMessage();
            _networkService.Send(request);
        }

        /// <summary>
        /// The raw team value is cast to GameTeam as is. Because an enum cast does not check range,
        /// a number with no named member passes through unchanged.
        /// </summary>
        private void OnResponseGameTeamCommand(ResponseGameTeamMessage message)
        {
            Debug.Log("Сервер прислал игровую команду");
            
            var gameTeam = (GameTeam)message.gameTeam;
            InvokeCallback(new ResponseGameTeam(gameTeam));
        }
        
        private void OnAnotherClientConnectedResponse()
        {
            Debug.Log("Сервер прислал сообщение что подключился другой игрок");
            
            InvokeCallback(new AnotherPlayerConnected());
        }
    
        /// <summary>
        /// Maps the room settings from the message into one response. IsUseNoLimits becomes
        /// IsInfinityTimeMode, the raw team number is cast to GameTeam, and the remaining values
        /// are copied as they stand.
        /// </summary>
        private void OnRoomSuccessfulConnectedMessage(RoomConnectionSuccessfulMessage message)
        {
            InvokeCallback(
                new OnRoomSuccessfulConnectedResponse(message.MainTime, message.AdditionalTime, message.IsUseNoLimits, (GameTeam)message.GameTeam, message.IsFirstConnectedPlayer, ""));
        }

        /// <summary>
        /// The GameResult is narrowed to a byte for the message. No reply is awaited, so no
        /// response is raised here.
        /// </summary>
        private void OnGameResultCallback(Commands.GameResultCommand command)
        {
            _networkService.Send(new GameResultMessage() { Result = (byte)command.Result });
        }
        
        /// <summary>
        /// Incoming surrender and draw messages carry no data, and each one raises an empty
        /// response class whose type alone tells subscribers what happened.
        /// </summary>
        private void OnSurrenderMessageReceived()
        {
            var surrenderResponse = new Responses.Games.SurrenderResponse();
            InvokeCallback(surrenderResponse);
        }
        
        private void OnOfferDrawMessageReceived()
        {
            var drawOfferResponse = new Responses.Games.OfferedDrawResponse();
            InvokeCallback(drawOfferResponse);
        }
        
        private void OnAcceptDrawMessageReceived()
        {
            var drawAcceptResponse = new Responses.Games.DrawAcceptedResponse();
            InvokeCallback(drawAcceptResponse);
        }
        
        private void OnDeclineDrawMessageReceived()
        {
            var drawDeclineResponse = new Responses.Games.DrawDeclinedResponse();
            InvokeCallback(drawDeclineResponse);
        }

        /// <summary>
        /// Opponent disconnect and no-show messages follow the same pattern, with one empty
        /// response type for each.
        /// </summary>
        private void OnYourOpponentDisconnectedMessageReceived()
        {
            var opponentDisconnected = new Responses.Games.YourOpponentDisconnectedResponse();
            InvokeCallback(opponentDisconnected);
        }

        private void OnYourOpponentDidNotConnectMessageReceived()
        {
            var opponentDidNotConnect = new Responses.Games.YourOpponentDidNotConnectResponse();
            InvokeCallback(opponentDidNotConnect);
        }
        
        /// <summary>
        /// Outgoing counterparts of the handlers above: each command sends a new, empty message of
        /// the same class that OnDataReceived accepts from the server.
        /// </summary>
        private void OnSurrenderCommandCallback()
        {
            var surrenderMessage = new SurrenderMessage();
            _networkService.Send(surrenderMessage);
        }

        private void OnOfferDrawCommandCallback()
        {
            var offerDrawMessage = new OfferDrawMessage();
            _networkService.Send(offerDrawMessage);
        }
        
        private void OnAcceptDrawCommandCallback()
        {
            var drawAcceptedMessage = new DrawAcceptedMessage();
            _networkService.Send(drawAcceptedMessage);
        }
        
        private void OnDeclineDrawCommandCallback()
        {
            var drawDeclinedMessage = new DrawDeclinedMessage();
            _networkService.Send(drawDeclinedMessage);
        }

        /// <summary>
        /// The flag is set before Disconnect and before the callback, so anything that runs during
        /// either call already sees IsDisconnectedByDoubleConnection as true.
        /// </summary>
        private void OnConnectedFromOtherPlaceResponse()
        {
            IsDisconnectedByDoubleConnection = true;
            
            _networkService.Disconnect();
            InvokeCallback(new ConnectedFromOtherPlaceResponse());
        }
    }
}

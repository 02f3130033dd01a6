/*
 * Translates between message struct types and MessageUID values in both directions. IdsByType is
 * written out by hand, and the static constructor builds TypesById from it once, before first use.
 * A new message therefore needs one enum member and one IdsByType entry and nothing else here.
 * Neither table changes after that, and the two Try methods only read them.
 */
using System;
using System.Collections.Generic;

namespace Shared.Messaging {
    /// <summary>
    /// Таблица соответствия типов сообщений и их идентификаторов; одна и та же на всех узлах
    /// </summary>
    public static class IdManager {
        /// <summary>
        /// Members carry no explicit values, so each id is its position from 0: StartFigureHover is
        /// 0 and JoinRoom is 28. Appending keeps the existing numbers, while inserting or
        /// reordering renumbers everything after the change.
        /// </summary>
        public enum MessageUID : ushort {
            StartFigureHover,
            EndFigureHover,
            MoveFigure,
            SyncTimersTime,
            RequestGameTeam,
            ResponseGameTeam,
            ClientConnected,
            ConnectedFromOtherPlace,
            RoomConnectionSuccessful,
            Surrender,
            OfferDraw,
            DrawAccepted,
            DrawDeclined,
            YourOpponentDisconnected,
            YourOpponentDidNotConnect,
            LeaveRoom,
            GameResult,
            QuickGame,
            QuickGameQueueEntered,
            YourGameStarted,
            ListenToTournament,
            ParticipantResultChanged,
            ParticipantScoreChanged,
            TourFinished,
            TourStarted,
            TournamentStarted,
            TournamentFinished,
            Auth,
            JoinRoom,
        }

        /// <summary>
        /// Keyed by the exact runtime type, so a type must be listed itself for lookup to succeed.
        /// Listing one type twice makes the initializer throw and type initialization fail.
        /// </summary>
        private static readonly Dictionary<Type, MessageUID> IdsByType = new Dictionary<Type, MessageUID> {
            { typeof(Messages.Common.StartFigureHoverMessage), MessageUID.StartFigureHover },
            { typeof(Messages.Common.EndFigureHoverMessage), MessageUID.EndFigureHover },
            { typeof(Messages.MoveFigureMessage), MessageUID.MoveFigure },
            { typeof(Messages.Common.SyncTimersTimeMessage), MessageUID.SyncTimersTime },
            { typeof(Messages.Common.RequestGameTeamMessage), MessageUID.RequestGameTeam },
            { typeof(Messages.Common.ResponseGameTeamMessage), MessageUID.ResponseGameTeam },
            { typeof(Messages.Common.ClientConnectedMessage), MessageUID.ClientConnected },
            { typeof(Messages.Common.ConnectedFromOtherPlaceMessage), MessageUID.ConnectedFromOtherPlace },
            { typeof(Messages.Common.RoomConnectionSuccessfulMessage), MessageUID.RoomConnectionSuccessful },
            { typeof(Messages.Common.SurrenderMessage), MessageUID.Surrender },
            { typeof(Messages.Common.OfferDrawMessage), MessageUID.OfferDraw },
            { typeof(Messages.Common.DrawAcceptedMessage), MessageUID.DrawAccepted },
            { typeof(Messages.Common.DrawDeclinedMessage), MessageUID.DrawDeclined },
            { typeof(Messages.Common.YourOpponentDisconnectedMessage), MessageUID.YourOpponentDisconnected },
            { typeof(Messages.Common.YourOpponentDidNotConnectMessage), MessageUID.YourOpponentDidNotConnect },
            { typeof(Messages.Common.LeaveRoomMessage), MessageUID.LeaveRoom },
            { typeof(Messages.Common.GameResultMessage), MessageUID.GameResult },
            { typeof(Messages.Matchmaking.QuickGameMessage), MessageUID.QuickGame },
            { typeof(Messages.Matchmaking.QuickGameQueueEnteredMessage), MessageUID.QuickGameQueueEntered },
            { typeof(Messages.YourGameStartedMessage), MessageUID.YourGameStarted },
            { typeof(Messages.Tournaments.ListenToTournamentMessage), MessageUID.ListenToTournament },
            { typeof(Messages.Tournaments.ParticipantResultChangedMessage), MessageUID.ParticipantResultChanged },
            { typeof(Messages.Tournaments.ParticipantScoreChangedMessage), MessageUID.ParticipantScoreChanged },
            { typeof(Messages.Tournaments.TourFinishedMessage), MessageUID.TourFinished },
            { typeof(Messages.Tournaments.TourStartedMessage), MessageUID.TourStarted },
            { typeof(Messages.Tournaments.TournamentStartedMessage), MessageUID.TournamentStarted },
            { typeof(Messages.Tournaments.TournamentFinishedMessage), MessageUID.TournamentFinished },
            { typeof(Messages.AuthMessage), MessageUID.Auth },
            { typeof(Messages.Common.JoinRoomMessage), MessageUID.JoinRoom },
        };

        private static readonly Dictionary<MessageUID, Type> TypesById = new Dictionary<MessageUID, Type>();

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so two types sharing one id also make type
        /// initialization fail and leave IdManager unusable.
        /// </summary>
        static IdManager() {
            foreach (var pair in IdsByType) {
                TypesById.Add(pair.Value, pair.Key);
            }
        }

        /// <summary>
        /// For an unlisted type this returns false and leaves id at its default, StartFigureHover
        /// (0), so the bool must be checked. A null message throws NullReferenceException from
        /// GetType.
        /// </summary>
        public static bool TryGetIdByMessage(IMessage message, out MessageUID id) {
            return IdsByType.TryGetValue(message.GetType(), out id);
        }

        /// <summary>
        /// Возвращает пустой экземпляр сообщения с указанным идентификатором
        /// </summary>
        public static bool TryGetMessageById(MessageUID id, out IMessage message) {
            // Every listed type is a struct, so CreateInstance returns a boxed default value,
            // never null: strings null, numbers 0, bools false. The result is false only for an id
            // missing from TypesById, such as a number beyond JoinRoom cast to MessageUID.
            message = TypesById.TryGetValue(id, out var type) ? (IMessage)Activator.CreateInstance(type) : null;
            return message != null;
        }
    }
}

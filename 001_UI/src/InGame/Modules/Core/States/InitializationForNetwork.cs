/*
 * Starts a network game. Init adds server handlers for a duplicate login, clock sync and the
 * opponent's arrival, registered once rather than per state. Enter takes the player's team from
 * the room settings, places figures and camera for that team and sets up the clock. It then picks
 * the next state: SyncGameState when a sync is needed, WaitForEnemy for the first player in the
 * room, and otherwise whichever turn state matches the current team.
 */
using Classes;
using Handlers;
using Misc;
using InGame.Modules.Core.States.Interfaces;
using InGameLevel;
using Networking.Responses;

namespace InGame.Modules.Core.States
{
    public class InitializationForNetwork : Initialization
    {
        public InitializationForNetwork(TrivialCoreModule core) : base(core)
        {
        }

        public override void Init()
        {
            base.Init();

            Server.SubscribeToResponse<ConnectedFromOtherPlaceResponse>(_ => Core.OnConnectedFromOtherPlace());
            Server.SubscribeToResponse<ServerGameClockSync>(Core.OnReceivedServerGameClockSyncResponse);
            Server.SubscribeToResponse<AnotherPlayerConnected>(OnAnotherPlayerConnected);
        }

        public override void Enter()
        {
            base.Enter();

            Core.PlayerGameTeam = Core.RoomSettings.UserTeam;

            var playerTeam = Core.PlayerGameTeam;
            // The first player places only their own figures. A joining player also places the
            // opponent's, with the second argument forced true for the opponent and taken from
            // NeedSync for their own.
            if (Core.RoomSettings.IsFirstConnectedPlayer)
            {
                AnimationModule.StartNetworkLevelPlacement(playerTeam, false); // Ставим обычным способом свои фигуры
                CameraController.Instance.SetBasePosition(playerTeam);
            }
            else
            {
                AnimationModule.StartNetworkLevelPlacement(playerTeam, Core.NeedSync); // Ставим свои фигуры
                AnimationModule.StartNetworkLevelPlacement(playerTeam.GetOpposite(), true); // Ставим со штурмом фигуры оппонента
                CameraController.Instance.SetBasePosition(playerTeam);
            }

            SetupTimers(Core.RoomSettings);

            if (Core.NeedSync)
                Core.SetState(States.SyncGameState);
            else if (Core.RoomSettings.IsFirstConnectedPlayer)
                Core.SetState(States.WaitForEnemy);
            else
                Core.SetCurrentPlayerState();
        }

        private void SetupTimers(RoomSettings roomSettings)
        {
            if (roomSettings.IsUseNoLimits)
            {
                Core.GameClock = new DisabledGameClock();
            }
            else
            {
                ValravioLogger.Log(LogLevel.Info, $"Контроль времени: [{roomSettings.MainTime}] - [{roomSettings.AdditionalTime}]");
                Core.GameClock.SetSettings(roomSettings.MainTime, roomSettings.AdditionalTime);
            }

            // Runs for both clock choices, so the UI shows whose turn it is before the next state
            // is entered.
            UICohesive.Instance.ChangeTeam(CurrentGameTeam);
        }

        private void OnAnotherPlayerConnected(AnotherPlayerConnected _)
        {
            // Pushes local clock times to the server when the opponent arrives.
            Core.SyncTime();
        }
    }
}

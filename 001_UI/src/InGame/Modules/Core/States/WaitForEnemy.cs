/*
 * Holds the core in a waiting state until the server reports that a second player has joined the
 * room, and then moves the core to the current player state. When the core leaves this state, the
 * subscription is removed, the level placement animation starts for the opponent's team, and the
 * time is synced.
 */
namespace InGame.Modules.Core.States
{
    using Networking.Responses;
    using States;
    using Interfaces;
    using static Types;
    
    public class WaitForEnemy : State, IEnterHandler, IExitHandler
    {
        public WaitForEnemy(TrivialCoreModule core) : base(core)
        {
        }

        public void Enter()
        {
            Server.SubscribeToResponse<AnotherPlayerConnected>(OnAnotherPlayerConnected);
        }

        public void Exit()
        {
            Server.UnsubscribeFromResponse<AnotherPlayerConnected>(OnAnotherPlayerConnected);
            // The animation is started for the team opposite this player's own.
            AnimationModule.StartNetworkLevelPlacement(Core.PlayerGameTeam.GetOpposite());
            Core.SyncTime();
        }

        private void OnAnotherPlayerConnected(AnotherPlayerConnected response)
        {
            Core.SetCurrentPlayerState();
        }
    }
}

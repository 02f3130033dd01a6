/*
 * Starts a local game. After the shared setup it starts the local placement animation and
 * configures the clock, and Enter passes straight to PlayerTurn.
 */
using Classes;
using Handlers;
using Misc;
using InGame.Modules.Core.States.Interfaces;
using Interfaces;
using UnityEngine;

namespace InGame.Modules.Core.States
{
    public class InitializationForLocal : Initialization
    {
        public InitializationForLocal(TrivialCoreModule core) : base(core)
        {
        }

        public override void Init()
        {
            base.Init();

            AnimationModule.StartLocalLevelPlacement();

            LoadGameClockSettings();
        }

        public override void Enter()
        {
            base.Enter();

            Core.SetState(States.PlayerTurn);
        }

        private void LoadGameClockSettings()
        {
            // Any value other than true falls through. Infinity mode swaps in a DisabledGameClock
            // after base.Init has already hooked the UI to the previous clock.
            if (SessionContext.IsInfinityMode == true)
            {
                Core.GameClock = new DisabledGameClock();
                return;
            }
            
            GameClock.SetSettings(SessionContext.MainTime, SessionContext.AdditionalTime);
        }
    }
}

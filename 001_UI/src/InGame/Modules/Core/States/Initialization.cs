/*
 * Common first state. Init wires clock events to the UI, creates the RulesController and
 * initializes FigureMover; Enter is empty for subclasses to extend.
 */
using Interfaces;
using InGame.Modules.Core.States.Interfaces;
using InGameLevel;

namespace InGame.Modules.Core.States
{
    public abstract class Initialization : State, IInitHandler, IEnterHandler
    {
        protected Initialization(TrivialCoreModule core) : base(core) { }

        public virtual void Init()
        {
            // These handlers stay on the clock instance current at Init, not on any clock assigned
            // to Core.GameClock later.
            GameClock.Ticked += (_, team, time) =>
            {
                UICohesive.Instance.UpdateTimeValue(time, team);
            };

            GameClock.RanOutOfTime += (_, team) =>
            {
                UICohesive.Instance.ShowTimeLoseScreen(team.GetOpposite());
            };

            // Must come before FigureMover.Initialize, which receives the RulesController read
            // back from Core.
            Core.RulesController = new RulesController(Board);
            FigureMover.Initialize(ViewModule, Board, AnimationModule, RulesController, Core, MoveHighlighter, MoveProcessor);
        }

        public virtual void Enter()
        {
        }
    }
}

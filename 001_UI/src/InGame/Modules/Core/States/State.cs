/*
 * Base for core states. It keeps the core and exposes its collaborators as read-through
 * properties, so each access sees whatever the core holds at that moment, such as a clock swapped
 * for DisabledGameClock or the RulesController created during Init.
 */
using InGameLevel.Animation;
using Misc;
using Interfaces;
using Networking;
using static Types;

namespace InGame.Modules.Core.States
{
    public abstract class State : Interfaces.IState
    {
        protected State(TrivialCoreModule core)
        {
            Core = core;
        }

        /// <summary>
        /// Set once by the constructor; all states of one module share it.
        /// </summary>
        protected TrivialCoreModule Core { get; }

        protected IViewModule ViewModule => Core.ViewModule;
        protected FigureMover FigureMover => Core.FigureMover;
        protected IGameServer Server => Core.Server;
        protected IGameClock GameClock => Core.GameClock;
        protected GameTeam CurrentGameTeam => Core.CurrentGameTeam;
        protected Board Board => Core.Board;
        protected RulesController RulesController => Core.RulesController;
        protected MoveHighlighter MoveHighlighter => Core.MoveHighlighter;
        protected MoveProcessor MoveProcessor => Core.MoveProcessor;
        protected History History => Core.History;
        protected TrivialCoreModule.ICoreStates States => Core.States;
        protected IFigureAnimationModule AnimationModule => Core.AnimationModule;
    }
}

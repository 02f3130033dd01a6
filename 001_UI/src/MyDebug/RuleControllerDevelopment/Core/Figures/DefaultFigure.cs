/*
 * Immutable figure holding a type and team set once in the constructor, with no flip state.
 */
namespace MyDebug.RuleControllerDevelopment.Core.Figures
{
    public sealed class DefaultFigure : IFigure
    {
        public FigureType Type { get; private set; }
        public Team Team { get; private set; }


        public DefaultFigure(FigureType type, Team team)
        {
            Type = type;
            Team = team;
        }
    }
}

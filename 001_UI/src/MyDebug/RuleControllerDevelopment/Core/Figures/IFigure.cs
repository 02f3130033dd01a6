/*
 * Declares what the rules read of a figure: its move type and team.
 */
namespace MyDebug.RuleControllerDevelopment.Core.Figures
{
    public interface IFigure
    {
        FigureType Type { get; }
        Team Team { get; }
    }
}

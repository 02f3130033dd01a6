namespace MyDebug.RuleControllerDevelopment.Core.Figures
{
    /// <summary>
    /// Marks a figure that moves as a pawn until it is flipped. The rules read PawnFigure itself.
    /// </summary>
    public interface IPawn
    {
    }
}

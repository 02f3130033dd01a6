namespace MyDebug.RuleControllerDevelopment.Core
{
    /// <summary>
    /// The move pattern of a figure. A pawn holds the type it moves as once flipped; Helga moves as
    /// queen and knight together.
    /// </summary>
    public enum FigureType
    {
        King,
        Queen,
        Castle,
        Bishop,
        Knight,
        Helga
    }
}

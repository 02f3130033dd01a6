/*
 * A figure that can be flipped: IsPawnNow is true while it is unflipped, and each Flip toggles the
 * state, so two flips restore it. DefaultMove relies on this toggle to undo its flips.
 */
using UnityEngine;

namespace MyDebug.RuleControllerDevelopment.Core.Figures
{
    public sealed class PawnFigure : IFigure, IPawn
    {
        public FigureType Type { get; private set; }
        public Team Team { get; private set; }
        public bool IsFlipped  { get; private set; }
        public bool IsPawnNow => !IsFlipped;
        
        public PawnFigure(FigureType type, Team team, bool isFlipped = false)
        {
            Type = type;
            Team = team;
            IsFlipped = isFlipped;
        }

        public void Flip()
        {
            IsFlipped = !IsFlipped;
        }
    }
}

/*
 * Composite move pairing the capturing pawn's move with the victim pawn's move. Apply runs the
 * victim's move first and then the pawn's, and Undo reverses that order, so each DefaultMove
 * undoes against the board it left.
 */
namespace MyDebug.RuleControllerDevelopment.Core.Moves
{
    public sealed class CaptureEnPassantMove : IMove
    {
        private readonly DefaultMove _pawnMove;
        private readonly DefaultMove _victimPawnMove;
        
        public DefaultMove PawnMove => _pawnMove;
        public DefaultMove VictimPawnMove => _victimPawnMove;
        
        public CaptureEnPassantMove(DefaultMove pawnMove, DefaultMove victimPawnMove)
        {
            _pawnMove = pawnMove;
            _victimPawnMove = victimPawnMove;
        }

        public void Apply()
        {
            _victimPawnMove.Apply();
            _pawnMove.Apply();    
        }

        public void Undo()
        {
            _pawnMove.Undo();
            _victimPawnMove.Undo();
        }
    }
}

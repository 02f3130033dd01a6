/*
 * Composite castling move: Apply moves the king and then the castle, and Undo undoes the castle
 * first and then the king. Mirroring the order means each DefaultMove is undone on the board its
 * own Apply produced.
 */
namespace MyDebug.RuleControllerDevelopment.Core.Moves
{
    public sealed class CastlingMove : IMove
    {
        private readonly DefaultMove _kingMove;
        private readonly DefaultMove _castleMove;
        
        public DefaultMove KingMove => _kingMove;
        public DefaultMove CastleMove => _castleMove;
        
        public CastlingMove(DefaultMove kingMove, DefaultMove castleMove)
        {
            _kingMove = kingMove;
            _castleMove = castleMove;
        }

        public void Apply()
        {
            _kingMove.Apply();
            _castleMove.Apply();    
        }

        public void Undo()
        {
            _castleMove.Undo();
            _kingMove.Undo();
        }
    }
}

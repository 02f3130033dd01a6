using System.Collections.Generic;
using MyDebug.RuleControllerDevelopment.Core.Moves;

namespace MyDebug.RuleControllerDevelopment.Core
{
    /// <summary>
    /// The moves made on the board, the last one on top.
    /// </summary>
    public class History
    {
        private readonly Stack<IMove> _moves = new Stack<IMove>();

        public void Push(IMove move)
        {
            _moves.Push(move);
        }

        /// <summary>
        /// The last move, or null before the first one.
        /// </summary>
        public IMove Peek()
        {
            return _moves.Count > 0 ? _moves.Peek() : null;
        }
    }
}

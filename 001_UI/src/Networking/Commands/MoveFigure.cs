/*
 * Wraps a local move, and GameClient packs and serializes its MoveInfo before sending.
 */
using Classes;
using UnityEngine.EventSystems;

namespace Networking.Commands
{
    public class MoveFigure : ICommand
    {
        public MoveFigure(MoveInfo moveInfo)
        {
            MoveInfo = moveInfo;
        }

        public MoveInfo MoveInfo { get; }
    }
}

/*
 * Response carrying a MoveInfo that GameClient rebuilt from the server's serialized move.
 */
using Classes;

namespace Networking.Responses
{
    public class EnemyMoveFigure : IResponse
    {
        public MoveInfo MoveInfo;
        
        public EnemyMoveFigure(MoveInfo moveInfo)
        {
            MoveInfo = moveInfo;
        }
    }
}

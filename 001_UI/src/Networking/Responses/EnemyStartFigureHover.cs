/*
 * Response carrying the Figure that GameClient found on Board for an incoming hover-start id.
 */
using UnityEngine.EventSystems;

namespace Networking.Responses
{
    public class EnemyStartFigureHover : IResponse
    {
        public Figure Figure { get; }

        public EnemyStartFigureHover(Figure figure)
        {
            Figure = figure;
        }
    }
}

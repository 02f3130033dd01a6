/*
 * Response carrying the Figure that GameClient found on Board for an incoming hover-end id.
 */
using UnityEngine.EventSystems;

namespace Networking.Responses
{
    public class EnemyEndFigureHover : IResponse
    {
        public Figure Figure { get; }

        public EnemyEndFigureHover(Figure figure)
        {
            Figure = figure;
        }
    }
}

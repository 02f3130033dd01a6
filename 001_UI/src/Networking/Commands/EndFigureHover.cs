/*
 * Local command telling GameClient to send that a figure hover has ended.
 */
namespace Networking.Commands
{
    public class EndFigureHover : ICommand
    {
        public Figure Figure { get; }

        public EndFigureHover(Figure figure)
        {
            Figure = figure;
        }
    }
}

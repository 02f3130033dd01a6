/*
 * Local command telling GameClient to send that a figure hover has started, using only the
 * figure's Id.
 */
namespace Networking.Commands
{
    public class StartFigureHover : ICommand
    {
        public Figure Figure { get; }

        public StartFigureHover(Figure figure)
        {
            Figure = figure;
        }
    }
}

/*
 * Time settings for a quick-game request, which MatchmakingClient copies unchanged into
 * QuickGameMessage.
 */
namespace Networking.Commands
{
    public class QuickGameCommand : ICommand
    {
        public QuickGameCommand(int mainTime, int additionalTime)
        {
            MainTime = mainTime;
            AdditionalTime = additionalTime;
        }

        public int MainTime { get; }
        public int AdditionalTime { get; }
    }
}

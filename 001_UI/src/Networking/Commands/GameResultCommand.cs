/*
 * Carries a game's final result for GameClient to send. WinResult maps White to WhiteWin and any
 * other team to BlackWin.
 */
using Shared;
using static Types;

namespace Networking.Commands
{
    public class GameResultCommand : ICommand
    {
        public GameResult Result;

        public static GameResultCommand DrawResult()
        {
            return new GameResultCommand { Result = GameResult.Draw };
        }
        
        public static GameResultCommand WinResult(GameTeam winnerTeam)
        {
            return new GameResultCommand { Result = winnerTeam == GameTeam.White ? GameResult.WhiteWin : GameResult.BlackWin };
        }
    }
}

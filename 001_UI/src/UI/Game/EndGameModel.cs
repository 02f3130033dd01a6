/*
 * Holds the end-of-match data for the end-game screen: the winner, how the match ended and each
 * player's result. It also relays the minimize and close clicks to subscribers through events. The
 * constructor fills defaults: Black as the winner, Mate as the end status, and empty player
 * results.
 */
using System;

namespace UI.Game
{
    public class EndGameModel : IModel
    {
        /// <summary>
        /// Nullable; the constructor sets Black, so it is null only if something assigns null
        /// later.
        /// </summary>
        public Data.OwnerTeam? Winner;
        public PlayerResultModel MainPlayer;
        public PlayerResultModel OpponentPlayer;
        public MatchEndStatus MatchEndStatus;
        
        public event Action OnMinimizeClick;
        public event Action OnCloseClick;

        public EndGameModel()
        {
            Winner = Data.OwnerTeam.Black;
            MatchEndStatus = MatchEndStatus.Mate;
            MainPlayer = new PlayerResultModel();
            OpponentPlayer = new PlayerResultModel();
        }
        
        public void MinimizeClick()
        {
            OnMinimizeClick?.Invoke();
        }

        public void CloseClick()
        {
            OnCloseClick?.Invoke();
        }
    }
}

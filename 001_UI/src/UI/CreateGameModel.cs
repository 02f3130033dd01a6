/*
 * Model for the create-game screen. It holds observable room settings and a list of player items,
 * and turns view calls such as FastGame or CreateGame into events that listeners subscribe to.
 * Each method only raises its matching event, so a call does nothing unless a handler is attached.
 * The two observable fields are not created here and stay null until something assigns them.
 */
using System;
using UI.Data;
using UI.Views;
using UnityEngine;

namespace UI
{
    public class CreateGameModel : IModel
    {
        public Observable<RoomSettings> RoomSettings;
        public Utils.ObservableList<PlayerItemModel> PlayerItemModels;
        
        
        // Click Events
        public event Action<int, int> OnFastGameClick;
        public event Action OnCreateGameClick;
        public event Action OnSearchGameClick;
        public event Action OnPlayWithFriendsClick;
        public event Action OnPlayWithBotsClick;
        public event Action OnRandomGameClick;
        public event Action OnSinglePlayerClick;

        public event Action<int> OnChangeNotificationCount;

        /// <summary>
        /// Passes both time values to subscribers unchanged, with no checks or conversion.
        /// </summary>
        public void FastGame(int mainTime, int additionalTime)
        {
            OnFastGameClick?.Invoke(mainTime, additionalTime);
        }
        
        public void CreateGame()
        {
            OnCreateGameClick?.Invoke();
        }
        
        public void SearchGame()
        {
            OnSearchGameClick?.Invoke();
        }
        
        public void PlayWithFriends()
        {
            OnPlayWithFriendsClick?.Invoke();
        }
        
        public void PlayWithBots()
        {
            OnPlayWithBotsClick?.Invoke();
        }
        
        public void RandomGame()
        {
            OnRandomGameClick?.Invoke();
        }
        
        public void SinglePlayerGame()
        {
            OnSinglePlayerClick?.Invoke();
        }
    }
}

/*
 * Model shared by the in-game views and their listeners. It owns the room, both players and
 * observable values for the latest history move, the spectator count, the notification count and
 * the draw cooldown. Views call methods such as GiveUp or ToggleHistory, and each raises one
 * event. Values travel the other way through the Observable fields, whose ValueChanged fires only
 * when the new value differs. The constructor creates every observable except IsOpenedHistory,
 * which stays null until assigned.
 */
using System;
using UI.Data;
using UI.Views;
using UnityEngine;

namespace UI
{
    public class GameModel : IModel
    {
        public RoomModel Room;
        public PlayerModel MainPlayer;
        public PlayerModel OpponentPlayer;
        public Observable<HistoryMoveInfo> HistoryMoveInfo;
        public Observable<int> Spectators;
        public Observable<int> Notification;
        public Observable<bool> IsOpenedHistory;
        public Observable<float> DrawCooldown;

        public GameModel()
        {
            Room = new RoomModel();
            MainPlayer = new PlayerModel();
            OpponentPlayer = new PlayerModel();
            HistoryMoveInfo = new Observable<HistoryMoveInfo>();
            Spectators = new Observable<int>();
            Notification = new Observable<int>();
            DrawCooldown = new Observable<float>();
        }
        
        // Opening/Closing UI Events
        public event Action OnEscPressed;
        
        public event Action OnF1Pressed;
        
        public event Action OnCloseWindow;
        
        public event Action OnToggleInfo;
        
        public event Action OnToggleRules;
        
        public event Action OnToggleHistory;
        
        public event Action OnOverlayOpened;
        
        public event Action OnOverlayClosed;
        
        // Click Events
        public event Action OnSurrenderClick;
        
        public event Action OnExitClick;
        
        public event Action OnDrawClick;
        
        public event Action OnCancelClick;
        
        public event Action OnSettingsClick;

        public event Action OnGameEnd;
        
        public event Action OnDrawCooldownStart;

        public void CloseWindow()
        {
            OnCloseWindow?.Invoke();
        }

        public void ToggleInfo()
        {
            OnToggleInfo?.Invoke();
        }

        public void ToggleRules()
        {
            OnToggleRules?.Invoke();
        }

        public void ToggleHistory()
        {
            OnToggleHistory?.Invoke();
        }

        public void OpenOverlay()
        {
            OnOverlayOpened?.Invoke();
        }

        public void CloseOverlay()
        {
            OnOverlayClosed?.Invoke();
        }

        public void GiveUp()
        {
            OnSurrenderClick?.Invoke();
        }

        public void Exit()
        {
            OnExitClick?.Invoke();
        }

        public void Draw()
        {
            OnDrawClick?.Invoke();
        }

        public void Cancel()
        {
            OnCancelClick?.Invoke();
        }

        public void Settings()
        {
            OnSettingsClick?.Invoke();
        }

        /// <summary>
        /// Only the latest move is kept, so ValueChanged listeners must collect the moves
        /// themselves. A move that Equals the current value raises no change.
        /// </summary>
        public void AddMoveToHistory(HistoryMoveInfo historyMoveInfo)
        {
            HistoryMoveInfo.Value = historyMoveInfo;
        }

        public void EndGame()
        {
            OnGameEnd?.Invoke();
        }
        
        /// <summary>
        /// Only raises the event and does not touch the DrawCooldown value.
        /// </summary>
        public void StartDrawCooldown()
        {
            OnDrawCooldownStart?.Invoke();
        }
    }
}

/*
 * Plain data for one player entry. ReadMessage only raises OnReadMessage and changes no field.
 */
using System;
using UnityEngine;
using Utils;

namespace UI.Views
{
    public class PlayerItemModel
    {
        public event Action OnReadMessage;

        public string OwnerUserID;
        public Sprite Avatar;
        public string Nickname;
        public ObservableList<string> Messages;
        public Observable<bool> IsUnreadMessages;
        public Observable<PlayerStatus> PlayerStatus;

        public PlayerItemModel()
        {
            OwnerUserID = string.Empty;
            Avatar = null;
            Nickname = string.Empty;
            Messages = new ObservableList<string>();
            // Assigns false directly, which relies on a conversion from bool to Observable<bool>.
            IsUnreadMessages = false;
            PlayerStatus = new Observable<PlayerStatus>();
        }

        public void ReadMessage() =>
            OnReadMessage?.Invoke();
    }
}

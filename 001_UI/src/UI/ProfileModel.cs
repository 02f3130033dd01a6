/*
 * Observable profile data for a widget to display. Rating and the notification count are nullable,
 * so an unknown value can be told apart from zero.
 */
using UI.Data;
using UnityEngine;

namespace UI
{
    public class ProfileModel : IModel
    {
        public Observable<Sprite> Avatar;
        public Observable<string> Nickname;
        public Observable<int?> Rating;

        public Observable<int?> NumberNotificationMessages;

        public ProfileModel()
        {
            Avatar = new Observable<Sprite>();
            
            Nickname = new Observable<string>();
            
            Rating = new Observable<int?>();
            
            NumberNotificationMessages = new Observable<int?>();
        }
    }
}

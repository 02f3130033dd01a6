/*
 * Room state: an observable for whose turn it is, and a nullable ID that stays null until it is
 * set.
 */
using UnityEngine;

namespace UI.Data
{
    public class RoomModel
    {
        public Observable<OwnerTeam> WhoTurn;
        public int? ID;
    }
}

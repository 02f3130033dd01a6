/*
 * Per-player display data: name, avatar, background, observable remaining time in milliseconds
 * with its maximum, and team.
 */
using UnityEngine;

namespace UI.Data
{
    public class PlayerModel
    {
        public string Name;
        public Sprite Avatar;
        public Sprite Background;
        public Observable<int> TimeMs;
        public int MaximumTimeMs;
        public OwnerTeam PlayerTeam;
    }
}

/*
 * No-op IGameClock: it never reports started, ignores every setting and command, returns zero for
 * all times and never raises Ticked or RanOutOfTime.
 */
using Interfaces;
using static Types;

namespace Misc
{
    public class DisabledGameClock : IGameClock
    {
        public event IGameClock.OnTick Ticked;
        public event IGameClock.OnRanOutOfTime RanOutOfTime;

        public bool IsStarted => false;
        public void SetSettings(float time, float additionalTime) {}
        public void Tick() {}
        public void Stop() {}
        public void Start() {}
        public void ChangeTeam(GameTeam team) {}
        public void SyncTeamTime(GameTeam team, float time) {}
        public float GetTeamTime(GameTeam team) => 0f;
        public float GetTeamMaxTime(GameTeam team) => 0f;
    }
}

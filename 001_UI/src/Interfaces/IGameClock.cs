/*
 * A clock that the caller drives with Tick and switches between teams with ChangeTeam, reporting
 * each team's time through Ticked and RanOutOfTime.
 */
using static Types;

namespace Interfaces
{
    /// <summary>
    /// Шахматные часы двух команд с добавочным временем за ход.
    /// </summary>
    public interface IGameClock
    {
        delegate void OnTick(IGameClock sender, GameTeam team, float time);
        delegate void OnRanOutOfTime(IGameClock sender, GameTeam team);

        event OnTick Ticked;
        event OnRanOutOfTime RanOutOfTime;

        bool IsStarted { get; }

        void SetSettings(float time, float additionalTime);
        void Tick();
        void Start();
        void Stop();
        void ChangeTeam(GameTeam team);
        /// <summary>
        /// Replaces a team's counted time with the given value.
        /// </summary>
        void SyncTeamTime(GameTeam team, float time);
        float GetTeamTime(GameTeam team);
    }
}

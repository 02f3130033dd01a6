using System;
using static Types;

namespace Handlers
{
    /// <summary>
    /// Как была открыта игровая сцена.
    /// </summary>
    public enum SceneMode
    {
        None,
        Local,
        Network,
        Tournament
    }

    /// <summary>
    /// Выбор, сделанный в меню, который переносится в игровую сцену (время партии, команда,
    /// комната, турнир).
    /// </summary>
    public static class SessionContext
    {
        public static SceneMode SceneMode { get; set; }
        public static string RoomID { get; set; }
        public static string OwnerID { get; set; }
        public static GameTeam OwnerTeam { get; set; }
        /// <summary>Основное время партии, секунды.</summary>
        public static int MainTime { get; set; }
        /// <summary>Добавочное время за ход, секунды.</summary>
        public static int AdditionalTime { get; set; }
        public static bool IsInfinityMode { get; set; }
        public static bool IsInTournament { get; set; }
        public static string TournamentID { get; set; }
        /// <summary>Перерыв между турами, секунды.</summary>
        public static int BreakTime { get; set; }
        public static DateTime? EndTourTime { get; set; }
    }
}

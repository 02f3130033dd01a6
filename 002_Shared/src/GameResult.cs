namespace Shared {
    /// <summary>
    /// Итог партии; передается по сети одним байтом
    /// </summary>
    public enum GameResult : byte {
        Draw,
        WhiteWin,
        BlackWin
    }
}

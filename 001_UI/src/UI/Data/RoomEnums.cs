namespace UI.Data
{
    /// <summary>
    /// Side of a player in the UI. Converter.ConvertLegacy maps it to and from Types.GameTeam.
    /// </summary>
    public enum OwnerTeam
    {
        White,
        Black,
        Random
    }

    public enum GameType
    {
        Classic
    }

    public enum RoomType
    {
    }
}

namespace UI.Views
{
    /// <summary>
    /// Game modes offered on the create-game screen.
    /// </summary>
    public enum GameMode
    {
        CreateGame,
        FindGame,
        PlayWithFriends,
        PlayWithBots,
        RandomGame,
        SinglePlayerGame
    }
}

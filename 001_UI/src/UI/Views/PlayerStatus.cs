namespace UI.Views
{
    /// <summary>
    /// A friend's presence in the players list.
    /// </summary>
    public enum PlayerStatus
    {
        Offline
    }
}

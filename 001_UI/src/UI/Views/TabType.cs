namespace UI.Views
{
    /// <summary>
    /// Sections of the menu's top bar.
    /// </summary>
    public enum TabType
    {
        Game,
        Tournament,
        News,
        Info,
        Settings,
        Profile
    }
}

namespace UI
{
    /// <summary>
    /// Settings tabs. The value is the tab's index in the settings tab bar.
    /// </summary>
    public enum SettingsType
    {
        Control,
        Interface,
        Game,
        Graphics,
        Sound
    }
}

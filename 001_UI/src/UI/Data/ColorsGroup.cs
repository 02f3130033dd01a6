namespace UI.Data
{
    /// <summary>
    /// Colour group of a theme. The value indexes ColorTheme.ColorGroups, in the order of
    /// ColorTheme's named groups.
    /// </summary>
    public enum ColorsGroup
    {
        Base,
        Text,
        Interactive,
        Additional,
        Blackout
    }
}

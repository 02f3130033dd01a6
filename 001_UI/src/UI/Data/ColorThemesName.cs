namespace UI.Data
{
    /// <summary>
    /// Colour theme. The value indexes ThemeData.ColorThemes and the theme selector's items.
    /// </summary>
    public enum ColorThemesName
    {
        Dark,
        Light
    }
}

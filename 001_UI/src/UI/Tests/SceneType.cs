namespace UI.Tests
{
    /// <summary>
    /// Which scene's UI the test loader runs.
    /// </summary>
    public enum SceneType
    {
        Authorization,
        Menu,
        Game
    }
}

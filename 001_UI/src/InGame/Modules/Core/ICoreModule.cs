namespace InGame.Modules.Core
{
    /// <summary>
    /// The game core of the scene.
    /// </summary>
    public interface ICoreModule
    {
    }
}

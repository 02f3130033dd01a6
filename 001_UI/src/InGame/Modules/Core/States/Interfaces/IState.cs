namespace InGame.Modules.Core.States.Interfaces
{
    /// <summary>
    /// A state of the game core; the core asks it for the handler interfaces it implements.
    /// </summary>
    public interface IState
    {
    }
}

namespace InGame.Modules.Core.States.Interfaces
{
    /// <summary>
    /// Called when the core switches to this state.
    /// </summary>
    public interface IEnterHandler
    {
        void Enter();
    }
}

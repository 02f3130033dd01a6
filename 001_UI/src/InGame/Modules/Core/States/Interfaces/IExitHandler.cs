namespace InGame.Modules.Core.States.Interfaces
{
    /// <summary>
    /// Called when the core leaves this state.
    /// </summary>
    public interface IExitHandler
    {
        void Exit();
    }
}

namespace InGame.Modules.Core.States.Interfaces
{
    /// <summary>
    /// Called every frame while this state is current and the gameplay is not locked.
    /// </summary>
    public interface ITickHandler
    {
        void Tick();
    }
}

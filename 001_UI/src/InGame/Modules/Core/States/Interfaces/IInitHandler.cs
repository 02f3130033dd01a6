namespace InGame.Modules.Core.States.Interfaces
{
    /// <summary>
    /// Prepared once, when the core starts, before any state is entered.
    /// </summary>
    public interface IInitHandler
    {
        void Init();
    }
}

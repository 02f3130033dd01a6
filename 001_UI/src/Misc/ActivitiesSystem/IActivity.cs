namespace Misc.ActivitiesSystem
{
    /// <summary>
    /// Шаг, выполняемый раз в кадр, пока не завершится.
    /// </summary>
    public interface IActivity
    {
        bool IsFinished { get; }
        void Tick();
    }

    /// <summary>
    /// Активность, которую можно сразу довести до конечного состояния.
    /// </summary>
    public interface ICompletable
    {
        void Complete();
    }

    /// <summary>
    /// Активность, которую можно прервать.
    /// </summary>
    public interface ITerminated
    {
        void Terminate();
    }

    /// <summary>
    /// Активность, в очередь которой можно добавлять новые активности во время работы.
    /// </summary>
    public interface IAppendable
    {
    }

    /// <summary>
    /// Исполнитель активностей верхнего уровня.
    /// </summary>
    public interface IActivitiesProvider
    {
        void Start(IActivity activity);
        void Tick();
        void Terminate(IActivity activity);
        void Complete(IActivity activity);
        void AppendAfterLast(ref IActivity handle, IActivity activity);
    }
}

namespace Interfaces
{
    /// <summary>
    /// Источник времени кадра (в секундах).
    /// </summary>
    public interface ITimeProvider
    {
        float DeltaTime { get; }
    }
}

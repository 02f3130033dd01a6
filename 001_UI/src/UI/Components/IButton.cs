namespace UI.Components
{
    /// <summary>
    /// Marks the clickable button components.
    /// </summary>
    public interface IButton
    {
    }
}

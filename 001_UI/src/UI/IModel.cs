namespace UI
{
    /// <summary>
    /// Marks a UI model: the builders keep models by their type and views are initialised with
    /// one.
    /// </summary>
    public interface IModel
    {
    }
}

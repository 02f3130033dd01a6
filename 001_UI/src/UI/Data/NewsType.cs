namespace UI.Data
{
    /// <summary>
    /// News category; All (the default) shows every category.
    /// </summary>
    public enum NewsType
    {
        All,
        Updates,
        Events
    }
}

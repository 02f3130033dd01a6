namespace UI.Views
{
    /// <summary>
    /// Table with no members of its own.
    /// </summary>
    public class CircularTable : Table
    {
    }
}

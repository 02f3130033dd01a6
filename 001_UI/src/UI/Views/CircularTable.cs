namespace UI.Views
{
    /// <summary>
    /// Round-robin table. Its model carries no data yet, so there is nothing to fill.
    /// </summary>
    public class CircularTable : Table
    {
        public void Initialize()
        {
        }
    }
}

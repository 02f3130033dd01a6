namespace UI.Views
{
    /// <summary>
    /// A presenter that can drop every subscription it made.
    /// </summary>
    public interface IUnsubscribe
    {
        void Unsubscribe();
    }
}

namespace Networking.Commands
{
    /// <summary>
    /// Marker of a command that a client turns into a server message.
    /// </summary>
    public interface ICommand
    {
    }
}

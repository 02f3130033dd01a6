/*
 * Lists the kinds of message a Telepathy connection reports: connect, data, disconnect.
 */
namespace Telepathy
{
    public enum EventType : int
    {
        Connected,
        Data,
        Disconnected
    }
}

/*
 * Command with no data, so its type alone makes up the whole request.
 */
namespace Networking.Commands
{
    public class RequestClockSettingsSync : ICommand
    {
        public RequestClockSettingsSync()
        {

        }
    }
}

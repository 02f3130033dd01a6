/*
 * Empty response that GameClient raises after it sets its double-connection flag and disconnects.
 */
namespace Networking.Responses
{
    public class ConnectedFromOtherPlaceResponse : IResponse
    {

    }
}

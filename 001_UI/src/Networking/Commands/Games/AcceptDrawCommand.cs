/*
 * Empty marker command that GameClient answers by sending a DrawAcceptedMessage.
 */
namespace Networking.Commands.Games
{
    public class AcceptDrawCommand : ICommand
    {


    }
}

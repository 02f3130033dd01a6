/*
 * Empty marker command that GameClient answers by sending a DrawDeclinedMessage.
 */
namespace Networking.Commands.Games
{
    public class DeclineDrawCommand : ICommand
    {


    }
}

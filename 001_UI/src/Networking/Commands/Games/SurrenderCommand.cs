/*
 * Empty marker command that GameClient answers by sending a SurrenderMessage.
 */
namespace Networking.Commands.Games
{
    public class SurrenderCommand : ICommand
    {


    }
}

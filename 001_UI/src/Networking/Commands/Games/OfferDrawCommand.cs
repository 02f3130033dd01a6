/*
 * Empty marker command that GameClient answers by sending an OfferDrawMessage.
 */
namespace Networking.Commands.Games
{
    public class OfferDrawCommand : ICommand
    {


    }
}

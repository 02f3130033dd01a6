/*
 * Response whose only data is a settable Success flag, which is false by default.
 */
namespace Networking.Responses
{
    public class PlayerMove : IResponse
    {
        public bool Success { get; set; }
    }
}

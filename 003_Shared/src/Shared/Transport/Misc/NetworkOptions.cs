namespace Shared.Transport.Misc
{
    /// <summary>
    /// Socket timeouts (ms) and queue limits handed to the Telepathy server or client.
    /// </summary>
    public class NetworkOptions
    {
        public int SendTimeout { get; set; }
        public int ReceiveTimeout { get; set; }
        public int SendQueueLimit { get; set; }
        public int ReceiveQueueLimit { get; set; }
    }
}

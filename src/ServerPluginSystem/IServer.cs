namespace ServerPluginSystem
{
    /// <summary>
    /// Interface for a server.
    /// </summary>
    public interface IServer
    {
        /// <summary>
        /// The name of the server.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// The port the server is listening on.
        /// </summary>
        int Port { get; }
        /// <summary>
        /// Length of the first byte for a packet.
        /// </summary>
        int LenStart { get; }
        /// <summary>
        /// If true, it would drop the first message the server received.
        /// </summary>
        bool IgnoreFirstPacket { get; }
        /// <summary>
        /// Backlog
        /// </summary>
        int BackLog { get; }
        /// <summary>
        /// The developper of the server.
        /// </summary>
        string Auther { get; }
        /// <summary>
        /// This contains the packet handling. Handle method would get call each time the server receives a valid packet. 
        /// </summary>
        IPacket Handler { get; }

        /// <summary>
        /// This would get called beofre starting the server.
        /// </summary>
        void Initialize(IHost host);
    }
}

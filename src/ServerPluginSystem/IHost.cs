/*
 * Declares the host contract: a settable server object and a call that sends a packet object.
 */
namespace ServerPluginSystem
{
    public interface IHost
    {
        object Server { get; set; }
        void SendingPacket(object Packet);
    }
}

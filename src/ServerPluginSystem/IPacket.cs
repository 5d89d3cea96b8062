/*
 * Declares the packet-handler contract: a handle call with socket, connection index, raw bytes and
 * address, plus lifecycle, timer, connection-count and shutdown callbacks.
 */
using System.Net.Sockets;

namespace ServerPluginSystem
{
    public interface IPacket
    {
        void Handle(Socket sck, int index, byte[] packet, object ip);
        void Init();
        void Clean(int index);
        void TimerElapsed();
        void Connections(int current, int total);
        void Shutdown();
    }
}

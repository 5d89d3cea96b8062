using System.Net.Sockets;
using ServerPluginSystem;
using SocketLibrary;
using System.Windows.Forms;
namespace IxvirenServer
{
    public class BGATE : IPacket
    {
        public void Shutdown()
        {
        }

        public void Connections(int current, int total)
        {
        }

        public void Handle(Socket sck, int index, byte[] packet, object ip)
        {
            int bytesReceived = packet.Length;
        }

        public void Init()
        {
            
        }

        public void Clean(int index)
        {
        }

        public void TimerElapsed()
        {
        }
    }
}

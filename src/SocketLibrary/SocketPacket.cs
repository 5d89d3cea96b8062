using System.Net.Sockets;

namespace SocketLibrary
{
    public class SocketPacket
    {
        public System.Net.Sockets.Socket socket;
        public int index;
        public byte[] databuffer = new byte[512];
        public byte[] tempbuffer = new byte[0];
        public bool firsttime = true;

        public SocketPacket(Socket sck, int index)
        {
            this.socket = sck;
            this.index = index;
        }
    }
}

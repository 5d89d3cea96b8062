using System;
using System.Net.Sockets;

 
namespace SocketLibrary
{
    public class WorkerSocket
    {
        public Socket socket;
        public DateTime lastActive;
        public IpData ip;
        public int index;
        public WorkerSocket(Socket sck, DateTime lastActive, IpData ip, int index)
        {
            this.socket = sck;
            this.lastActive = lastActive;
            this.ip = ip;
            this.index = index;
        }
    }
}

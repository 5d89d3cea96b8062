using SocketLibrary;
using ServerPluginSystem;

namespace IxvirenServer
{
    public class Host : ServerPluginSystem.IHost
    {
        public Server m_Instance;
        public Host(Server s) 
        {
            m_Instance = s;
        }

        public void SendingPacket(object Packet)
        {
            Core.Main.rtb.rtbADD(System.Drawing.Color.LightGreen, Packet);
        }

        public object Server
        {
            get { return m_Instance.m_Server; }//this is the server so we can send packets
            set { m_Instance.m_Server = (ASyncServer)value; }

        }
    }
}

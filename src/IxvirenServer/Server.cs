using System;
using System.Net.Sockets;
using System.Windows.Forms;
using SocketLibrary;
using System.Drawing;


namespace IxvirenServer
{
    public class Server
    {
        public ASyncServer m_Server;
        MainForm m_form;
        public string m_Id;
        ServerPluginSystem.IPacket m_PacketHandler;
        int TotalConnections;


        public Server(MainForm frm, string ID, int port, int backlog, int lenstart, bool ignorefirst, ServerPluginSystem.IPacket pck)
        {
            frm.FormClosing += new FormClosingEventHandler(frm_FormClosing);
            this.m_PacketHandler = pck;
            pck.Init();
            this.m_Id = ID;
            this.m_form = frm;
            m_Server = new ASyncServer();
            m_Server.IgnoreFirstPacket = ignorefirst;
            m_Server.LenStart = lenstart;
            m_Server.Event_ClientConnected += new ASyncServer.Handle_ClientConnected(m_Server_Event_ClientConnected);
            m_Server.Event_ClientDisconnected += new ASyncServer.Handle_ClientDisconnected(m_Server_Event_ClientDisconnected);
            m_Server.Event_DataReceived += new ASyncServer.Handle_DataReceived(this.m_Server_Event_DataReceived);
            m_Server.Event_SocketError += new ASyncServer.Handle_SocketException(this.m_Server_Event_SocketError);
            m_Server.Event_SocketInformation += new ASyncServer.Handle_SocketInformation(this.m_Server_Event_SocketInformation);
            m_Server.Event_Error += new ASyncServer.Handle_Exception(this.m_Server_Event_Error);
            m_Server.Listen(port, backlog);
            m_Server.Event_TimerElapsed += new ASyncServer.Handle_TimerElapsed(m_Server_Event_TimerElapsed);
        }


        void frm_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_PacketHandler.Shutdown();
        }

        void m_Server_Event_TimerElapsed()
        {
            m_PacketHandler.TimerElapsed();
        }

        void m_Server_Event_Error(Exception ex)
        {
        }

        void m_Server_Event_SocketInformation(string message)
        {
            m_form.rtb.rtbADD(Color.Yellow, string.Format("[{1}] {0}", message, this.m_Id));
        }

        void m_Server_Event_SocketError(SocketException ex)
        {
        }

        void m_Server_Event_DataReceived(Socket sck, int index, byte[] data, IpData ip)
        {
            m_PacketHandler.Handle(sck, index, data, ip);
        }

        void m_Server_Event_ClientDisconnected(int index)
        {
            m_PacketHandler.Clean(index);
            m_PacketHandler.Connections(m_Server.WorkerSockets.Count, TotalConnections);
        }

        void m_Server_Event_ClientConnected(int index)
        {
            TotalConnections++;
            m_PacketHandler.Connections(m_Server.WorkerSockets.Count, TotalConnections);
        }
    }
}

using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Timers;
using System.Collections;
using System.Collections.Generic;

namespace SocketLibrary
{
    public class ASyncServer
    {
        public delegate void Handle_DataReceived(Socket sck, int index, byte[] data, IpData ip);
        public event Handle_DataReceived Event_DataReceived;
        public delegate void Handle_ClientConnected(int index);
        public event Handle_ClientConnected Event_ClientConnected;
        public delegate void Handle_ClientDisconnected(int index);
        public event Handle_ClientDisconnected Event_ClientDisconnected;
        public delegate void Handle_SocketInformation(string message);
        public event Handle_SocketInformation Event_SocketInformation;
        public delegate void Handle_SocketException(SocketException ex);
        public event Handle_SocketException Event_SocketError;
        public delegate void Handle_Exception(Exception ex);
        public event Handle_Exception Event_Error;
        public delegate void Handle_TimerElapsed();
        public event Handle_TimerElapsed Event_TimerElapsed;

        private Thread m_Thread = null;
        private bool m_Active = false;
        private System.Timers.Timer m_Timer = new System.Timers.Timer();
        private int m_LastIndex = -1;

        public int MaxConnections = 50;
        private Dictionary<string, IpData> m_IpData = new Dictionary<string, IpData>() ;
        private Dictionary<int, WorkerSocket> m_WorkerSockets = new Dictionary<int, WorkerSocket>();
        private object lockWorkers = new object();
        public Dictionary<int, WorkerSocket> WorkerSockets
        {
            set
            {
                lock (lockWorkers)
                {
                    m_WorkerSockets = value;
                }
            }
            get
            {
                return m_WorkerSockets;
            }
        }
        private ArrayList m_OpenClients = new ArrayList();

        public byte[] MaxConnectionsPacket = null;
        private AsyncCallback m_WorkerCallBack;
        private int m_ClientCount = 0;
        private int m_LenStart = 2;
        private bool m_IgnoreFirstPacket = true;
        public int LenStart
        {
            set
            {
                m_LenStart = value;

            }
            get
            {
                return m_LenStart;
            }
        }
        public bool IgnoreFirstPacket
        {
            set
            {
                m_IgnoreFirstPacket = value;

            }
            get
            {
                return m_IgnoreFirstPacket;
            }
        }
        private Socket m_MainSocket;

        private int m_TimerTick = 0;
        public int CurrentCycle = 0;

        public ASyncServer()
        {
        }

        public void Listen(int port, int backlog)
        {
            try
            {
                if (port == 0)
                {
                    return;
                }
                if (backlog == 0)
                {
                    return;
                }
                m_MainSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPEndPoint ipLocal = new IPEndPoint(IPAddress.Any, port);
                m_MainSocket.Bind(ipLocal);
                m_MainSocket.Listen(backlog);

                m_MainSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);

                passSocketInformation("Server listening on port {0}", port);
                m_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.StartTimer));
                m_Thread.Start();
            }
            catch (SocketException se)
            {
                passSocketException(se);
            }
        }

        public void StartTimer()
        {
            m_Timer = new System.Timers.Timer();
            m_Timer.Interval = 10000;
            m_Timer.Elapsed += new ElapsedEventHandler(m_Timer_Elapsed);
            m_Timer.Start();
        }

        private void m_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            passTimerElapsed();
            if (m_TimerTick > 29)
            {
                if (CurrentCycle > 1000000)
                {
                    CurrentCycle = 0;
                }
                else
                {
                    CurrentCycle += 1;
                }
            }

            else
            {
                m_TimerTick += 1;
            }
            if (m_Active)
            {
                return;
            }

            if (WorkerSockets.Count == 0)
            {
                return;
            }
            m_Active = true;
            try
            {
                lock (lockWorkers)
                {
                    foreach (int i in new List<int>(WorkerSockets.Keys))
                    {
                        IpData ip = WorkerSockets[i].ip;
                        if (ip.IsIPBanned())
                        {
                            WorkerSockets[i].socket.Close();
                            passClientDisconnected(i);
                        }
                        else
                        {
                            TimeSpan ts = TimeSpan.FromTicks(DateTime.Now.Ticks - WorkerSockets[i].lastActive.Ticks);
                            if (ts.TotalMinutes > 1)
                            {
                                WorkerSockets[i].socket.Close();
                                passClientDisconnected(i);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            m_Active = false;
        }

        private void passSocketException(SocketException se)
        {
            if (Event_SocketError != null)
            {
                Event_SocketError(se);
            }
        }

        private void passError(Exception ex)
        {
            if (Event_Error != null)
            {
                Event_Error(ex);
            }
        }

        private void passSocketInformation(string message)
        {
            if (Event_SocketInformation != null)
            {
                Event_SocketInformation(message);
            }
        }

        private void passSocketInformation(string format, params object[] args)
        {
            if (Event_SocketInformation != null)
            {
                Event_SocketInformation(String.Format(format, args));
            }
        }

        private void passClientDisconnected(int index)
        {
            try
            {
                lock (lockWorkers)
                {
                    IpData ip = WorkerSockets[index].ip;
                    ip.Sockets.Remove(WorkerSockets[index]);
                    ip.CurrentConnections -= 1;
                    if (!m_OpenClients.Contains(index))
                    {
                        m_OpenClients.Add(index);
                        WorkerSockets.Remove(index);
                    }
                }
                if (Event_ClientDisconnected != null)
                {
                    Event_ClientDisconnected(index);
                }
            }
            catch
            {
            }
        }

        private void passClientConnected(int index)
        {
            if (Event_ClientConnected != null)
            {
                Event_ClientConnected(index);
            }
        }

        private void passDataReceived(Socket sck, int index, byte[] data, IpData ip)
        {
            if (Event_DataReceived != null)
            {
                Event_DataReceived(sck, index, data, ip);
            }
        }

        private void passTimerElapsed()
        {
            if (Event_TimerElapsed != null)
            {
                Event_TimerElapsed();
            }
        }
        private string RemoteIP(Socket temp)
        {
            try
            {
                if (temp != null)
                {
                    return temp.RemoteEndPoint.ToString().Split(':')[0];
                }
            }
            catch
            {
            }
            return "ERROR"; 
        }

        private int CreateClient(IAsyncResult asyn)
        {
            int index = m_ClientCount;
            if (m_OpenClients.Count > 0)
            {
                index = (int)m_OpenClients[0];
                m_OpenClients.Remove(index);
            }
            else
            {
                m_ClientCount += 1;
            }
            Socket socket = m_MainSocket.EndAccept(asyn);
            string ip = RemoteIP(socket);
            IpData ipdata;

            if (m_IpData.ContainsKey(ip))
            {
                ipdata = m_IpData[ip];
                ipdata.AddConnectAttempt(CurrentCycle);
                ipdata.Sockets.Add(socket);
                ipdata.CurrentConnections += 1;
            }
            else
            {
                ipdata = new IpData(this);
                ipdata.CurrentConnections += 1;
                ipdata.AddConnectAttempt(CurrentCycle);
                m_IpData.Add(ip, ipdata);
            }

            if (WorkerSockets.ContainsKey(index))
            {
                WorkerSockets[index] = new WorkerSocket(socket, DateTime.Now, ipdata, index);
            }
            else
            {
                WorkerSockets.Add(index, new WorkerSocket(socket, DateTime.Now, ipdata, index));
            }
            return index;
        }

        private void OnClientConnect(IAsyncResult asyn)
        {
            try
            {
                int index;
                lock (lockWorkers)
                {
                    index = CreateClient(asyn);
                }
                if (index == -1)
                {
                    return;
                }
                SocketPacket theSocPkt = new SocketPacket(WorkerSockets[index].socket, index);

                WaitForData(theSocPkt);

                passClientConnected(index);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (SocketException)
            {
            }
            catch (Exception)
            {
            }
            m_MainSocket.BeginAccept(new AsyncCallback(OnClientConnect), null);
        }

        public void WaitForData(SocketPacket sckPck)
        {
            if (m_WorkerCallBack == null)
            {
                m_WorkerCallBack = new AsyncCallback(OnDataReceived);
            }
            IpData ip = m_IpData[RemoteIP(sckPck.socket)];
            if (ip.CurrentConnections > this.MaxConnections)
            {
                if (this.MaxConnectionsPacket != null)
                {
                    sckPck.socket.Send(this.MaxConnectionsPacket);
                }
                sckPck.socket.Shutdown(SocketShutdown.Both);
                sckPck.socket.Close();
                passClientDisconnected(sckPck.index);
                return;
            }
            if (ip.IsIPBanned())
            {
                sckPck.socket.Shutdown(SocketShutdown.Both);
                sckPck.socket.Close();
                passClientDisconnected(sckPck.index);
                return;
            }
            try
            {
                sckPck.socket.BeginReceive(sckPck.databuffer, 0, sckPck.databuffer.Length, SocketFlags.None, m_WorkerCallBack, sckPck);
            }
            catch (SocketException)
            {
                passClientDisconnected(sckPck.index);

            }
            catch (Exception)
            {
                passClientDisconnected(sckPck.index);

            }
        }

        public void OnDataReceived(IAsyncResult asyn)
        {
            SocketPacket theSockId = (SocketPacket)asyn.AsyncState;
            if (!m_IpData.ContainsKey(RemoteIP(theSockId.socket)) || !WorkerSockets.ContainsKey(theSockId.index))
            {
                passClientDisconnected(theSockId.index);
                return;
            }
            IpData ip = m_IpData[RemoteIP(theSockId.socket)];
            if (ip.IsIPBanned())
            {
                theSockId.socket.Close();
                passClientDisconnected(theSockId.index);
                return;
            }
            try
            {
                WorkerSockets[theSockId.index].lastActive = DateTime.Now;
            }
            catch
            {
                return;
            }
            int iRx = 0;
            if (theSockId.firsttime && m_IgnoreFirstPacket)
            {
                theSockId.firsttime = false;
                theSockId.databuffer = new byte[512];
                WaitForData(theSockId);
                return;
            }
            try
            {
                iRx = theSockId.socket.EndReceive(asyn);
            }
            catch (SocketException se)
            {
                theSockId.socket.Close();
                passClientDisconnected(theSockId.index);

                passSocketException(se);
                return;
            }
            catch (Exception ex)
            {
                passClientDisconnected(theSockId.index);

                passError(ex);

            }

            if (iRx == 0)
            {
                theSockId.socket.Close();
                passClientDisconnected(theSockId.index);

                return;
            }
            {
                int prevLen = theSockId.tempbuffer.Length;
                System.Array.Resize<byte>(ref theSockId.tempbuffer, theSockId.tempbuffer.Length + iRx);
                System.Array.Copy(theSockId.databuffer, 0, theSockId.tempbuffer, prevLen, iRx);

                int i = 0;
                if (theSockId.tempbuffer.Length > m_LenStart + 1)
                {
                    i = BitConverter.ToInt16(theSockId.tempbuffer, m_LenStart);
                }
                else
                {
                    theSockId.databuffer = new byte[512];
                    WaitForData(theSockId);
                    return;
                }
                while (theSockId.tempbuffer.Length > m_LenStart + 1 && theSockId.tempbuffer.Length >= i && i > 0)
                {
                    byte[] data = new byte[i];
                    System.Array.Copy(theSockId.tempbuffer, 0, data, 0, i);
                    System.Array.Copy(theSockId.tempbuffer, i, theSockId.tempbuffer, 0, theSockId.tempbuffer.Length - i);
                    System.Array.Resize<byte>(ref theSockId.tempbuffer, theSockId.tempbuffer.Length - i);


                    passDataReceived(theSockId.socket, theSockId.index, data, ip);

                    if (theSockId.tempbuffer.Length > m_LenStart + 1)
                    {
                        i = BitConverter.ToInt16(theSockId.tempbuffer, m_LenStart);
                    }
                }
                if (i <= 0)
                {
                    theSockId.socket.Close();
                    passClientDisconnected(theSockId.index);
                    return;
                }
            }
            theSockId.databuffer = new byte[512];
            WaitForData(theSockId);
        }
    }
}

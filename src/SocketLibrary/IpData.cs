using System;
using System.Collections;
using System.Net.Sockets;

namespace SocketLibrary
{
    public class IpData
    {
        public int CurrentConnections = 0;
        public ArrayList Sockets = new ArrayList();
        public long IpBanned = 0;

        private int m_CycleAttempts = 0;
        private int m_ConnectAttempts = 0;
        private int m_CycleAuth = 0;
        private int m_AuthFailed = 0;
        private ASyncServer m_Instance;

        public IpData()
        {
        }

        public IpData(ASyncServer server)
        {
            m_Instance = server;
        }

        public void AddConnectAttempt(int CurrentCycle)
        {
            if (m_CycleAttempts == CurrentCycle)
            {
                if (m_ConnectAttempts > (m_Instance.MaxConnections * 4))
                {
                    IpBanned = DateTime.Now.Ticks;
                }
                else
                {
                    m_ConnectAttempts += 1;
                }
            }
            else
            {
                m_CycleAttempts = CurrentCycle;
                m_ConnectAttempts = 1;
            }
        }

        public void AddAuthFailed(int CurrentCycle)
        {
            if (m_CycleAuth == CurrentCycle)
            {
                if (m_AuthFailed > 4)
                {
                    IpBanned = DateTime.Now.Ticks;
                }
                else
                {
                    m_AuthFailed += 1;
                }
            }
            else
            {
                m_CycleAuth = CurrentCycle;
                m_AuthFailed = 1;
            }
        }

        public bool IsIPBanned()
        {
            if (IpBanned == 0)
            {
                return false;
            }
            else
            {
                TimeSpan ts = TimeSpan.FromTicks(DateTime.Now.Ticks - IpBanned);
                
                if (ts.TotalHours < 1)
                {
                    return true;
                }
            }
            IpBanned = 0;
            return false;
        }
    }
}

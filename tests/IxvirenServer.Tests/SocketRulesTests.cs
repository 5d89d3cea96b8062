using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using MBNCSUtil;
using SocketLibrary;
using Xunit;

namespace IxvirenServer.Tests
{
    public class SocketRulesTests
    {
        BlockingCollection<byte[]> m_Received = new BlockingCollection<byte[]>();
        ASyncServer m_Server = new ASyncServer();
        int m_Port = TestProgram.FreePort();

        /// <summary>
        /// An ASyncServer with the queue plug-in's settings, as Server starts it.
        /// </summary>
        public SocketRulesTests()
        {
            m_Server.LenStart = 0;
            m_Server.IgnoreFirstPacket = false;
            m_Server.Event_DataReceived += (sck, index, data, ip) => m_Received.Add(data);
            m_Server.Listen(m_Port, 100);
        }

        static byte[] Packet(byte id, string text)
        {
            return QueueClient.Packet(id, text == null ? new DataBuffer() : QueueClient.Text(text));
        }

        void AssertReceived(params byte[][] packets)
        {
            byte[] data;
            foreach (byte[] packet in packets)
            {
                Assert.True(m_Received.TryTake(out data, 5000), "packet not handed on");
                Assert.Equal(packet, data);
            }
            Assert.False(m_Received.TryTake(out data, 300), "packet handed on once more");
        }

        [Fact]
        public void Framing_HandsEachPacketOnOnce()
        {
            byte[] msg = Packet(0x02, "hello"), clear = Packet(0x04, null);
            using (QueueClient client = new QueueClient(m_Port))
            {
                byte[] two = new byte[msg.Length + clear.Length];
                msg.CopyTo(two, 0);
                clear.CopyTo(two, msg.Length);
                client.SendRaw(two);
                AssertReceived(msg, clear);

                client.SendRaw(new byte[] { msg[0] });
                Thread.Sleep(200);
                client.SendRaw(new byte[] { msg[1] });
                Thread.Sleep(200);
                client.SendRaw(msg.Skip(2).ToArray());
                AssertReceived(msg);

                client.SendRaw(clear);
                AssertReceived(clear);
                client.SendRaw(msg);
                AssertReceived(msg);

                client.SendRaw(new byte[] { 0, 0, 0x02 });
                Assert.True(client.IsClosed());
            }
        }

        [Fact]
        public void ClosedByServer_LeavesTheCount()
        {
            // as the queue plug-in refuses a join: on a thread-pool thread, once the server waits for more
            m_Server.Event_DataReceived += (sck, index, data, ip) => ThreadPool.QueueUserWorkItem(o => { Thread.Sleep(200); sck.Close(); });
            using (QueueClient client = new QueueClient(m_Port))
            {
                TestProgram.WaitFor(() => m_Server.WorkerSockets.Count == 1);
                client.SendRaw(Packet(0x02, "x"));
                TestProgram.WaitFor(() => m_Server.WorkerSockets.Count == 0);
            }
        }

        [Fact]
        public void IdleClient_BehindAFreedIndex_IsDropped()
        {
            using (QueueClient a = new QueueClient(m_Port))
            using (QueueClient b = new QueueClient(m_Port))
            {
                TestProgram.WaitFor(() => m_Server.WorkerSockets.Count == 2);
                Socket aSocket = m_Server.WorkerSockets[0].socket, bSocket = m_Server.WorkerSockets[1].socket;
                a.Dispose();
                TestProgram.WaitFor(() => m_Server.WorkerSockets.Count == 1);
                m_Server.WorkerSockets[1].lastActive = DateTime.Now.AddMinutes(-2);
                TestProgram.WaitFor(() => m_Server.WorkerSockets.Count == 0, 25);
                Assert.True(b.IsClosed());
                Assert.Throws<ObjectDisposedException>(() => aSocket.Available);
                Assert.Throws<ObjectDisposedException>(() => bSocket.Available);
            }
        }

        [Fact]
        public void ConnectionOverThePerIpLimit_GetsMaxConnectionsPacketAndIsClosed()
        {
            m_Server.MaxConnections = 1;
            m_Server.MaxConnectionsPacket = Packet(0x05, "full");
            using (QueueClient a = new QueueClient(m_Port))
            {
                TestProgram.WaitFor(() => m_Server.WorkerSockets.Count == 1);
                using (QueueClient b = new QueueClient(m_Port))
                {
                    Assert.Equal(m_Server.MaxConnectionsPacket, b.Receive());
                    Assert.True(b.IsClosed());
                }
                TestProgram.WaitFor(() => m_Server.WorkerSockets.Count == 1);
            }
        }

        [Fact]
        public void IpData_BansOnAuthFailuresAndConnectFloodForAnHour()
        {
            IpData auth = new IpData(m_Server);
            for (int i = 0; i < 5; i++)
                auth.AddAuthFailed(0);
            Assert.False(auth.IsIPBanned());
            auth.AddAuthFailed(1);
            auth.AddAuthFailed(1);
            Assert.False(auth.IsIPBanned());
            for (int i = 0; i < 4; i++)
                auth.AddAuthFailed(1);
            Assert.True(auth.IsIPBanned());

            IpData flood = new IpData(m_Server);
            for (int i = 0; i <= m_Server.MaxConnections * 4; i++)
                flood.AddConnectAttempt(0);
            Assert.False(flood.IsIPBanned());
            flood.AddConnectAttempt(0);
            Assert.True(flood.IsIPBanned());

            flood.IpBanned = DateTime.Now.AddHours(-1).AddSeconds(-1).Ticks;
            Assert.False(flood.IsIPBanned());
        }
    }
}

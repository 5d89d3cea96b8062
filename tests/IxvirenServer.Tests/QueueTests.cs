using System;
using System.Collections.Generic;
using System.Diagnostics;
using MBNCSUtil;
using Xunit;

namespace IxvirenServer.Tests
{
    public class QueueTests
    {
        static QueueClient Joined(int port, string user, string channel, string password, bool master)
        {
            QueueClient client = new QueueClient(port);
            client.Join(user, channel, password, true);
            Assert.True(client.Expect(0x01).ReadBoolean());
            Assert.Equal(master, client.Expect(0x03).ReadBoolean());
            return client;
        }

        static void Refused(int port, string password, bool ops)
        {
            using (QueueClient client = new QueueClient(port))
            {
                client.Join("eve", "walk", password, ops);
                Assert.False(client.Expect(0x01).ReadBoolean());
                Assert.True(client.IsClosed());
            }
        }

        [Fact]
        public void Queue_JoinMasterMessagesClearAndLeave()
        {
            int port = TestProgram.Port;
            using (QueueClient a = Joined(port, "a", "Walk", "pw", true))
            using (QueueClient b = Joined(port, "b", "walk", "pw", false))
            {
                Refused(port, "wrong", true);
                Refused(port, "pw", false);

                a.Send(0x02, QueueClient.Text("one"));
                Assert.Equal("one", a.Expect(0x02).ReadCString());
                a.Send(0x02, QueueClient.Text("two"));
                Assert.Equal("two", b.Expect(0x02).ReadCString());

                List<byte> burst = new List<byte>();
                for (int i = 0; i < 6; i++)
                    burst.AddRange(QueueClient.Packet(0x02, QueueClient.Text("m" + i)));
                a.SendRaw(burst.ToArray());
                for (int i = 0; i < 3; i++)
                {
                    a.Expect(0x02);
                    b.Expect(0x02);
                }

                b.Send(0x03, new DataBuffer());
                Assert.True(b.Expect(0x03).ReadBoolean());
                Assert.False(a.Expect(0x03).ReadBoolean());

                a.Send(0x04, new DataBuffer());
                a.Expect(0x04);
                b.Expect(0x04);

                b.Dispose();
                Assert.True(a.Expect(0x03).ReadBoolean());
            }
            TestProgram.WaitFor(() => TestProgram.Users() == "0");
            Refused(port, "nonops", false);
            using (QueueClient c = Joined(port, "c", "walk", "other", true))
            {
            }
        }

        [Fact]
        public void Settings_PortAndMaxConnectionsPerIPTakeEffect()
        {
            int port = TestProgram.FreePort();
            using (Process program = TestProgram.Start(port, 2))
            {
                try
                {
                    QueueClient first = new QueueClient(port);
                    // the plug-in is initialized just after the server listens: wait for a join to be answered
                    first.Join("a", "limit", "pw", true);
                    Assert.True(first.Expect(0x01).ReadBoolean());
                    using (first)
                    using (QueueClient second = new QueueClient(port))
                    using (QueueClient third = new QueueClient(port))
                    {
                        byte[] packet = third.ReadToClose();
                        Assert.Equal(packet.Length, BitConverter.ToInt16(packet, 0));
                        Assert.Equal(0x05, packet[2]);
                        DataReader dr = new DataReader(packet);
                        dr.Seek(3);
                        Assert.Equal("You have reached your max allowed connections.", dr.ReadCString());
                    }
                }
                finally
                {
                    program.Kill();
                }
            }
        }
    }
}

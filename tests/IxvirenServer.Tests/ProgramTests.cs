using System;
using Xunit;

namespace IxvirenServer.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void Start_LoadsQueuePluginListsItWithItsUsersAndAnswersAJoin()
        {
            int port = TestProgram.Port;
            Assert.Equal("Ixviren Server", TestProgram.UI(() => Core.Main.Text));
            Assert.Contains(string.Format("[Ixviren Queue Server] Server listening on port {0}", port), TestProgram.StartLog);
            TestProgram.WaitFor(() => TestProgram.Users() == "0");

            using (QueueClient client = new QueueClient(port))
            {
                client.Join("alice", "start", "pw", true);
                Assert.True(client.Expect(0x01).ReadBoolean());
                Assert.True(client.Expect(0x03).ReadBoolean());
                TestProgram.WaitFor(() => TestProgram.Users() == "1");
            }
            TestProgram.WaitFor(() => TestProgram.Users() == "0");
        }

        [Fact]
        public void LogPane_ShowsEveryPacketSentWithinItsLineLimit()
        {
            int port = TestProgram.Port;
            using (QueueClient client = new QueueClient(port))
            {
                client.Join("bob", "log", "pw", true);
                client.Expect(0x01);
                client.Expect(0x03);
                TestProgram.WaitFor(() => TestProgram.UI(() => Core.Main.rtb.rtb.Text).Contains("07 00 03 01 00 00 00"));
                Assert.Contains("Sending packet for client #", TestProgram.UI(() => Core.Main.rtb.rtb.Text));
                Assert.Contains("07 00 01 01 00 00 00", TestProgram.UI(() => Core.Main.rtb.rtb.Text));

                for (int i = 0; i < 150; i++)
                {
                    client.Send(0x02, QueueClient.Text("m"));
                    client.Expect(0x02);
                }
                TestProgram.WaitFor(() => TestProgram.UI(() => Core.Main.rtb.rtb.Lines.Length) <= Core.Main.rtb.LineLimit);
            }
        }
    }
}

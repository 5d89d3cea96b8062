using System;
using System.Windows.Forms;
using Xunit;

namespace IxvirenServer.Tests
{
    public class ProgramTests
    {
        static string Users()
        {
            return TestProgram.UI(() =>
            {
                ucListView list = (ucListView)Core.Main.Controls.Find("ucListView1", true)[0];
                ListViewItem item = list.FindItem("Ixviren Queue Server");
                return item == null ? null : item.SubItems[1].Text;
            });
        }

        [Fact]
        public void Start_LoadsQueuePluginListsItWithItsUsersAndAnswersAJoin()
        {
            int port = TestProgram.Port;
            Assert.Equal("Ixviren Server", TestProgram.UI(() => Core.Main.Text));
            Assert.Contains(string.Format("[Ixviren Queue Server] Server listening on port {0}", port), TestProgram.UI(() => Core.Main.rtb.rtb.Text));
            TestProgram.WaitFor(() => Users() == "0");

            using (QueueClient client = new QueueClient(port))
            {
                client.Join("alice", "start", "pw", true);
                Assert.True(client.Expect(0x01).ReadBoolean());
                Assert.True(client.Expect(0x03).ReadBoolean());
                TestProgram.WaitFor(() => Users() == "1");
            }
            TestProgram.WaitFor(() => Users() == "0");
        }
    }
}

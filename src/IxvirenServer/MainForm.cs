using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IxvirenServer
{
    public partial class MainForm : Form
    {
        List<Server> m_Servers = new List<Server>();
        List<ServerPluginSystem.IServer> m_Plugins = new List<ServerPluginSystem.IServer>();
        public MainForm()
        {
            InitializeComponent();
        }

        private void LoadPlugins()
        {
            m_Plugins = ServerPluginSystem.Functions.GetPlugins<ServerPluginSystem.IServer>(System.IO.Path.Combine(Environment.CurrentDirectory, "Servers"));
            foreach (var P in m_Plugins)
            {
                try
                {
                    Server serv = new Server(this, P.Name, P.Port, P.BackLog, P.LenStart, P.IgnoreFirstPacket, P.Handler);
                    m_Servers.Add(serv);
                    Host host = new Host(serv);
                    P.Initialize(host);
                }
                catch (Exception)
                {
                }
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            Core.Main = this;
            this.Text = "Ixviren Server";
            ServerPluginSystem.Functions.CreateFolderIfNotExist(System.IO.Path.Combine(Environment.CurrentDirectory, "Files"));
            ServerPluginSystem.Functions.CreateFolderIfNotExist(System.IO.Path.Combine(Environment.CurrentDirectory, "Servers"));
            LoadPlugins();
            ucListView1.SetStatus("Servers");
            ucListView1.lstView.Columns[0].Text = "Server";
            ucListView1.lstView.Columns[1].Text = "Users";
            ServersUpdate(false);
        }

        public RTBControl rtb
        {
            set { rtbControl1 = value; }
            get { return rtbControl1; }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            ServersUpdate(true);
        }

        private void ServersUpdate(bool update)
        {
            foreach (Server s in m_Servers)
            {
                ListViewItem lvi = new ListViewItem();
                lvi.Name = s.m_Id;
                lvi.Text = s.m_Id;
                ListViewItem.ListViewSubItem users = new ListViewItem.ListViewSubItem();
                users.Text = s.m_Server.WorkerSockets.Count.ToString();
                users.Name = s.m_Server.WorkerSockets.Count.ToString();
                lvi.SubItems.Add(users);
                if (update)
                    ucListView1.UpdateItem(lvi);
                else
                    ucListView1.AddItem(lvi);
            }
        }
    }
}

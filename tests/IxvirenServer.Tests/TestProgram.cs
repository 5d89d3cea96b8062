using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MBNCSUtil;
using ServerPluginSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxvirenServer.Tests
{
    /// <summary>
    /// Working folders with the built plug-in and a settings file on a free port, and the program started in one.
    /// </summary>
    static class TestProgram
    {
        public static readonly string PluginFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Servers");
        static int m_Port;
        public static string StartLog;

        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static string WorkFolder(int port, int maxConnectionsPerIP)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ixviren-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Files"));
            Directory.CreateDirectory(Path.Combine(dir, "Servers"));
            foreach (string dll in Directory.GetFiles(PluginFolder, "*.dll"))
                File.Copy(dll, Path.Combine(dir, "Servers", Path.GetFileName(dll)));
            Functions.LoadSettings(Path.Combine(dir, "Files", "IxvirenQueueServer.xml"),
                new ServerSettings { Port = port, MaxConnectionsPerIP = maxConnectionsPerIP });
            return dir;
        }

        /// <summary>
        /// The program as Program.Main runs it, on its own thread, started once; gives the queue server's port.
        /// </summary>
        public static int Port
        {
            get
            {
                lock (PluginFolder)
                {
                    if (m_Port == 0)
                    {
                        int port = FreePort();
                        Environment.CurrentDirectory = WorkFolder(port, 50);
                        MethodInfo main = typeof(MainForm).Assembly.GetType("IxvirenServer.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
                        Thread ui = new Thread(() => main.Invoke(null, null)) { IsBackground = true };
                        ui.SetApartmentState(ApartmentState.STA);
                        ui.Start();
                        WaitFor(() => Core.Main != null && Core.Main.IsHandleCreated && UI(() => Core.Main.rtb.rtb.Text).Contains("listening"));
                        StartLog = UI(() => Core.Main.rtb.rtb.Text);
                        m_Port = port;
                    }
                    return m_Port;
                }
            }
        }

        /// <summary>
        /// The program as its own process, in a working folder of its own, once it listens on the port.
        /// </summary>
        public static Process Start(int port, int maxConnectionsPerIP)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IxvirenServer.exe"));
            start.WorkingDirectory = WorkFolder(port, maxConnectionsPerIP);
            start.UseShellExecute = false;
            Process program = Process.Start(start);
            // no connection before it listens: one to a free port may connect to itself
            WaitFor(() => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == port), 30);
            return program;
        }

        /// <summary>
        /// The Users column of the queue server in the program's list.
        /// </summary>
        public static string Users()
        {
            return UI(() =>
            {
                ucListView list = (ucListView)Core.Main.Controls.Find("ucListView1", true)[0];
                ListViewItem item = list.FindItem("Ixviren Queue Server");
                return item == null ? null : item.SubItems[1].Text;
            });
        }

        public static T UI<T>(Func<T> f)
        {
            return (T)Core.Main.Invoke(f);
        }

        public static void WaitFor(Func<bool> condition, int seconds = 10)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(sw.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(50);
            }
        }
    }

    /// <summary>
    /// A queue client on 127.0.0.1: Int16 length, id byte, payload.
    /// </summary>
    class QueueClient : IDisposable
    {
        TcpClient m_Client;
        NetworkStream m_Stream;

        public QueueClient(int port)
        {
            m_Client = new TcpClient("127.0.0.1", port);
            m_Client.ReceiveTimeout = 15000;
            m_Stream = m_Client.GetStream();
        }

        public static byte[] Packet(byte id, DataBuffer payload)
        {
            DataBuffer buf = new DataBuffer();
            buf.InsertInt16((short)(payload.Count + 3));
            buf.InsertByte(id);
            buf.InsertByteArray(payload.GetData());
            return buf.GetData();
        }

        public void SendRaw(byte[] data)
        {
            m_Stream.Write(data, 0, data.Length);
        }

        public void Send(byte id, DataBuffer payload)
        {
            SendRaw(Packet(id, payload));
        }

        public void Join(string user, string channel, string password, bool ops)
        {
            DataBuffer buf = new DataBuffer();
            buf.InsertCString(user);
            buf.InsertCString(channel);
            buf.InsertCString(password);
            buf.InsertBoolean(ops);
            Send(0x01, buf);
        }

        public static DataBuffer Text(string text)
        {
            DataBuffer buf = new DataBuffer();
            buf.InsertCString(text);
            return buf;
        }

        /// <summary>
        /// The next whole packet, or null when the server closed the connection.
        /// </summary>
        public byte[] Receive()
        {
            byte[] head = Read(2);
            if (head == null)
                return null;
            byte[] rest = Read(BitConverter.ToInt16(head, 0) - 2);
            byte[] packet = new byte[head.Length + rest.Length];
            head.CopyTo(packet, 0);
            rest.CopyTo(packet, 2);
            return packet;
        }

        /// <summary>
        /// Every byte until the server closes the connection.
        /// </summary>
        public byte[] ReadToClose()
        {
            MemoryStream all = new MemoryStream();
            m_Stream.CopyTo(all);
            return all.ToArray();
        }

        byte[] Read(int count)
        {
            byte[] data = new byte[count];
            for (int got = 0; got < count; )
            {
                int n = m_Stream.Read(data, got, count - got);
                if (n == 0)
                    return null;
                got += n;
            }
            return data;
        }

        /// <summary>
        /// Reads the next packet, checks its id, and gives a reader at its payload.
        /// </summary>
        public DataReader Expect(byte id)
        {
            byte[] packet = Receive();
            Assert.NotNull(packet);
            Assert.Equal(id, packet[2]);
            DataReader dr = new DataReader(packet);
            dr.Seek(3);
            return dr;
        }

        public bool IsClosed()
        {
            try
            {
                return Receive() == null;
            }
            catch (IOException e)
            {
                SocketException se = e.InnerException as SocketException;
                return se == null || (se.SocketErrorCode != SocketError.TimedOut && se.SocketErrorCode != SocketError.WouldBlock);
            }
        }

        public void Dispose()
        {
            m_Client.Close();
        }
    }
}

/*
 * Connects the queue service to the host. It loads settings once and builds the IxvirenQueueServer
 * handler on first request. On Initialize it gives the host's ASyncServer the MaxConnectionsPerIP
 * limit and the packet sent when that limit is reached.
 */
using System;
using ServerPluginSystem;
using SocketLibrary;

namespace BellaRio
{
	public class QueueServer : IServer
	{
		private IxvirenQueueServer m_Handler = null;

		public ServerSettings m_Settings = null;

		public IHost Host = null;

		private void LoadSettings()
		{
			// Runs only once. Port calls it too, so the port can be read before Initialize.
			// Defaults of port 54321 and 50 connections are passed with the Files path to
			// Functions.LoadSettings, and its result replaces them.
			if(m_Settings == null)
			{
				string path = System.IO.Path.Combine(Environment.CurrentDirectory, "Files", "IxvirenQueueServer.xml");
				m_Settings = new ServerSettings
					{
						Port = 54321,
						MaxConnectionsPerIP = 50
					};
				m_Settings = (ServerSettings) Functions.LoadSettings(
					path,
					m_Settings);
			}
		}

		#region IServer Members

		public string Name
		{
			get { return "Ixviren Queue Server"; }
		}

		public int Port
		{
			get
			{
				this.LoadSettings();
				return m_Settings.Port;
			}
		}

		public int LenStart
		{
			get { return 0; }
		}

		public bool IgnoreFirstPacket
		{
			get { return false; }
		}

		public int BackLog
		{
			get { return 100; }
		}

		public string Auther
		{
			get { return "Sam"; }
		}

		public IPacket Handler
		{
			get
			{
				if(m_Handler == null)
				{
					m_Handler = new IxvirenQueueServer(this);
				}
				return m_Handler;
			}
		}

		public void Initialize(IHost host)
		{
			this.LoadSettings();

			Host = host;
			string packet = "You have reached your max allowed connections.";
			MBNCSUtil.DataBuffer buf = new MBNCSUtil.DataBuffer();

			// Same framing as SendPacket: the length adds 2 length bytes, 1 id byte and the
			// string's null terminator to the text length.
			buf.InsertInt16(Convert.ToInt16(packet.Length + 4));
			buf.InsertByte(0x05);
			buf.InsertCString(packet);
			((ASyncServer)host.Server).MaxConnectionsPacket = buf.GetData();
			((ASyncServer)host.Server).MaxConnections = m_Settings.MaxConnectionsPerIP;
		}
		#endregion
	}
}

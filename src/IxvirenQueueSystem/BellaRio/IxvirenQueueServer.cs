/*
 * Runs a message-queue service for named channels over sockets. Handle reads each packet's id and
 * queues the matching Handle_0x?? method on the thread pool. Clients join a lowercase-named
 * QueueChannel with 0x01. After that, 0x02 messages are handed round-robin to channel members,
 * 0x03 picks the master and 0x04 clears the queue. TimerElapsed sends keep-alive pings to quiet
 * clients. Clean removes a client from its channel and from DataList.
 */
using System;
using System.Collections;
using System.Threading;
using System.Net.Sockets;
using System.Collections.Generic;
using MBNCSUtil;
using ServerPluginSystem;
using SocketLibrary;

namespace BellaRio
{
	public class IxvirenQueueServer : IPacket
	{
		#region Dictionaries
		/// <summary>
		/// Keyed by connection index, and holds only clients whose 0x01 login succeeded.
		/// </summary>
		private Dictionary<int, QueueData> m_DataList = new Dictionary<int, QueueData>();
		/// <summary>
		/// Keyed by the lowercased channel name from Handle_0x01. A channel is created on its first
		/// login and stays here after its last member leaves.
		/// </summary>
		private Dictionary<string, QueueChannel> m_ChannelList = new Dictionary<string, QueueChannel>();
		/// <summary>
		/// Maps a packet id byte to its handler. Init fills it, so Handle ignores every packet
		/// until Init has run.
		/// </summary>
		private Dictionary<byte, WaitCallback> m_Packets = new Dictionary<byte, WaitCallback>();
		#endregion

		#region Locks
		private object m_LockChannel = new object();
		/// <summary>
		/// Held by every queued handler, by Clean and by DoActive, so changes to DataList and the
		/// keep-alive scan don't overlap.
		/// </summary>
		private object m_LockData = new object();
		#endregion

		#region Constructor
		public IxvirenQueueServer(QueueServer main)
		{
			Main = main;
		}
		#endregion

		#region IPacket Members
		public void Init()
		{
			m_Packets.Add(0x00, new WaitCallback(Handle_0x00));
			m_Packets.Add(0x01, new WaitCallback(Handle_0x01));
			m_Packets.Add(0x02, new WaitCallback(Handle_0x02));
			m_Packets.Add(0x03, new WaitCallback(Handle_0x03));
			m_Packets.Add(0x04, new WaitCallback(Handle_0x04));
		}

		public void Shutdown()
		{
		}

		public void Connections(int current, int total)
		{
		}

		#endregion

		#region Prop Methods
		private Dictionary<string, QueueChannel> ChannelList
		{
			get { return m_ChannelList; }
			set
			{
				lock(m_LockChannel)
				{
					m_ChannelList = value;
				}
			}
		}

		private Dictionary<int, QueueData> DataList
		{
			get { return m_DataList; }
			set
			{
				lock(m_LockData)
				{
					m_DataList = value;
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Frames a packet as a 2-byte length, the id byte, then the payload. The length counts the
		/// 3 header bytes, so a one-byte boolean payload gives 4. Send errors and closed sockets
		/// are swallowed, so callers get no sign of failure.
		/// </summary>
		public void SendPacket(Socket sck, int index, byte id, DataBuffer data)
		{
			DataBuffer xdata = new DataBuffer();
			xdata.InsertInt16(Convert.ToInt16(data.Count + 3));
			xdata.InsertByte(id);
			xdata.InsertByteArray(data.GetData());
			if(Main.Host != null)
			{
				Main.Host.SendingPacket(string.Format("[Ixviren Queue Server] Sending packet for client #{0}\n{1}", index, xdata.ToString()));
			}
			try
			{
				if(sck.Connected)
				{
					sck.Send(xdata.GetData());
				}
			}
			catch{}
		}

		public void Handle(Socket sck, int index, byte[] packet, object ip)
		{
			DataReader dr = new DataReader(packet);
			// Skips the 2-byte length prefix so that the next byte is the packet id. The reader
			// passed on to the handler then sits just after the id.
			dr.Seek(2);
			byte id = dr.ReadByte();
			// Unknown ids are dropped without a reply.
			if(m_Packets.ContainsKey(id))
			{
				WaitCallback handler = m_Packets[id];
				// Each handler runs on the thread pool inside lock(m_LockData), so packets are
				// processed one at a time, though not necessarily in arrival order.
				ThreadPool.QueueUserWorkItem(delegate(object o) { lock(m_LockData) { handler(o); } }, new PacketData(sck, index, dr, (IpData) ip));
			}
		}
		#endregion

		#region Handle Packets
		private void Handle_0x00(object o)
		{
			PacketData pData = (PacketData) o;
			if(!DataList.ContainsKey(pData.index))
			{
				return;
			}
			// Refreshing LastActive stops DoActive from pinging this client until more than 10
			// seconds have passed again.
			DataList[pData.index].LastActive = DateTime.Now;
		}

		private void Handle_0x01(object o)
		{
			PacketData pData = (PacketData) o;

			QueueData qData = new QueueData();
			qData.Username = pData.dr.ReadCString();
			qData.Channel = pData.dr.ReadCString().ToLower();
			string password = pData.dr.ReadCString();
			qData.IsOps = pData.dr.ReadBoolean();
			qData.LastActive = DateTime.Now;
			qData.index = pData.index;
			qData.socket = pData.sck;

			QueueChannel q;
			QueueData oldQ;

			// A repeated login from the same connection first leaves its old channel, so a client
			// belongs to one channel at a time.
			if(DataList.ContainsKey(pData.index))
			{
				oldQ = DataList[pData.index];
				if(ChannelList.ContainsKey(oldQ.Channel))
				{
					q = ChannelList[oldQ.Channel];
					q.RemoveUser(oldQ);
				}
				DataList.Remove(pData.index);
			}

			if(ChannelList.ContainsKey(qData.Channel))
			{
				q = ChannelList[qData.Channel];
			}
			else
			{
				q = new QueueChannel(this);
				try
				{
					ChannelList.Add(qData.Channel, q);
				}
				catch{}
			}

			// When the ops flag is false, the password is never checked and the login fails.
			// Otherwise the first password given to a channel becomes its password.
			bool result = qData.IsOps && q.CanJoin(password);

			DataBuffer dBuffer = new DataBuffer();
			dBuffer.InsertBoolean(result);
			this.SendPacket(pData.sck, pData.index, 0x01, dBuffer);
			if(result)
			{
				if(qData.IsOps)
				{
					try
					{
						DataList.Add(pData.index, qData);
					}
					catch{}
					q.AddUser(DataList[pData.index]);
				}
			}
			else
			{
				// A failed login is recorded against the client's IP for the server's current
				// cycle, then the socket is closed and any leftover state is removed.
				ASyncServer server = (ASyncServer) Main.Host.Server;
				pData.ip.AddAuthFailed(server.CurrentCycle);
				pData.sck.Close();
				this.Clean(pData.index);
			}
		}

		private void Handle_0x02(object o)
		{
			PacketData pData = (PacketData) o;
			if(!DataList.ContainsKey(pData.index))
			{
				pData.sck.Close();
				this.Clean(pData.index);
				return;
			}
			QueueData qData = DataList[pData.index];

			// 0x02 carries one string, which QueueChannel passes to a single member.
			if(!ChannelList.ContainsKey(qData.Channel))
			{
				pData.sck.Close();
				this.Clean(pData.index);
				return;
			}
			QueueChannel q = ChannelList[qData.Channel];
			q.EnqueueMessage(pData.dr.ReadCString());
		}

		private void Handle_0x03(object o)
		{
			PacketData pData = (PacketData) o;
			if(!DataList.ContainsKey(pData.index))
			{
				pData.sck.Close();
				this.Clean(pData.index);
				return;
			}
			QueueData qData = DataList[pData.index];

			if(!ChannelList.ContainsKey(qData.Channel))
			{
				return;
			}
			QueueChannel q = ChannelList[qData.Channel];
			q.SetMaster(qData);
		}

		private void Handle_0x04(object o)
		{
			PacketData pData = (PacketData) o;
			if(!DataList.ContainsKey(pData.index))
			{
				pData.sck.Close();
				this.Clean(pData.index);
				return;
			}
			QueueData qData = DataList[pData.index];

			if(!ChannelList.ContainsKey(qData.Channel))
			{
				return;
			}
			QueueChannel q = ChannelList[qData.Channel];
			q.ClearQueue();
		}

		/// <summary>
		/// Handlers call this while already holding m_LockData. The lock is re-entrant on the same
		/// thread, so it does not block them.
		/// </summary>
		public void Clean(int index)
		{
			lock(m_LockData)
			{
				if(DataList.ContainsKey(index))
				{
					if(ChannelList.ContainsKey(DataList[index].Channel))
					{
						ChannelList[DataList[index].Channel].RemoveUser(DataList[index]);
					}
					DataList.Remove(index);
				}
			}
		}
		#endregion

		#region Variables
		private bool IsProcessing = false;
		private QueueServer Main;
		#endregion

		#region Timer Methods
		public void TimerElapsed()
		{
			// IsProcessing stops a second scan from being queued while one is still running.
			// DoActive clears the flag when it finishes, even after an exception.
			if(!IsProcessing)
			{
				IsProcessing = true;
				ThreadPool.QueueUserWorkItem(new WaitCallback(DoActive));
			}
		}

		delegate void EmptyDelegate();

		public void DoActive(object o)
		{
			try
			{
				lock(m_LockData)
				{
					foreach(QueueData qD in new List<QueueData>(DataList.Values))
					{
						// Example: a client last active 12 seconds ago gets an empty 0x00 packet,
						// while one active 8 seconds ago is skipped.
						if(TimeSpan.FromTicks(DateTime.Now.Ticks - qD.LastActive.Ticks).TotalSeconds > 10)
						{
							this.SendPacket(qD.socket, qD.index, 0x00, new DataBuffer());
						}
					}
				}
			}
			catch{}
			IsProcessing = false;
		}
		#endregion
	}
}

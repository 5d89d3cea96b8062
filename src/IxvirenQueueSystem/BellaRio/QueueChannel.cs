/*
 * Keeps a channel's members in Queues and hands each message to one member in turn, with Position
 * as the round-robin cursor. One member is flagged master, and each change is announced with 0x03
 * packets carrying true or false. The first joiner sets the password, which is cleared when the
 * last member leaves.
 */
using System;
using System.Collections;
using MBNCSUtil;
using SocketLibrary;

namespace BellaRio
{
	#region QueueChannel Class
	public class QueueChannel
	{
		private IxvirenQueueServer m_Main;

		public int Position;
		public ArrayList Queues = new ArrayList();
		private object m_LockPosition = new object();

		public string password = null;

		public QueueChannel(object sender)
		{
			m_Main = (IxvirenQueueServer) sender;
		}
		/// <summary>
		/// With no password set, any pass is accepted and stored, so later joiners must match it
		/// exactly.
		/// </summary>
		public bool CanJoin(string pass)
		{
			if(password != null)
			{
				if(pass == password)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			password = pass;
			return true;
		}
		public void EnqueueMessage(string message)
		{
			HandleMessage(message);
		}

		private void HandleMessage(object data)
		{
			string message = (string) data;
			lock(m_LockPosition)
			{
				try
				{
					// Wraps the cursor: with 3 members and Position 3, the message goes to member
					// 0 and Position becomes 1. With no members, indexing throws and the message
					// is dropped silently.
					if(Position >= Queues.Count)
					{
						Position = 0;
					}

					QueueData q = (QueueData) Queues[Position];
					DataBuffer dBuffer = new DataBuffer();
					dBuffer.InsertCString(message);
					m_Main.SendPacket(q.socket, q.index, 0x02, dBuffer);
					Position++;
				}
				catch
				{
				}
			}
		}

		public void RemoveUser(object data)
		{
			QueueData q = (QueueData) data;
			Queues.Remove(data);
			// When the master leaves, the first remaining member is promoted.
			if(q.master)
			{
				if(Queues.Count > 0)
				{
					q = (QueueData) Queues[0];
					this.SetMaster(q);
				}
			}
			if(Queues.Count == 0)
			{
				password = null;
			}
		}

		public void ClearQueue()
		{
			if(Queues.Count > 0)
			{
				// Resets the cursor, then sends an empty 0x04 packet to each member.
				Position = 0;
				DataBuffer dBuffer = new DataBuffer();
				for(int i=0; i != Queues.Count; i++)
				{
					QueueData q = (QueueData) Queues[i];
					m_Main.SendPacket(q.socket, q.index, 0x04, dBuffer);
				}
			}
		}

		public void SetMaster(object data)
		{
			DataBuffer dBufferA = new DataBuffer();
			dBufferA.InsertBoolean(false);

			DataBuffer dBufferB = new DataBuffer();
			dBufferB.InsertBoolean(true);

			QueueData newMaster = (QueueData) data;

			for(int i=0; i != Queues.Count; i++)
			{
				QueueData q = (QueueData) Queues[i];
				q.master = false;
				if(!newMaster.Equals(q))
				{
					m_Main.SendPacket(q.socket, q.index, 0x03, dBufferA);
				}
			}
			newMaster.master = true;
			m_Main.SendPacket(newMaster.socket, newMaster.index, 0x03, dBufferB);

		}
		public void AddUser(object data)
		{
			DataBuffer dBufferA = new DataBuffer();
			dBufferA.InsertBoolean(true);

			DataBuffer dBufferB = new DataBuffer();
			dBufferB.InsertBoolean(false);

			// Removing any existing entry first keeps each member in Queues only once.
			if(Queues.Contains(data))
			{
				Queues.Remove(data);
			}

			QueueData q = (QueueData) data;
			q.master = false;
			// If some member is already master, the newcomer is told false and appended. Only when
			// none is does it become master.
			for(int i=0; i != Queues.Count; i++)
			{
				QueueData qE = (QueueData) Queues[i];
				if(qE.master)
				{
					m_Main.SendPacket(q.socket, q.index, 0x03, dBufferB);
					Queues.Add(data);
					return;
				}
			}
			q.master = true;
			Queues.Add(data);
			this.SetMaster(data);
		}
	}
	#endregion
}

/*
 * Per-client login state: channel, ops flag, last keep-alive time, socket, index and master flag.
 */
using System;
using System.Net.Sockets;
using MBNCSUtil;

namespace BellaRio
{
	#region QueueData Class
	public class QueueData
	{
		public string Username;
		public string Channel;
		public bool IsOps;
		public DateTime LastActive;
		public Socket socket;
		public int index;
		public bool master;
	}
	#endregion
}

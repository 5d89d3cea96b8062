/*
 * Bundles the socket, connection index, payload reader and IP record into the one object a
 * thread-pool handler receives.
 */
using System.Net.Sockets;
using MBNCSUtil;
using SocketLibrary;

namespace BellaRio
{
	public class PacketData
	{
		public PacketData(Socket sck, int index, DataReader dr, IpData ip)
		{
			this.sck = sck;
			this.index = index;
			this.dr = dr;
			this.ip = ip;
		}
		public Socket sck;
		public int index;
		public DataReader dr;
		public IpData ip;
	}
}

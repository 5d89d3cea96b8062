// Replacement for the MBNCSUtil library, which no package registry serves: only the members
// the Ixviren Queue Server calls. Little-endian; strings are ASCII and zero-terminated;
// a Boolean takes 4 bytes (an Int32, 1 for true and 0 for false).
using System;
using System.Collections.Generic;
using System.Text;

namespace MBNCSUtil
{
	public class DataBuffer
	{
		private List<byte> m_Data = new List<byte>();

		public int Count
		{
			get { return m_Data.Count; }
		}

		public void InsertByte(byte value)
		{
			m_Data.Add(value);
		}

		public void InsertInt16(short value)
		{
			InsertByteArray(BitConverter.GetBytes(value));
		}

		public void InsertBoolean(bool value)
		{
			InsertByteArray(BitConverter.GetBytes(value ? 1 : 0));
		}

		public void InsertCString(string value)
		{
			InsertByteArray(Encoding.ASCII.GetBytes(value));
			InsertByte(0);
		}

		public void InsertByteArray(byte[] value)
		{
			m_Data.AddRange(value);
		}

		public byte[] GetData()
		{
			return m_Data.ToArray();
		}

		/// <summary>
		/// The bytes in hex, separated by spaces.
		/// </summary>
		public override string ToString()
		{
			return BitConverter.ToString(GetData()).Replace('-', ' ');
		}
	}
}

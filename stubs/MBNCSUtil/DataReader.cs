// Replacement for the MBNCSUtil library (see DataBuffer.cs): reads what DataBuffer writes.
using System;
using System.Text;

namespace MBNCSUtil
{
	public class DataReader
	{
		private byte[] m_Data;
		private int m_Position;

		public DataReader(byte[] data)
		{
			m_Data = data;
		}

		/// <summary>
		/// Moves the read position forward by count bytes.
		/// </summary>
		public void Seek(int count)
		{
			m_Position += count;
		}

		public byte ReadByte()
		{
			return m_Data[m_Position++];
		}

		public bool ReadBoolean()
		{
			bool value = BitConverter.ToInt32(m_Data, m_Position) != 0;
			m_Position += 4;
			return value;
		}

		public string ReadCString()
		{
			int end = Array.IndexOf(m_Data, (byte)0, m_Position);
			if (end < 0)
				end = m_Data.Length;
			string value = Encoding.ASCII.GetString(m_Data, m_Position, end - m_Position);
			m_Position = Math.Min(end + 1, m_Data.Length);
			return value;
		}
	}
}

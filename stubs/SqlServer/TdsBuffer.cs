// Stand-in for SQL Server: reading a request and writing a response, little-endian as TDS is.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
	/// <summary>
	/// Reads one client message.
	/// </summary>
	internal sealed class TdsBuffer
	{
		private readonly byte[] m_aData;
		public int Position;

		public TdsBuffer(byte[] data)
		{
			m_aData = data;
		}

		public int Length
		{
			get { return m_aData.Length; }
		}

		public byte Byte()
		{
			return m_aData[Position++];
		}

		public int UShort()
		{
			Position += 2;
			return BinaryPrimitives.ReadUInt16LittleEndian(m_aData.AsSpan(Position - 2));
		}

		public int Int()
		{
			Position += 4;
			return BinaryPrimitives.ReadInt32LittleEndian(m_aData.AsSpan(Position - 4));
		}

		public long Long()
		{
			Position += 8;
			return BinaryPrimitives.ReadInt64LittleEndian(m_aData.AsSpan(Position - 8));
		}

		public byte[] Bytes(int count)
		{
			Position += count;
			return m_aData.AsSpan(Position - count, count).ToArray();
		}

		public string Unicode(int chars)
		{
			return Encoding.Unicode.GetString(Bytes(chars * 2));
		}

		/// <summary>
		/// A string whose length and place are given at an offset of a LOGIN7 record.
		/// </summary>
		public string LoginString(int at)
		{
			int offset = BinaryPrimitives.ReadUInt16LittleEndian(m_aData.AsSpan(at));
			int chars = BinaryPrimitives.ReadUInt16LittleEndian(m_aData.AsSpan(at + 2));
			return Encoding.Unicode.GetString(m_aData, offset, chars * 2);
		}

		public void SkipAllHeaders()
		{
			Position += BinaryPrimitives.ReadInt32LittleEndian(m_aData.AsSpan(Position));
		}
	}

	/// <summary>
	/// Builds one server message out of tokens.
	/// </summary>
	internal sealed class TdsWriter
	{
		public const byte DoneToken = 0xFD, DoneProcToken = 0xFE, DoneInProcToken = 0xFF;
		public const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
		private readonly MemoryStream m_oBuffer = new MemoryStream();

		public byte[] ToArray()
		{
			return m_oBuffer.ToArray();
		}

		public void Byte(byte value)
		{
			m_oBuffer.WriteByte(value);
		}

		public void UShort(int value)
		{
			Span<byte> bytes = stackalloc byte[2];
			BinaryPrimitives.WriteUInt16LittleEndian(bytes, (ushort)value);
			m_oBuffer.Write(bytes);
		}

		public void Int(int value)
		{
			Span<byte> bytes = stackalloc byte[4];
			BinaryPrimitives.WriteInt32LittleEndian(bytes, value);
			m_oBuffer.Write(bytes);
		}

		public void Long(long value)
		{
			Span<byte> bytes = stackalloc byte[8];
			BinaryPrimitives.WriteInt64LittleEndian(bytes, value);
			m_oBuffer.Write(bytes);
		}

		public void Bytes(byte[] value)
		{
			m_oBuffer.Write(value);
		}

		public void BVarChar(string value)
		{
			Byte((byte)value.Length);
			Bytes(Encoding.Unicode.GetBytes(value));
		}

		#region Tokens
		/// <summary>
		/// A token whose body, written by body, is preceded by its two-byte length.
		/// </summary>
		private void Sized(byte token, Action<TdsWriter> body)
		{
			TdsWriter inner = new TdsWriter();
			body(inner);
			byte[] data = inner.ToArray();
			Byte(token);
			UShort(data.Length);
			Bytes(data);
		}

		public void EnvChange(byte type, string newValue, string oldValue)
		{
			Sized(0xE3, w => { w.Byte(type); w.BVarChar(newValue); w.BVarChar(oldValue); });
		}

		public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
		{
			Sized(0xE3, w => { w.Byte(type); w.Byte((byte)newValue.Length); w.Bytes(newValue); w.Byte((byte)oldValue.Length); w.Bytes(oldValue); });
		}

		public void LoginAck()
		{
			Sized(0xAD, w =>
			{
				w.Byte(1);
				w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
				w.BVarChar("Microsoft SQL Server");
				w.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
			});
		}

		/// <summary>
		/// State, server name, procedure name and line number are always the same fixed values
		/// here, whereas SQL Server reports the actual server, procedure and line.
		/// </summary>
		public void Error(int number, byte severity, string message)
		{
			Sized(0xAA, w =>
			{
				w.Int(number);
				w.Byte(1);
				w.Byte(severity);
				w.UShort(message.Length);
				w.Bytes(Encoding.Unicode.GetBytes(message));
				w.BVarChar("127.0.0.1");
				w.BVarChar("");
				w.Int(1);
			});
		}

		public void Done(byte token, int status, long rowCount)
		{
			Byte(token);
			UShort(status);
			UShort(0);
			Long(rowCount);
		}

		/// <summary>
		/// Every column gets the same fixed user type and flags, whereas SQL Server sends each
		/// column's own nullability and flags.
		/// </summary>
		public void ColMetadata(string[] names, TdsType[] types)
		{
			Byte(0x81);
			UShort(names.Length);
			for (int i = 0; i < names.Length; i++)
			{
				Int(0);
				UShort(0x0001);
				types[i].WriteInfo(this);
				BVarChar(names[i]);
			}
		}

		public void Row(TdsType[] types, object[] values)
		{
			Byte(0xD1);
			for (int i = 0; i < types.Length; i++)
				types[i].WriteValue(this, values[i]);
		}

		public void ReturnStatus(int value)
		{
			Byte(0x79);
			Int(value);
		}

		public void ReturnValue(int ordinal, string name, TdsType type, object value)
		{
			Byte(0xAC);
			UShort(ordinal);
			BVarChar(name);
			Byte(0x01);
			Int(0);
			UShort(0x0001);
			type.WriteInfo(this);
			type.WriteValue(this, value);
		}
		#endregion
	}
}

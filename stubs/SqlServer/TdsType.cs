// Stand-in for SQL Server: the TDS data types, read from requests and written into responses.
using System;
using System.IO;
using System.Numerics;
using System.Text;
using NpgsqlTypes;

namespace SqlServerStandIn
{
	/// <summary>
	/// A TDS TYPE_INFO: the type code with its length, precision, scale and collation.
	/// </summary>
	internal sealed class TdsType
	{
		public const byte IntN = 0x26, BitN = 0x68, FltN = 0x6D, DecimalN = 0x6A, NumericN = 0x6C, DateTimeN = 0x6F,
			Guid = 0x24, DateN = 0x28, DateTime2N = 0x2A, BigVarBinary = 0xA5, BigVarChar = 0xA7, BigBinary = 0xAD,
			BigChar = 0xAF, NVarChar = 0xE7, NChar = 0xEF, Text = 0x23, Image = 0x22, NText = 0x63;
		public static readonly byte[] DefaultCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
		private static readonly DateTime m_dt1900 = new DateTime(1900, 1, 1);

		public byte Code;
		public int MaxLength;
		public byte Precision;
		public byte Scale;
		public byte[] Collation;

		public TdsType(byte code, int maxLength)
		{
			Code = code;
			MaxLength = maxLength;
		}

		private bool IsChars
		{
			get { return Code == NVarChar || Code == NChar || Code == BigVarChar || Code == BigChar || Code == Text || Code == NText; }
		}

		private bool IsUnicode
		{
			get { return Code == NVarChar || Code == NChar || Code == NText; }
		}

		private bool IsShortLength
		{
			get { return Code == NVarChar || Code == NChar || Code == BigVarChar || Code == BigChar || Code == BigVarBinary || Code == BigBinary; }
		}

		private bool IsLong
		{
			get { return Code == Text || Code == NText || Code == Image; }
		}

		/// <summary>
		/// The fixed-length types SqlClient may send: length by code.
		/// </summary>
		private static int FixedLength(byte code)
		{
			switch (code)
			{
				case 0x30: case 0x32: return 1;
				case 0x34: return 2;
				case 0x38: case 0x3A: case 0x3B: case 0x7A: return 4;
				case 0x3C: case 0x3D: case 0x3E: case 0x7F: return 8;
				default: return 0;
			}
		}

		#region Reading
		public static TdsType Read(TdsBuffer buffer)
		{
			byte code = buffer.Byte();
			TdsType type = new TdsType(code, FixedLength(code));
			if (type.MaxLength > 0)
				return type;
			if (type.IsShortLength)
				type.MaxLength = buffer.UShort();
			else if (type.IsLong)
				type.MaxLength = buffer.Int();
			else if (code == DateTime2N || code == 0x29 || code == 0x2B)
				type.Scale = buffer.Byte();
			else if (code != DateN)
				type.MaxLength = buffer.Byte();
			if (code == DecimalN || code == NumericN)
			{
				type.Precision = buffer.Byte();
				type.Scale = buffer.Byte();
			}
			if (type.IsChars)
				type.Collation = buffer.Bytes(5);
			return type;
		}

		/// <summary>
		/// A parameter's value; DBNull.Value for NULL.
		/// </summary>
		public object ReadValue(TdsBuffer buffer)
		{
			byte[] data;
			int fixedLength = FixedLength(Code);
			if (fixedLength > 0)
				data = buffer.Bytes(fixedLength);
			else if (IsShortLength && MaxLength == 0xFFFF)
				data = ReadPlp(buffer);
			else if (IsShortLength)
			{
				int length = buffer.UShort();
				data = length == 0xFFFF ? null : buffer.Bytes(length);
			}
			else if (IsLong)
			{
				int length = buffer.Int();
				data = length == -1 ? null : buffer.Bytes(length);
			}
			else
			{
				int length = buffer.Byte();
				data = length == 0 ? null : buffer.Bytes(length);
			}
			if (data == null)
				return DBNull.Value;
			return Decode(data);
		}

		private static byte[] ReadPlp(TdsBuffer buffer)
		{
			if (buffer.Long() == -1)
				return null;
			MemoryStream result = new MemoryStream();
			for (int chunk = buffer.Int(); chunk != 0; chunk = buffer.Int())
				result.Write(buffer.Bytes(chunk));
			return result.ToArray();
		}

		private object Decode(byte[] data)
		{
			switch (Code)
			{
				case 0x30: case 0x34: case 0x38: case 0x7F: case IntN:
					switch (data.Length)
					{
						case 1: return (short)data[0];
						case 2: return BitConverter.ToInt16(data);
						case 4: return BitConverter.ToInt32(data);
						default: return BitConverter.ToInt64(data);
					}
				case 0x32: case BitN:
					return data[0] != 0;
				case 0x3B: case 0x3E: case FltN:
					return data.Length == 4 ? BitConverter.ToSingle(data) : BitConverter.ToDouble(data);
				case DecimalN: case NumericN:
					decimal magnitude = (decimal)new BigInteger(data.AsSpan(1), true) / (decimal)BigInteger.Pow(10, Scale);
					return data[0] == 1 ? magnitude : -magnitude;
				case 0x3A: case 0x3D: case DateTimeN:
					if (data.Length == 4)
						return m_dt1900.AddDays(BitConverter.ToUInt16(data)).AddMinutes(BitConverter.ToUInt16(data, 2));
					return m_dt1900.AddDays(BitConverter.ToInt32(data)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(data, 4) / 0.3));
				case DateN:
					return DateTime.MinValue.AddDays(data[0] | data[1] << 8 | data[2] << 16);
				case DateTime2N:
					byte[] ticks = new byte[8];
					Array.Copy(data, ticks, data.Length - 3);
					int days = data[data.Length - 3] | data[data.Length - 2] << 8 | data[data.Length - 1] << 16;
					return DateTime.MinValue.AddDays(days).AddTicks(BitConverter.ToInt64(ticks) * (long)Math.Pow(10, 7 - Scale));
				case Guid:
					return new System.Guid(data);
				case BigVarBinary: case BigBinary: case Image:
					return data;
				default:
					// Non-Unicode text is decoded as Latin-1 whatever Collation was read for the
					// type, whereas SQL Server decodes char and varchar values with the code page
					// of their collation.
					return IsUnicode ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
			}
		}

		/// <summary>
		/// The PostgreSQL type a parameter of this TDS type is sent as, NULL included.
		/// </summary>
		public NpgsqlDbType PgType
		{
			get
			{
				switch (Code)
				{
					case 0x30: case 0x34: return NpgsqlDbType.Smallint;
					case 0x38: return NpgsqlDbType.Integer;
					case 0x7F: return NpgsqlDbType.Bigint;
					case IntN: return MaxLength == 8 ? NpgsqlDbType.Bigint : MaxLength == 4 ? NpgsqlDbType.Integer : NpgsqlDbType.Smallint;
					case 0x32: case BitN: return NpgsqlDbType.Boolean;
					case 0x3B: case 0x3E: case FltN: return NpgsqlDbType.Double;
					case DecimalN: case NumericN: case 0x3C: case 0x7A: case 0x6E: return NpgsqlDbType.Numeric;
					case 0x3A: case 0x3D: case DateTimeN: case DateTime2N: return NpgsqlDbType.Timestamp;
					case DateN: return NpgsqlDbType.Date;
					case Guid: return NpgsqlDbType.Uuid;
					case BigVarBinary: case BigBinary: case Image: return NpgsqlDbType.Bytea;
					default: return NpgsqlDbType.Text;
				}
			}
		}
		#endregion

		#region Writing
		/// <summary>
		/// The TDS type a result column of this .NET type goes back as.
		/// </summary>
		public static TdsType ForColumn(Type type, byte decimalScale)
		{
			if (type == typeof(int)) return new TdsType(IntN, 4);
			if (type == typeof(short)) return new TdsType(IntN, 2);
			if (type == typeof(long)) return new TdsType(IntN, 8);
			if (type == typeof(bool)) return new TdsType(BitN, 1);
			// A float column goes back as an 8-byte FltN, so SqlClient reads it as a double,
			// whereas SQL Server sends a real column as a 4-byte float that SqlClient reads as a
			// Single.
			if (type == typeof(double) || type == typeof(float)) return new TdsType(FltN, 8);
			if (type == typeof(DateTime)) return new TdsType(DateTimeN, 8);
			if (type == typeof(System.Guid)) return new TdsType(Guid, 16);
			if (type == typeof(byte[])) return new TdsType(BigVarBinary, 0xFFFF);
			// Every decimal column is declared with precision 38 and the given scale, so its
			// values always take the 16-byte form, whereas SQL Server declares the column's own
			// precision.
			if (type == typeof(decimal)) return new TdsType(DecimalN, 17) { Precision = 38, Scale = decimalScale };
			// Strings and every other .NET type go back as nvarchar(max) sent as PLP, whereas SQL
			// Server declares each column's own type and length.
			return new TdsType(NVarChar, 0xFFFF) { Collation = DefaultCollation };
		}

		public void WriteInfo(TdsWriter writer)
		{
			writer.Byte(Code);
			int fixedLength = FixedLength(Code);
			if (fixedLength > 0)
				return;
			if (IsShortLength)
				writer.UShort(MaxLength);
			else if (IsLong)
				writer.Int(MaxLength);
			else if (Code == DateTime2N)
				writer.Byte(Scale);
			else if (Code != DateN)
				writer.Byte((byte)MaxLength);
			if (Code == DecimalN || Code == NumericN)
			{
				writer.Byte(Precision);
				writer.Byte(Scale);
			}
			if (IsChars)
				writer.Bytes(Collation ?? DefaultCollation);
		}

		public void WriteValue(TdsWriter writer, object value)
		{
			bool isNull = value == null || value is DBNull;
			if (IsShortLength || IsLong)
			{
				byte[] data = isNull ? null : value is byte[] ? (byte[])value
					: IsUnicode ? Encoding.Unicode.GetBytes(Convert.ToString(value)) : Encoding.Latin1.GetBytes(Convert.ToString(value));
				if (MaxLength == 0xFFFF)
					WritePlp(writer, data);
				else if (IsLong)
					writer.Int(data == null ? -1 : data.Length);
				else
					writer.UShort(data == null ? 0xFFFF : Math.Min(data.Length, MaxLength));
				if (data != null && MaxLength != 0xFFFF)
					writer.Bytes(data.AsSpan(0, Math.Min(data.Length, MaxLength)).ToArray());
				return;
			}
			if (isNull)
			{
				writer.Byte(0);
				return;
			}
			switch (Code)
			{
				case IntN:
					writer.Byte((byte)MaxLength);
					writer.Bytes(BitConverter.GetBytes(Convert.ToInt64(value)).AsSpan(0, MaxLength).ToArray());
					break;
				case BitN:
					writer.Byte(1);
					writer.Byte(Convert.ToBoolean(value) ? (byte)1 : (byte)0);
					break;
				case FltN:
					writer.Byte((byte)MaxLength);
					writer.Bytes(MaxLength == 4 ? BitConverter.GetBytes(Convert.ToSingle(value)) : BitConverter.GetBytes(Convert.ToDouble(value)));
					break;
				case DecimalN: case NumericN:
					decimal number = Convert.ToDecimal(value);
					int size = Precision <= 9 ? 4 : Precision <= 19 ? 8 : Precision <= 28 ? 12 : 16;
					BigInteger scaled = new BigInteger(Math.Round(Math.Abs(number) * (decimal)BigInteger.Pow(10, Scale)));
					byte[] magnitude = new byte[size];
					scaled.ToByteArray(true).CopyTo(magnitude, 0);
					writer.Byte((byte)(size + 1));
					writer.Byte(number < 0 ? (byte)0 : (byte)1);
					writer.Bytes(magnitude);
					break;
				case DateTimeN:
					DateTime date = Convert.ToDateTime(value);
					writer.Byte((byte)MaxLength);
					if (MaxLength == 4)
					{
						writer.UShort((date.Date - m_dt1900).Days);
						writer.UShort((int)date.TimeOfDay.TotalMinutes);
					}
					else
					{
						writer.Int((int)Math.Floor((date - m_dt1900).TotalDays));
						writer.Int((int)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
					}
					break;
				case Guid:
					writer.Byte(16);
					writer.Bytes(((System.Guid)value).ToByteArray());
					break;
				default:
					throw new NotSupportedException("TDS type 0x" + Code.ToString("X2") + " is not written by this stand-in.");
			}
		}

		private static void WritePlp(TdsWriter writer, byte[] data)
		{
			if (data == null)
			{
				writer.Long(-1);
				return;
			}
			writer.Long(data.Length);
			if (data.Length > 0)
			{
				writer.Int(data.Length);
				writer.Bytes(data);
			}
			writer.Int(0);
		}
		#endregion
	}
}

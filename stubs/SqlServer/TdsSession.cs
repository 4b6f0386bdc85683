// Stand-in for SQL Server: one client connection, its TDS messages and the PostgreSQL connection
// they are handed to. An RPC "name @a=.." runs SELECT * FROM name(a => ..); OUTPUT parameters are
// read back from the columns of the same name, otherwise the rows go back as a result set. In SQL
// text [x] becomes "x"; nothing else is rewritten.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Npgsql;

namespace SqlServerStandIn
{
	internal sealed class TdsSession
	{
		private const byte PreLoginMessage = 0x12, LoginMessage = 0x10, BatchMessage = 0x01, RpcMessage = 0x03,
			TransactionMessage = 0x0E, AttentionMessage = 0x06;
		private readonly TcpClient m_oClient;
		private readonly NetworkStream m_oStream;
		private readonly string m_tPostgres;
		private NpgsqlConnection m_oConnection;
		private bool m_fInTransaction;
		private long m_iTransactionID;
		private byte m_bPacketID;

		private sealed class Parameter
		{
			public string Name;
			public bool Output;
			public TdsType Type;
			public object Value;
		}

		public TdsSession(TcpClient client, string postgres)
		{
			m_oClient = client;
			m_oStream = client.GetStream();
			m_tPostgres = postgres;
		}

		public void Run()
		{
			try
			{
				byte type, status;
				byte[] message;
				while ((message = ReadMessage(out type, out status)) != null)
				{
					// A connection taken again from the client's pool starts afresh.
					if ((status & 0x08) != 0 && m_fInTransaction)
						EndTransaction("ROLLBACK");
					// On a reset only an open transaction is undone here, whereas SQL Server also
					// resets the session's other state.
					TdsWriter response = new TdsWriter();
					try
					{
						if (!Handle(type, new TdsBuffer(message), response))
						{
							Send(response.ToArray());
							break;
						}
					}
					catch (Exception ex) when (ex is NpgsqlException || ex is InvalidOperationException || ex is NotSupportedException || ex is InvalidCastException || ex is FormatException || ex is OverflowException)
					{
						// Every failure becomes error 50000 at severity 16, whereas SQL Server
						// sends each error's own number, severity and state.
						response = new TdsWriter();
						response.Error(50000, 16, ex is PostgresException ? ((PostgresException)ex).MessageText : ex.Message);
						response.Done(type == RpcMessage ? TdsWriter.DoneProcToken : TdsWriter.DoneToken, TdsWriter.DoneError, 0);
					}
					Send(response.ToArray());
				}
			}
			catch (IOException)
			{
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex);
			}
			finally
			{
				if (m_oConnection != null)
					m_oConnection.Dispose();
				m_oClient.Dispose();
			}
		}

		/// <summary>
		/// False when the connection is to be closed after the response.
		/// </summary>
		private bool Handle(byte type, TdsBuffer message, TdsWriter response)
		{
			switch (type)
			{
				case PreLoginMessage:
					PreLogin(response);
					return true;
				case LoginMessage:
					return Login(message, response);
				case BatchMessage:
					message.SkipAllHeaders();
					RunText(Translate(message.Unicode((message.Length - message.Position) / 2)), new List<Parameter>(), response, TdsWriter.DoneToken);
					return true;
				case RpcMessage:
					Rpc(message, response);
					return true;
				case TransactionMessage:
					Transaction(message, response);
					return true;
				case AttentionMessage:
					response.Done(TdsWriter.DoneToken, TdsWriter.DoneAttention, 0);
					return true;
				default:
					throw new NotSupportedException("TDS message type 0x" + type.ToString("X2") + " is not served by this stand-in.");
			}
		}

		#region Packets
		private byte[] ReadMessage(out byte type, out byte status)
		{
			MemoryStream message = new MemoryStream();
			byte[] header = new byte[8];
			type = 0;
			status = 0;
			do
			{
				if (!ReadExactly(header))
					return null;
				if (message.Length == 0)
				{
					type = header[0];
					status = header[1];
				}
				byte[] payload = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
				if (!ReadExactly(payload))
					return null;
				message.Write(payload);
			}
			while ((header[1] & 0x01) == 0);
			return message.ToArray();
		}

		private bool ReadExactly(byte[] buffer)
		{
			try
			{
				m_oStream.ReadExactly(buffer);
				return true;
			}
			catch (EndOfStreamException)
			{
				return false;
			}
		}

		/// <summary>
		/// Sends a server message in packets of at most 4096 bytes.
		/// </summary>
		private void Send(byte[] message)
		{
			int offset = 0;
			do
			{
				int size = Math.Min(4088, message.Length - offset);
				byte[] packet = new byte[size + 8];
				packet[0] = 0x04;
				packet[1] = (byte)(offset + size == message.Length ? 0x01 : 0x00);
				BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
				packet[5] = 0x35;
				packet[6] = ++m_bPacketID;
				Array.Copy(message, offset, packet, 8, size);
				m_oStream.Write(packet);
				offset += size;
			}
			while (offset < message.Length);
		}
		#endregion

		#region Login
		/// <summary>
		/// Answers version 15.0 without encryption, so the login comes in the clear.
		/// </summary>
		private static void PreLogin(TdsWriter response)
		{
			byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
			int offset = options.Length * 5 + 1;
			for (int i = 0; i < options.Length; i++)
			{
				response.Byte((byte)i);
				response.Byte((byte)(offset >> 8));
				response.Byte((byte)offset);
				response.Byte(0);
				response.Byte((byte)options[i].Length);
				offset += options[i].Length;
			}
			response.Byte(0xFF);
			foreach (byte[] option in options)
				response.Bytes(option);
		}

		/// <summary>
		/// Opens PostgreSQL with the login's user, password and database; a refused login is SQL
		/// Server's login-failed error.
		/// </summary>
		private bool Login(TdsBuffer message, TdsWriter response)
		{
			message.Position = 8;
			int packetSize = message.Int();
			string user = message.LoginString(40);
			string database = message.LoginString(68);
			message.Position = 44;
			int passwordOffset = message.UShort();
			int passwordChars = message.UShort();
			message.Position = passwordOffset;
			byte[] password = message.Bytes(passwordChars * 2);
			for (int i = 0; i < password.Length; i++)
			{
				int b = password[i] ^ 0xA5;
				password[i] = (byte)((b << 4 | b >> 4) & 0xFF);
			}
			NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(m_tPostgres);
			builder.Username = user;
			builder.Password = Encoding.Unicode.GetString(password);
			builder.Database = database;
			builder.Pooling = false;
			try
			{
				m_oConnection = new NpgsqlConnection(builder.ConnectionString);
				m_oConnection.Open();
			}
			catch (Exception ex) when (ex is NpgsqlException || ex is ArgumentException)
			{
				m_oConnection = null;
				response.Error(18456, 14, "Login failed for user '" + user + "'. " + ex.Message);
				response.Done(TdsWriter.DoneToken, TdsWriter.DoneError, 0);
				return false;
			}
			response.EnvChange(1, database, "master");
			response.EnvChange(7, TdsType.DefaultCollation, new byte[0]);
			// The client's requested packet size is reported as accepted, yet Send always splits
			// at 4096 bytes, whereas SQL Server then sends packets of the size it reported.
			response.EnvChange(4, packetSize.ToString(), "4096");
			response.LoginAck();
			response.Done(TdsWriter.DoneToken, 0, 0);
			return true;
		}
		#endregion

		#region Requests
		private void Transaction(TdsBuffer message, TdsWriter response)
		{
			message.SkipAllHeaders();
			int request = message.UShort();
			// The begin request's isolation level and transaction name are never read, whereas SQL
			// Server applies them.
			if (request == 5)
			{
				Execute("BEGIN");
				m_fInTransaction = true;
				response.EnvChange(8, BitConverter.GetBytes(++m_iTransactionID), new byte[0]);
			}
			else if (request == 7 || request == 8)
			{
				EndTransaction(request == 7 ? "COMMIT" : "ROLLBACK");
				response.EnvChange((byte)(request == 7 ? 9 : 10), new byte[0], BitConverter.GetBytes(m_iTransactionID));
			}
			else
				throw new NotSupportedException("Transaction request " + request + " is not served by this stand-in.");
			response.Done(TdsWriter.DoneToken, 0, 0);
		}

		private void EndTransaction(string sql)
		{
			m_fInTransaction = false;
			Execute(sql);
		}

		private void Execute(string sql)
		{
			using (NpgsqlCommand command = new NpgsqlCommand(sql, m_oConnection))
				command.ExecuteNonQuery();
		}

		private void Rpc(TdsBuffer message, TdsWriter response)
		{
			message.SkipAllHeaders();
			int nameLength = message.UShort();
			string name;
			if (nameLength != 0xFFFF)
				name = message.Unicode(nameLength);
			else if (message.UShort() == 10)
				name = "sp_executesql";
			else
				throw new NotSupportedException("Only sp_executesql is served by number.");
			message.UShort();
			List<Parameter> parameters = new List<Parameter>();
			while (message.Position < message.Length)
			{
				Parameter parameter = new Parameter();
				parameter.Name = message.Unicode(message.Byte());
				parameter.Output = (message.Byte() & 0x01) != 0;
				parameter.Type = TdsType.Read(message);
				parameter.Value = parameter.Type.ReadValue(message);
				parameters.Add(parameter);
			}

			if (name == "sp_executesql")
			{
				// @stmt, then the declaration of the parameters, then the parameters.
				RunText(Translate((string)parameters[0].Value), parameters.GetRange(2, parameters.Count - 2), response, TdsWriter.DoneInProcToken);
				response.ReturnStatus(0);
				response.Done(TdsWriter.DoneProcToken, 0, 0);
				return;
			}

			List<Parameter> inputs = parameters.FindAll(p => !p.Output);
			StringBuilder sql = new StringBuilder("SELECT * FROM ").Append(Translate(name)).Append('(');
			for (int i = 0; i < inputs.Count; i++)
				sql.Append(i > 0 ? ", " : "").Append('"').Append(inputs[i].Name.TrimStart('@').ToLowerInvariant()).Append("\" => $").Append(i + 1);
			sql.Append(')');
			using (NpgsqlCommand command = Command(sql.ToString(), inputs, false))
			using (NpgsqlDataReader reader = command.ExecuteReader())
			{
				List<object[]> rows = ReadRows(reader);
				if (parameters.Exists(p => p.Output))
				{
					// The return status is always 0 here, whereas SQL Server sends the value the
					// procedure returned.
					response.ReturnStatus(0);
					for (int i = 0; i < parameters.Count; i++)
					{
						if (!parameters[i].Output)
							continue;
						object value = DBNull.Value;
						for (int column = 0; column < reader.FieldCount && rows.Count > 0; column++)
						{
							if (string.Equals(reader.GetName(column), parameters[i].Name.TrimStart('@'), StringComparison.OrdinalIgnoreCase))
								value = rows[0][column];
						}
						response.ReturnValue(i, parameters[i].Name, parameters[i].Type, value);
					}
				}
				else
				{
					if (reader.FieldCount > 0 && reader.GetDataTypeName(0) != "void")
						WriteResult(reader, rows, response, TdsWriter.DoneInProcToken);
					response.ReturnStatus(0);
				}
			}
			response.Done(TdsWriter.DoneProcToken, 0, 0);
		}

		private NpgsqlCommand Command(string sql, List<Parameter> parameters, bool named)
		{
			NpgsqlCommand command = new NpgsqlCommand(sql, m_oConnection);
			foreach (Parameter parameter in parameters)
			{
				NpgsqlParameter p = named ? new NpgsqlParameter(parameter.Name.TrimStart('@'), parameter.Type.PgType) : new NpgsqlParameter { NpgsqlDbType = parameter.Type.PgType };
				p.Value = parameter.Value;
				command.Parameters.Add(p);
			}
			return command;
		}

		/// <summary>
		/// SQL text, its @name parameters given by name; every result set goes back.
		/// </summary>
		private void RunText(string sql, List<Parameter> parameters, TdsWriter response, byte doneToken)
		{
			using (NpgsqlCommand command = Command(sql, parameters, true))
			using (NpgsqlDataReader reader = command.ExecuteReader())
			{
				do
				{
					if (reader.FieldCount > 0)
						WriteResult(reader, ReadRows(reader), response, doneToken);
				}
				while (reader.NextResult());
				int affected = reader.RecordsAffected;
				response.Done(doneToken, doneToken == TdsWriter.DoneToken ? TdsWriter.DoneCount : TdsWriter.DoneCount | TdsWriter.DoneMore, Math.Max(affected, 0));
			}
		}

		private static List<object[]> ReadRows(NpgsqlDataReader reader)
		{
			List<object[]> rows = new List<object[]>();
			while (reader.Read())
			{
				object[] values = new object[reader.FieldCount];
				for (int i = 0; i < values.Length; i++)
					values[i] = reader.GetDataTypeName(i) == "void" ? DBNull.Value : reader.GetValue(i);
				rows.Add(values);
			}
			return rows;
		}

		/// <summary>
		/// A decimal column takes the largest scale among its values.
		/// </summary>
		private static void WriteResult(NpgsqlDataReader reader, List<object[]> rows, TdsWriter response, byte doneToken)
		{
			string[] names = new string[reader.FieldCount];
			TdsType[] types = new TdsType[reader.FieldCount];
			for (int i = 0; i < names.Length; i++)
			{
				byte scale = 0;
				foreach (object[] row in rows)
				{
					if (row[i] is decimal)
						scale = Math.Max(scale, ((decimal)row[i]).Scale);
				}
				names[i] = reader.GetName(i);
				types[i] = TdsType.ForColumn(reader.GetFieldType(i), scale);
			}
			response.ColMetadata(names, types);
			foreach (object[] row in rows)
				response.Row(types, row);
			response.Done(doneToken, TdsWriter.DoneCount | TdsWriter.DoneMore, rows.Count);
		}

		/// <summary>
		/// [x] becomes "x" ("]]" inside the brackets standing for "]"); quoted strings stay as
		/// they are.
		/// </summary>
		private static string Translate(string sql)
		{
			StringBuilder result = new StringBuilder(sql.Length);
			for (int i = 0; i < sql.Length; i++)
			{
				char c = sql[i];
				if (c == '\'')
				{
					int end = sql.IndexOf('\'', i + 1);
					end = end < 0 ? sql.Length - 1 : end;
					result.Append(sql, i, end - i + 1);
					i = end;
				}
				else if (c == '[')
				{
					result.Append('"');
					for (i++; i < sql.Length; i++)
					{
						if (sql[i] == ']' && i + 1 < sql.Length && sql[i + 1] == ']')
							result.Append(sql[i++]);
						else if (sql[i] == ']')
							break;
						else
							result.Append(sql[i] == '"' ? "\"\"" : sql[i].ToString());
					}
					result.Append('"');
				}
				else
					result.Append(c);
			}
			return result.ToString();
		}
		#endregion
	}
}

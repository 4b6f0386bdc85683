using System;
using System.Data;
using System.Data.SqlClient;

namespace ApexBaseClasses
{
	/// <summary>
	/// Stored-procedure helpers. Input parameters are given as name, value pairs; a TriState is
	/// sent as a bit or NULL and a NullableInt as an int or NULL. The ...Return... methods take the
	/// name of the OUTPUT parameter whose value they return as their last argument.
	/// </summary>
	public class Data
	{
		#region Connections
		public static SqlConnection OpenConnection(string connectionString)
		{
			SqlConnection connection = new SqlConnection(connectionString);
			connection.Open();
			return connection;
		}

		/// <summary>
		/// Opens and closes a connection with the given login; returns its connection string when
		/// the login opens, and null when it doesn't.
		/// </summary>
		public static string TestConnection(SqlConnection connection, int timeoutSeconds, string database, string server, string user, string password)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
			builder.DataSource = server;
			builder.InitialCatalog = database;
			builder.UserID = user;
			builder.Password = password;
			builder.ConnectTimeout = timeoutSeconds;
			builder.Pooling = false;
			connection.ConnectionString = builder.ConnectionString;
			try
			{
				connection.Open();
			}
			catch (SqlException)
			{
				return null;
			}
			connection.Close();
			return builder.ConnectionString;
		}

		/// <summary>
		/// True when the connection string logs in as the given SQL user.
		/// </summary>
		public static bool IsCurrentSQLUser(string connectionString, string user)
		{
			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
			return string.Compare(builder.UserID, user, StringComparison.OrdinalIgnoreCase) == 0;
		}
		#endregion

		#region Commands
		public static SqlCommand CreateSqlCommand(string storedProc, SqlConnection openConnection)
		{
			SqlCommand command = new SqlCommand(storedProc, openConnection);
			command.CommandType = CommandType.StoredProcedure;
			return command;
		}

		public static SqlCommand CreateSqlCommand(string storedProc, SqlTransaction transaction)
		{
			SqlCommand command = new SqlCommand(storedProc, transaction.Connection, transaction);
			command.CommandType = CommandType.StoredProcedure;
			return command;
		}

		public static SqlCommand CreateSqlCommandForCreate(string sql, SqlConnection openConnection)
		{
			SqlCommand command = new SqlCommand(sql, openConnection);
			command.CommandType = CommandType.Text;
			return command;
		}

		private static void AddParameters(SqlCommand command, object[] nameValuePairs, int count)
		{
			for (int i = 0; i + 1 < count; i += 2)
			{
				string name = (string)nameValuePairs[i];
				object value = nameValuePairs[i + 1];
				if (value is TriState)
					command.Parameters.Add(name, SqlDbType.Bit).Value = ((TriState)value).Value;
				else if (value is NullableInt)
					command.Parameters.Add(name, SqlDbType.Int).Value = ((NullableInt)value).Value;
				else
					command.Parameters.AddWithValue(name, value);
			}
		}

		private static object ExecuteReturnOutput(SqlCommand command, object[] args, SqlDbType type)
		{
			AddParameters(command, args, args.Length - 1);
			SqlParameter output = command.Parameters.Add((string)args[args.Length - 1], type);
			if (type == SqlDbType.NVarChar)
				output.Size = 4000;
			output.Direction = ParameterDirection.Output;
			command.ExecuteNonQuery();
			return output.Value;
		}
		#endregion

		#region Execute
		public static IDataReader ExecuteCommandReturnReader(SqlConnection openConnection, string storedProc, params object[] nameValuePairs)
		{
			SqlCommand command = CreateSqlCommand(storedProc, openConnection);
			AddParameters(command, nameValuePairs, nameValuePairs.Length);
			return command.ExecuteReader();
		}

		public static void ExecuteCommand(SqlConnection openConnection, string storedProc, params object[] nameValuePairs)
		{
			SqlCommand command = CreateSqlCommand(storedProc, openConnection);
			AddParameters(command, nameValuePairs, nameValuePairs.Length);
			command.ExecuteNonQuery();
		}

		public static void ExecuteCommand(SqlTransaction transaction, string storedProc, params object[] nameValuePairs)
		{
			SqlCommand command = CreateSqlCommand(storedProc, transaction);
			AddParameters(command, nameValuePairs, nameValuePairs.Length);
			command.ExecuteNonQuery();
		}

		public static int ExecuteCommandReturnInt(SqlConnection openConnection, string storedProc, params object[] nameValuePairsAndOutputName)
		{
			return (int)ExecuteReturnOutput(CreateSqlCommand(storedProc, openConnection), nameValuePairsAndOutputName, SqlDbType.Int);
		}

		public static int ExecuteCommandReturnInt(SqlTransaction transaction, string storedProc, params object[] nameValuePairsAndOutputName)
		{
			return (int)ExecuteReturnOutput(CreateSqlCommand(storedProc, transaction), nameValuePairsAndOutputName, SqlDbType.Int);
		}

		/// <summary>
		/// A NULL output comes back as null.
		/// </summary>
		public static string ExecuteCommandReturnString(SqlConnection openConnection, string storedProc, params object[] nameValuePairsAndOutputName)
		{
			object value = ExecuteReturnOutput(CreateSqlCommand(storedProc, openConnection), nameValuePairsAndOutputName, SqlDbType.NVarChar);
			return value as string;
		}

		public static string ExecuteCommandReturnString(SqlTransaction transaction, string storedProc, params object[] nameValuePairsAndOutputName)
		{
			object value = ExecuteReturnOutput(CreateSqlCommand(storedProc, transaction), nameValuePairsAndOutputName, SqlDbType.NVarChar);
			return value as string;
		}

		public static bool ExecuteCommandReturnBool(SqlConnection openConnection, string storedProc, params object[] nameValuePairsAndOutputName)
		{
			return (bool)ExecuteReturnOutput(CreateSqlCommand(storedProc, openConnection), nameValuePairsAndOutputName, SqlDbType.Bit);
		}

		/// <summary>
		/// The input is typed Int even when it is DBNull.Value.
		/// </summary>
		public static int ExecuteCommandIntReturnInt(SqlConnection openConnection, string storedProc, string parameterName, object intOrDBNull, string outputName)
		{
			SqlCommand command = CreateSqlCommand(storedProc, openConnection);
			command.Parameters.Add(parameterName, SqlDbType.Int).Value = intOrDBNull;
			return (int)ExecuteReturnOutput(command, new object[] { outputName }, SqlDbType.Int);
		}
		#endregion

		#region Conversion
		/// <summary>
		/// Copies every row into a DataTable whose columns have the reader's names and types; the
		/// reader is left at its end, not closed.
		/// </summary>
		public static DataTable ConvertDataReaderToDataTable(IDataReader reader)
		{
			DataTable table = new DataTable();
			for (int i = 0; i < reader.FieldCount; i++)
				table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
			object[] values = new object[reader.FieldCount];
			while (reader.Read())
			{
				reader.GetValues(values);
				table.Rows.Add(values);
			}
			return table;
		}
		#endregion
	}
}

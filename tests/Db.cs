using System;
using System.Data.SqlClient;
using ApexBaseClasses;

namespace Tests
{
	/// <summary>
	/// The HR database behind the SQL Server stand-in, as stubs/start leaves it.
	/// </summary>
	internal static class Db
	{
		public static string ConnectionString
		{
			get { return Environment.GetEnvironmentVariable("HR_CONNECTION_STRING") ?? "Server=127.0.0.1,14330;Database=IHR;User ID=hr;Password=hr-stand-in"; }
		}

		public static SqlConnection Open()
		{
			return Data.OpenConnection(ConnectionString);
		}

		/// <summary>
		/// SQL text with @name parameters given as name, value pairs.
		/// </summary>
		public static object Scalar(SqlConnection connection, string sql, params object[] nameValuePairs)
		{
			SqlCommand command = Data.CreateSqlCommandForCreate(sql, connection);
			for (int i = 0; i < nameValuePairs.Length; i += 2)
				command.Parameters.AddWithValue((string)nameValuePairs[i], nameValuePairs[i + 1]);
			return command.ExecuteScalar();
		}

		/// <summary>
		/// Runs body while the database reports the given schema version.
		/// </summary>
		public static void WithVersion(SqlConnection connection, int version, Action body)
		{
			Scalar(connection, "UPDATE dbo.Company SET [Version] = @version", "@version", version);
			try
			{
				body();
			}
			finally
			{
				Scalar(connection, "UPDATE dbo.Company SET [Version] = 235");
			}
		}
	}
}

// Stand-in for SQL Server, which can't be had here. It listens on 127.0.0.1, speaks the part of
// TDS 7.4 that Mono's System.Data.SqlClient sends, and hands every request to PostgreSQL on a
// connection opened with the login's own user, password and database.
//
// Settings (environment): HR_SQL_PORT, the port it listens on (default 14330); HR_PG_HOST and
// HR_PG_PORT, where PostgreSQL is (default 127.0.0.1:5432).
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace SqlServerStandIn
{
	public static class Program
	{
		public static void Main()
		{
			int port = int.Parse(Setting("HR_SQL_PORT", "14330"));
			string postgres = "Host=" + Setting("HR_PG_HOST", "127.0.0.1") + ";Port=" + Setting("HR_PG_PORT", "5432");
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port + ", PostgreSQL at " + postgres);
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				client.NoDelay = true;
				Task.Run(() => new TdsSession(client, postgres).Run());
			}
		}

		private static string Setting(string name, string defaultValue)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}
	}
}

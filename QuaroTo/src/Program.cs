using System;

namespace QuaroTo
{
	/// <summary>
	/// Runs the LDAP sync service once with the settings of QuaroTo.exe.config.
	/// </summary>
	public class Program
	{
		public const string ServiceName = "QuaroTo";

		public static int Main()
		{
			LDAPSyncService service = new LDAPSyncService(ServiceName);
			try
			{
				service.SyncLDAP();
				service.SaveResult();
			}
			catch (Exception ex)
			{
				service.LogException(ex);
				return 1;
			}
			return 0;
		}
	}
}

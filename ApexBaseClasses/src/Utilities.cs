using System;
using System.Text;

namespace ApexBaseClasses
{
	public class MathUtilities
	{
		/// <summary>
		/// Raises or lowers the bits of flag in flags.
		/// </summary>
		public static void SetFlag(ref int flags, int flag, bool raise)
		{
			if (raise)
				flags |= flag;
			else
				flags &= ~flag;
		}
	}

	public class StringUtilities
	{
		/// <summary>
		/// Spells an identifier for users: "TabularEmployeeReport" becomes "Tabular Employee
		/// Report".
		/// </summary>
		public static string FormatObjectName(string name)
		{
			StringBuilder sb = new StringBuilder(name.Length + 8);
			for (int i = 0; i < name.Length; i++)
			{
				if (i > 0 && char.IsUpper(name[i]) && char.IsLower(name[i - 1]))
					sb.Append(' ');
				sb.Append(name[i]);
			}
			return sb.ToString();
		}
	}

	public class Debug
	{
		public static void AssertIfNull(object value, string name)
		{
			if (value == null)
				throw new ApplicationException(name + " was null.");
		}
	}

	public class BAMUtilities
	{
		/// <summary>
		/// The exception's message followed by those of its inner exceptions.
		/// </summary>
		public static string GetErrorMessage(Exception ex)
		{
			StringBuilder sb = new StringBuilder(ex.Message);
			for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
				sb.Append(" ").Append(inner.Message);
			return sb.ToString();
		}
	}

	/// <summary>
	/// An error whose message is meant for the user as it stands.
	/// </summary>
	public class FriendlyException : ApplicationException
	{
		public FriendlyException(string message) : base(message)
		{
		}
	}
}

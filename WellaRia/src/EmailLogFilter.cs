/*
 * Serializable email log filter with empty message and recipient text, sorted by send time in
 * descending order.
 */
using System;

namespace WellaRia
{
	[Serializable ]
	public class EmailLogFilter : object
	{
		public string Message = "";
		public string Recipient = "";
		public ReminderEmailListSortEnum SortBy = ReminderEmailListSortEnum.SentDesc ;
	}
}

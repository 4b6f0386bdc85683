/*
 * Serializable statement filter that defaults to ignoring small statements with TriState.True for
 * invoice balance. IsValid checks only that TriState for null.
 */
using System;
using ApexBaseClasses;

namespace WellaRia
{
	[Serializable ]
	public class StatementFilter
	{
		public bool IsValid()
		{
			return !(this.StatementInvoiceBalance == null);
		}
		public StatementFlagEnum StatementFlags = StatementFlagEnum.IgnoreSmallStatements;
		public TriState StatementInvoiceBalance = TriState.True ;
	}
}

/*
 * Extends ReportTemplate3 with output selections and a hashtable of settings, and saves templates
 * through the spReportTemplate3Insert and spReportTemplate3Update stored procedures.
 * FillParameters sends the name, flags, basis and menu as columns, and sends a binary-serialized
 * copy of the whole template as @fields_stream. Insert returns the new ID, and Update finds the
 * row by ReportID.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using ApexBaseClasses;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace WellaRia
{
	[Serializable]
	public class ReportTemplate4 : ReportTemplate3
	{
		public ReportOutputSelections ReportOutputSelections;
		protected Hashtable SettingsHash;

		[NonSerialized]
		private Hashtable m_oTempSettingsHash = new Hashtable();
		protected Hashtable TempSettingsHash { get { return (m_oTempSettingsHash); } }

		public override void Reset()
		{
			base.Reset ();
			SettingsHash = new Hashtable();
			m_oTempSettingsHash = new Hashtable();
			ReportOutputSelections = new ReportOutputSelections();
		}

		public ReportTemplate4()
		{
			Reset();
		}

		/// <summary>
		/// Only base(source) runs here; this constructor body does not set this class's own fields.
		/// </summary>
		public ReportTemplate4(ReportTemplate3 source)
			: base(source)
		{
		}

		/// <summary>
		/// A null source gives fresh defaults, and a copied result that fails IsValid is discarded
		/// by Reset.
		/// </summary>
		public ReportTemplate4(ReportTemplate4 source)
		{
			if (source == null)
			{
				Reset();
				return;
			}
			source.CopyTo(this);
			if (!IsValid())
				Reset();
		}

		/// <summary>
		/// Valid only when the base is valid, SettingsHash exists, and ReportOutputSelections
		/// exists and is itself valid.
		/// </summary>
		public override bool IsValid()
		{
			bool bValid = base.IsValid();
			bValid = bValid && this.SettingsHash != null
				&& this.ReportOutputSelections != null
				&& this.ReportOutputSelections.IsValid();
			return bValid;
		}

		public void CopyTo(ReportTemplate4 target)
		{
			Debug.AssertIfNull(target, "target");
			Debug.AssertIfNull(target.ReportOutputSelections, "target.ReportOutputSelections");
			Debug.AssertIfNull(target.SettingsHash, "target.SettingsHash");

			base.CopyTo (target);
			// The target's ReportOutputSelections and SettingsHash must already exist; Reset
			// creates both.
			this.ReportOutputSelections.CopyTo(target.ReportOutputSelections);
			// Clearing first makes the target hold exactly the source's keys; the values are
			// copied as references, so they are shared and not cloned.
			target.SettingsHash.Clear();
			foreach (object key in this.SettingsHash.Keys)
				target.SettingsHash[key] = this.SettingsHash[key];
		}

		public override string ToString() { return(this.Name); }

		public string Basis
		{
			// Shows BasisID's enum name as formatted by FormatObjectName.
			get { return(StringUtilities.FormatObjectName(this.BasisID.ToString())); }
		}

		private void FillParameters(SqlParameterCollection parameters)
		{
			parameters.Add("@template", SqlDbType.VarChar, 50).Value = this.Name;
			parameters.Add("@flags", SqlDbType.Int).Value = (int)Flags;
			parameters.Add("@basis_id", SqlDbType.Int).Value = (int)BasisID;
			parameters.Add("@parent_menu_id", SqlDbType.Int).Value = (int)this.ParentMenuID;
			// @tag is always sent as 0.
			parameters.Add("@tag", SqlDbType.Int).Value = 0;
			// A new instance is serialized instead of this one, so the stream holds only the state
			// that CopyTo transfers.
			ReportTemplate4 temp = new ReportTemplate4();
			this.CopyTo(temp);
			using (MemoryStream mem = new MemoryStream(1024))
			{
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(mem, temp);
				// The stream's byte array goes into an Image parameter.
				parameters.Add("@fields_stream", SqlDbType.Image).Value = mem.ToArray();
			}
		}

		public void Update(SqlConnection openConnection)
		{
			// The two Update overloads differ only in whether the command runs on a connection or
			// inside a transaction.
			MyUpdate(Data.CreateSqlCommand("spReportTemplate3Update", openConnection));
		}

		public void Update(SqlTransaction transaction)
		{
			MyUpdate(Data.CreateSqlCommand("spReportTemplate3Update", transaction));
		}

		private void MyUpdate(SqlCommand command)
		{
			SqlParameterCollection parameters = command.Parameters;
			this.FillParameters(parameters);
			// The update finds the row by ReportID, so ReportID must hold the ID returned by
			// Insert.
			parameters.Add("@template_id", SqlDbType.Int).Value = this.ReportID;
			command.ExecuteNonQuery();
		}

		public int Insert(SqlConnection openConnection)
		{
			return (MyInsert(Data.CreateSqlCommand("spReportTemplate3Insert", openConnection)));
		}

		public int Insert(SqlTransaction transaction)
		{
			return (MyInsert(Data.CreateSqlCommand("spReportTemplate3Insert", transaction)));
		}

		private int MyInsert(SqlCommand command)
		{
			SqlParameterCollection parameters = command.Parameters;
			FillParameters(parameters);
			// Declared as an output parameter so that the stored procedure can return the new
			// row's ID.
			SqlParameter o = parameters.Add("@template_id", SqlDbType.Int);
			o.Direction = ParameterDirection.Output;
			command.ExecuteNonQuery();
			// Returns the new template ID from the output parameter; it is not written to ReportID
			// here.
			return ((int)o.Value);
		}
	}
}

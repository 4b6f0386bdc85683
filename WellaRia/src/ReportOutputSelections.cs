using System;
using WellaRia;

namespace WellaRia
{
	/// <summary>
	/// Describes how and where the output of a report is saved.
	/// </summary>
    [Serializable]
    public class ReportOutputSelections
	{


		#region Properties
		/// <summary>
		/// True if we are saving the output to a file.
		/// </summary>
        public bool SaveToFile;
		/// <summary>
		/// The format of the saved file whose path we are describing.
		/// </summary>
		public ReportExportFormatEnum Format;

		/// <summary>
		/// The folder where newly saved files should be placed.
		/// </summary>
        public string Path;

		#endregion

		#region Public Methods

		public ReportOutputSelections()
		{
			Reset();
		}

		public void CopyTo(ReportOutputSelections target)
		{
			if (target == null) {
				// A null target fails here, before any field is written.
				throw new System.ApplicationException("target was null.");
			}

			target.SaveToFile = SaveToFile;
			target.Format = Format;
			target.Path = Path;
		}
		public void Reset()
		{
			SaveToFile = false;
			Format = ReportExportFormatEnum.CSV;
			Path = "";
		}


		public bool IsValid()
		{
			// Only a null path fails. The empty path left by Reset passes, whatever SaveToFile
			// says.
			return Path != null;
		}

		#endregion

    }
}

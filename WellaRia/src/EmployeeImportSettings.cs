/*
 * Serializable options for importing employees from a file: field mappings, the source path, an
 * optional path for failed lines, and flags for transaction use, time rounding, inactive new hires
 * and skipping the first row. Copy builds a new instance field by field.
 */
using System;
using ApexBaseClasses.Collections;
using ApexBaseClasses.Collections.Property;
using ApexBaseClasses;

namespace WellaRia
{
	[Serializable ]
	public class EmployeeImportSettings
	{
		#region Instance Data

		public PeopleFieldCollection Mappings = new PeopleFieldCollection();
		public string ImportFilePath = "";
		public bool Transaction = true;
		public string WriteFailedLinesToFilePath = "";
		public bool RoundThirdsOfHoursToTensOfMinutes = true;
		public bool ImportNewEmployeesInactive = false;
		public bool SkipFirstRow = true ;
		#endregion
		#region Methods
		/// <summary>
		/// Copies each field declared here into a new instance. Mappings is assigned as it is, and
		/// no call duplicates the collection.
		/// </summary>
		public EmployeeImportSettings Copy()
		{
			EmployeeImportSettings result;
			
			result = new EmployeeImportSettings() ;
			result.Mappings = Mappings ;
			result.ImportFilePath = ImportFilePath ;
			result.Transaction = Transaction ;
			result.WriteFailedLinesToFilePath = WriteFailedLinesToFilePath ;
			result.RoundThirdsOfHoursToTensOfMinutes = RoundThirdsOfHoursToTensOfMinutes ;
			result.ImportNewEmployeesInactive = ImportNewEmployeesInactive ;
			result.SkipFirstRow = SkipFirstRow ;
			return result;
		}

		#endregion
	}
}

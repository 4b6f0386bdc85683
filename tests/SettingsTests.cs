/*
 * Tests the saved filter and report settings. The defaults must validate, nulling a required field
 * must invalidate them, and values must survive a BinaryFormatter round trip. RoundTrip is also
 * used by ReportTemplateTests. It works only for types that BinaryFormatter can serialize.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ApexBaseClasses;
using Apex32BitBOs;
using WellaRia;
using Xunit;

namespace Tests
{
	public class SettingsTests
	{
		internal static T RoundTrip<T>(T value)
		{
			using (MemoryStream mem = new MemoryStream())
			{
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(mem, value);
				// The stream is rewound because Serialize leaves its position at the end, where
				// Deserialize would find nothing.
				mem.Position = 0;
				return (T)bf.Deserialize(mem);
			}
		}

		[Fact]
		public void DefaultsAreValid()
		{
			Assert.True(new BatchInvoicesDefaults().IsValid());
			Assert.True(new BenefitWLSettings().IsValid());
			Assert.True(new CheckListFilterDefaults().IsValid());
			Assert.True(new CompReportFilterDefaults().IsValid());
			Assert.True(new PeriodBenefitReportSettings().IsValid());
			Assert.True(new TimeSummaryFilterSettings().IsValid());
			Assert.True(new TimeSummaryPayrollFilterSettings().IsValid());
			Assert.True(new StatementFilter().IsValid());
			Assert.True(new TrainingReportSettings().IsValid());
		}

		[Fact]
		public void LeaveFilterDefaultsNarrowStatusAndRejectZeroMasks()
		{
			// LeaveFilterControlDefaults uses IsInvalid, the opposite sense of the other types'
			// IsValid.
			Assert.False(new LeaveFilterControlDefaults().IsInvalid());
			// Each factory narrows StatusMask to a single status.
			Assert.Equal(LOAStatusEnum.Approved, LeaveFilterControlDefaults.CreateApprovedDefaults().StatusMask);
			Assert.Equal(LOAStatusEnum.Denied, LeaveFilterControlDefaults.CreateDeniedDefaults().StatusMask);
			LeaveFilterControlDefaults pending = LeaveFilterControlDefaults.CreatePendingDefaults();
			Assert.Equal(LOAStatusEnum.Pending, pending.StatusMask);
			// A zero LeaveFieldMask, like a null SortField below, makes the defaults invalid.
			pending.LeaveFieldMask = 0;
			Assert.True(pending.IsInvalid());
			LeaveFilterControlDefaults noSort = new LeaveFilterControlDefaults();
			noSort.SortField = null;
			Assert.True(noSort.IsInvalid());
		}

		[Fact]
		public void ImportSettingsCopyIsShallow()
		{
			EmployeeImportSettings source = new EmployeeImportSettings();
			source.ImportFilePath = "in.csv";
			source.SkipFirstRow = false;
			EmployeeImportSettings copy = source.Copy();
			// Copy is shallow: Mappings is the same instance, while the path and flags are copied
			// as values.
			Assert.Same(source.Mappings, copy.Mappings);
			Assert.Equal("in.csv", copy.ImportFilePath);
			Assert.False(copy.SkipFirstRow);
			Assert.True(copy.Transaction);
		}

		[Fact]
		public void SavedSettingsSurviveSerializationAndNullFieldsAreInvalid()
		{
			TrainingReportSettings training = new TrainingReportSettings();
			// TrainingID is set through ID and read back through Value.
			training.TrainingID.ID = 12;
			training.Completed = TriState.True;
			TrainingReportSettings copy = RoundTrip(training);
			Assert.True(copy.IsValid());
			Assert.Equal(12, copy.TrainingID.Value);
			Assert.True(copy.Completed.IsTrue());
			Assert.True(copy.Criteria.Active.IsTrue());
			// Criteria, SelectedPeriod and Filter are each required by their type's IsValid.
			copy.Criteria = null;
			Assert.False(copy.IsValid());
			CheckListFilterDefaults checkList = RoundTrip(new CheckListFilterDefaults());
			checkList.SelectedPeriod = null;
			Assert.False(checkList.IsValid());
			BatchInvoicesDefaults batch = new BatchInvoicesDefaults();
			batch.Filter = null;
			Assert.False(batch.IsValid());
		}
	}
}

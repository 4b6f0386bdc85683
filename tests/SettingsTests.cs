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
				mem.Position = 0;
				return (T)bf.Deserialize(mem);
			}
		}

		[Fact]
		public void DefaultsAreValid()
		{
			BatchInvoicesDefaults batch = new BatchInvoicesDefaults();
			Assert.True(batch.IsValid());
			Assert.Equal(30, batch.DueDays);
			BenefitPivotReportSettings pivot = new BenefitPivotReportSettings();
			Assert.Equal(EmployeeBenefitReportAxisEnum.Department, pivot.RowGrouping);
			Assert.Equal(EmployeeBenefitReportAxisEnum.Coverage, pivot.ColumnGrouping);
			Assert.True(new BenefitWLSettings().IsValid());
			CheckListFilterDefaults checkList = new CheckListFilterDefaults();
			Assert.True(checkList.IsValid());
			Assert.False(checkList.Completed.IsTrue());
			Assert.Equal(PeriodOptionEnum.Everything, ((SelectedPeriodStandard)checkList.SelectedPeriod).SelectedStandardOption);
			CompReportFilterDefaults comp = new CompReportFilterDefaults();
			Assert.True(comp.IsValid());
			Assert.Equal(Company.IntervalTag.YearToDate, comp.PeriodID);
			Assert.Equal(PeriodOptionEnum.YearToDate, ((SelectedPeriodStandard)comp.SelectedPeriod).SelectedStandardOption);
			PeriodBenefitReportSettings benefit = new PeriodBenefitReportSettings();
			Assert.True(benefit.IsValid());
			Assert.Equal("none", benefit.BenefitID.ToString("none"));
			Assert.Equal(ReminderEmailListSortEnum.SentDesc, new EmailLogFilter().SortBy);
			TimeSummaryFilterSettings summary = new TimeSummaryFilterSettings();
			Assert.True(summary.IsValid());
			Assert.Equal(int.MaxValue, summary.LeaveTypeMask);
			Assert.True(new TimeSummaryPayrollFilterSettings().IsValid());
			ProfileFilter profile = new ProfileFilter();
			Assert.Equal(System.DateTime.MinValue, profile.Start);
			StatementFilter statement = new StatementFilter();
			Assert.True(statement.IsValid());
			Assert.True(statement.StatementInvoiceBalance.IsTrue());
			TimeAuthorizationFilter authorization = new TimeAuthorizationFilter();
			Assert.Equal(System.DBNull.Value, authorization.DepartmentID.Value);
			TrainingReportSettings training = new TrainingReportSettings();
			Assert.True(training.IsValid());
			Assert.Equal("Null", training.Completed.ToString());
		}

		[Fact]
		public void PresetsAreFreshInstances()
		{
			BenefitWLSettings a = new BenefitWLSettings();
			BenefitWLSettings b = new BenefitWLSettings();
			a.BenefitID.ID = 5;
			Assert.Equal(System.DBNull.Value, b.BenefitID.Value);
			Assert.Equal(5, a.BenefitID.Value);
			Assert.NotSame(a.Criteria, b.Criteria);
			Assert.NotSame(FilterCriteriaEmployees.BatchCreateInvoices(), FilterCriteriaEmployees.BatchCreateInvoices());
		}

		[Fact]
		public void LeaveFilterDefaultsNarrowStatusAndRejectZeroMasks()
		{
			Assert.False(new LeaveFilterControlDefaults().IsInvalid());
			Assert.Equal(LOAStatusEnum.Approved, LeaveFilterControlDefaults.CreateApprovedDefaults().StatusMask);
			Assert.Equal(LOAStatusEnum.Denied, LeaveFilterControlDefaults.CreateDeniedDefaults().StatusMask);
			LeaveFilterControlDefaults pending = LeaveFilterControlDefaults.CreatePendingDefaults();
			Assert.Equal(LOAStatusEnum.Pending, pending.StatusMask);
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
			Assert.Same(source.Mappings, copy.Mappings);
			Assert.Equal("in.csv", copy.ImportFilePath);
			Assert.False(copy.SkipFirstRow);
			Assert.True(copy.Transaction);
		}

		[Fact]
		public void SavedSettingsSurviveSerializationAndNullFieldsAreInvalid()
		{
			TrainingReportSettings training = new TrainingReportSettings();
			training.TrainingID.ID = 12;
			training.Completed = TriState.True;
			TrainingReportSettings copy = RoundTrip(training);
			Assert.True(copy.IsValid());
			Assert.Equal(12, copy.TrainingID.Value);
			Assert.True(copy.Completed.IsTrue());
			Assert.True(copy.Criteria.Active.IsTrue());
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

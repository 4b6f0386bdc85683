/*
 * Tests the custom report templates: constructor defaults, IsValid, flags through
 * SetFlag/IsFlagSet and the IReportTemplateListItem view, copy construction, and a binary round
 * trip of a period template. The copy constructor takes over a valid source's values but falls
 * back to defaults when the source is invalid. The tests reach the invalid case by clearing the
 * source's Filter.
 */
using System;
using ApexBaseClasses;
using WellaRia;
using Xunit;

namespace Tests
{
	public class ReportTemplateTests
	{
		[Fact]
		public void TemplatesResetValidateAndCopy()
		{
			ReportTemplate4EmployeesPeriod template = new ReportTemplate4EmployeesPeriod();
			// A new template is invalid; setting selected columns and a name makes it valid.
			Assert.False(template.IsValid());
			template.SelectedColumns = new string[] { "Last Name" };
			template.Name = "Staff";
			Assert.True(template.IsValid());
			// Defaults: the filter's Active is true, the period is All, and the basis and parent
			// menu are fixed.
			Assert.True(template.Filter.Active.IsTrue());
			Assert.Equal(PeriodRadioEnum.All, template.Period.SelectedRadio);
			Assert.Equal("Tabular Employee Report", template.Basis);
			Assert.Equal(CustomReportMenuEnum.Modified, ((IReportTemplateListItem)template).ParentMenuID);
			template.SetFlag(CustomReportFlagEnum.Default, true);
			Assert.True(template.IsFlagSet(CustomReportFlagEnum.Default));
			Assert.True(((IReportTemplateListItem)template).Default);
			template.ReportOutputSelections.Path = "/tmp";

			// The copy shares the source's Filter instance (Assert.Same), so a change to one
			// filter shows in both. Name, output path and flags are carried over.
			ReportTemplate4EmployeesPeriod copy = new ReportTemplate4EmployeesPeriod(template);
			Assert.Equal("Staff", copy.Name);
			Assert.Equal("/tmp", copy.ReportOutputSelections.Path);
			Assert.Same(template.Filter, copy.Filter);
			Assert.True(copy.IsFlagSet(CustomReportFlagEnum.Default));
			template.SetFlag(CustomReportFlagEnum.Default, false);
			Assert.False(template.IsFlagSet(CustomReportFlagEnum.Default));

			// A null Filter invalidates the source, so the copy gets defaults: no columns, no
			// Default flag and a new Filter.
			template.Filter = null;
			ReportTemplate4EmployeesPeriod invalidCopy = new ReportTemplate4EmployeesPeriod(template);
			Assert.Empty(invalidCopy.SelectedColumns);
			Assert.False(invalidCopy.IsFlagSet(CustomReportFlagEnum.Default));
			Assert.NotNull(invalidCopy.Filter);
			// A null source also gives defaults, with Name set to the empty string and not left
			// null.
			ReportTemplate4Employees fromNull = new ReportTemplate4Employees(null);
			Assert.Equal("", fromNull.Name);
			Assert.False(fromNull.IsValid());
		}

		[Fact]
		public void PeriodTemplateKeepsPeriodFirst()
		{
			ReportTemplate4Period template = new ReportTemplate4Period();
			template.SelectedColumns = new string[] { "Hired" };
			Assert.True(template.IsValid());
			// The period template starts with a standard period whose option is Everything.
			Assert.Equal(PeriodOptionEnum.Everything, ((SelectedPeriodStandard)template.Period).SelectedStandardOption);
			template.Period = new SelectedPeriodCustom(DateTime.Today, DateTime.Today);
			// The custom period and the columns must both survive BinaryFormatter serialization.
			ReportTemplate4Period copy = SettingsTests.RoundTrip(template);
			Assert.True(copy.IsValid());
			Assert.Equal(PeriodRadioEnum.CustomPeriod, copy.Period.SelectedRadio);
			Assert.Equal(new string[] { "Hired" }, copy.SelectedColumns);
			// Both Period and the output Path are required for IsValid.
			copy.Period = null;
			Assert.False(copy.IsValid());
			ReportTemplate4Period noPath = new ReportTemplate4Period();
			noPath.SelectedColumns = new string[] { "Hired" };
			noPath.ReportOutputSelections.Path = null;
			Assert.False(noPath.IsValid());
		}

		[Fact]
		public void ListItemAndOutputSelections()
		{
			// Default is a view of the Default bit in Flags; setting it false leaves Flags at
			// zero.
			ReportTemplate4ListItem item = new ReportTemplate4ListItem();
			Assert.False(item.Default);
			item.Default = true;
			Assert.Equal(CustomReportFlagEnum.Default, item.Flags);
			item.Default = false;
			Assert.Equal((CustomReportFlagEnum)0, item.Flags);

			ReportOutputSelections output = new ReportOutputSelections();
			// A new ReportOutputSelections is valid; a null Path makes it invalid.
			Assert.True(output.IsValid());
			output.SaveToFile = true;
			output.Path = "/out";
			ReportOutputSelections target = new ReportOutputSelections();
			output.CopyTo(target);
			Assert.True(target.SaveToFile);
			Assert.Equal("/out", target.Path);
			// CopyTo with a null target throws ApplicationException.
			Assert.Throws<ApplicationException>(() => output.CopyTo(null));
			target.Path = null;
			Assert.False(target.IsValid());
		}
	}
}

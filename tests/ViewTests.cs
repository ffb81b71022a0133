/*
 * Tests that run the Windows application's view controllers against a real model whose data file
 * sits in a temporary folder. They check that list and totals views follow the model as entries
 * start, stop and get deleted. They also check that week, month and range controls pick the right
 * dates, and that clicking a column sorts rows. xUnit builds a fresh instance, and so a fresh
 * folder and model, for each test, and Dispose deletes that folder recursively.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Jalvimex.OneTime.Model;
using Jalvimex.OneTime.WindowsApplication;
using Xunit;

namespace Jalvimex.OneTime.Tests
{
	public class ViewTests : IDisposable
	{
		private readonly string folder = Helpers.TempFolder();
		private readonly Model.Model model;
		/// <summary>
		/// Always at least 28 days back, so entries dated here fall outside the current week and
		/// month.
		/// </summary>
		private readonly DateTime lastMonth = DateTime.Today.AddMonths(-1);

		public ViewTests()
		{
			this.model = new Model.Model(Path.Combine(this.folder, "OneTime.dat"));
		}

		public void Dispose()
		{
			if (Directory.Exists(this.folder))
				Directory.Delete(this.folder, true);
		}

		/// <summary>
		/// Reads one subitem's text from every row, in display order, so sorting and row layout can
		/// be compared as plain arrays.
		/// </summary>
		private static string[] Column(ListView view, int column)
		{
			return view.Items.Cast<ListViewItem>().Select(item => item.SubItems[column].Text).ToArray();
		}

		/// <summary>
		/// Starts, stops and deletes an entry, checking the list after each step.
		/// </summary>
		private void FollowInList(TimedActivitiesView view)
		{
			this.model.Start("a");
			Assert.Equal(new[] { "a" }, Column(view, 4));
			// Subitem 2 holds the stop time and stays blank while the entry is still running.
			Assert.Equal("", view.Items[0].SubItems[2].Text);
			TimedActivity a = (TimedActivity) view.Items[0].Tag;
			this.model.Stop();
			// After Stop, the row shows the entry's stop time in short time format.
			Assert.Equal(a.Stop.ToShortTimeString(), view.Items[0].SubItems[2].Text);
			this.model.Delete(a);
			Assert.Empty(view.Items);
		}

		/// <summary>
		/// The same for totals: the entry's row comes with the Total row and is rebuilt on stop.
		/// </summary>
		private void FollowInTotals(TotalActivitiesView view)
		{
			this.model.Start("a");
			// Each totals view lists the activity rows, then a blank row, then a Total row.
			Assert.Equal(new[] { "a", "", "Total" }, Column(view, 1));
			ListViewItem row = view.Items[0];
			this.model.Stop();
			// Stopping rebuilds the rows rather than updating the existing row object.
			Assert.NotSame(row, view.Items[0]);
			// The entry is fetched from the model for today and must be the only one there, since
			// totals rows are not used to reach it.
			this.model.Delete((TimedActivity) this.model.GetTimedActivities(DateTime.Today, DateTime.Today).Cast<object>().Single());
			Assert.Empty(view.Items);
		}

		[Fact]
		public void WeekListFollowsTheModelAndItsButtonsMoveWholeWeeks()
		{
			TimedActivitiesView view = new TimedActivitiesView();
			Button minus = new Button(), plus = new Button();
			Label label = new Label();
			WeekActivitiesViewController controller = new WeekActivitiesViewController(view, minus, plus, label, this.model);
			DateTime sunday = controller.GetStart();
			Assert.Equal(DayOfWeek.Sunday, sunday.DayOfWeek);
			Assert.Equal(sunday.AddDays(6), controller.GetEnd());
			this.FollowInList(view);

			// At the current week, plus leaves the start unchanged, so navigation never runs ahead
			// of this week.
			plus.PerformClick();
			Assert.Equal(sunday, controller.GetStart());
			minus.PerformClick();
			Assert.Equal(sunday.AddDays(-7), controller.GetStart());
			// The label shows the shown week from Sunday to Saturday, for example the previous
			// week's Sunday through the day before this week's Sunday.
			Assert.Equal(sunday.AddDays(-7).ToShortDateString() + " - " + sunday.AddDays(-1).ToShortDateString(), label.Text);
			// An entry started today lies outside the previous week, so the list stays empty until
			// plus returns to this week.
			this.model.Start("now");
			Assert.Empty(view.Items);
			plus.PerformClick();
			Assert.Equal(sunday, controller.GetStart());
			Assert.Equal(new[] { "now" }, Column(view, 4));
		}

		[Fact]
		public void WeekTotalsFollowTheModelAndStopAtTheCurrentWeek()
		{
			TotalActivitiesView view = new TotalActivitiesView();
			Button minus = new Button(), plus = new Button();
			WeekTotalActivitiesViewController controller = new WeekTotalActivitiesViewController(view, minus, plus, new Label(), this.model);
			DateTime sunday = controller.GetStart();
			this.FollowInTotals(view);

			plus.PerformClick();
			Assert.Equal(sunday, controller.GetStart());
			minus.PerformClick();
			Assert.Equal(sunday.AddDays(-7), controller.GetStart());
			// The same holds for totals: today's entry is not shown while the previous week is
			// displayed.
			this.model.Start("now");
			Assert.Empty(view.Items);
		}

		[Fact]
		public void MonthListFollowsTheModelAndShowsThePickedMonth()
		{
			TimedActivity old = Helpers.Add(this.model, "old", this.lastMonth, this.lastMonth.AddHours(1));
			TimedActivitiesView view = new TimedActivitiesView();
			DateTimePicker picker = new DateTimePicker();
			new MonthActivitiesViewController(view, picker, this.model);
			this.FollowInList(view);

			// Picking last month shows only the entry dated then, and the entry started afterwards
			// does not join it.
			picker.Value = this.lastMonth;
			Assert.Same(old, view.Items.Cast<ListViewItem>().Single().Tag);
			this.model.Start("now");
			Assert.Single(view.Items);
		}

		[Fact]
		public void MonthTotalsFollowTheModelAndShowThePickedMonth()
		{
			Helpers.Add(this.model, "old", this.lastMonth, this.lastMonth.AddHours(1));
			TotalActivitiesView view = new TotalActivitiesView();
			DateTimePicker picker = new DateTimePicker();
			new MonthTotalActivitiesViewController(view, picker, this.model);
			this.FollowInTotals(view);

			picker.Value = this.lastMonth;
			Assert.Equal(new[] { "old", "", "Total" }, Column(view, 1));
			this.model.Start("now");
			Assert.Equal(new[] { "old", "", "Total" }, Column(view, 1));
		}

		[Fact]
		public void RangeTotalsFollowTheModelAndKeepStartNoLaterThanStop()
		{
			TotalActivitiesView view = new TotalActivitiesView();
			DateTimePicker start = new DateTimePicker(), stop = new DateTimePicker();
			new FlexibleTotalActivitiesController(view, start, stop, this.model);
			start.Value = DateTime.Today;
			stop.Value = DateTime.Today.AddDays(1);
			// Each picker bounds the other: start's MaxDate follows stop's value and stop's
			// MinDate follows start's value.
			Assert.Equal(stop.Value, start.MaxDate);
			Assert.Equal(start.Value, stop.MinDate);
			this.FollowInTotals(view);

			start.Value = this.lastMonth;
			stop.Value = this.lastMonth;
			Assert.Equal(this.lastMonth, start.MaxDate);
			// With stop at last month, moving start one day later breaks start's MaxDate, and the
			// picker throws.
			Assert.Throws<ArgumentOutOfRangeException>(() => start.Value = this.lastMonth.AddDays(1));
			this.model.Start("now");
			Assert.Empty(view.Items);
		}

		[Fact]
		public void ClickingAColumnSortsByItsComparer()
		{
			TimedActivitiesView view = new TimedActivitiesView();
			TimedActivity early = new TimedActivity(), late = new TimedActivity();
			early.Start = new DateTime(2026, 3, 10, 9, 0, 0);
			early.Activity = "b";
			late.Start = new DateTime(2026, 3, 10, 10, 0, 0);
			late.Activity = "a";
			view.TimedActivities = new[] { early, late };
			view.CreateControl();

			// The protected OnColumnClick is called by name. Column 4 sorts by activity, giving
			// "a", "b". Column 0 sorts by start, which puts early ("b", 9:00) before late ("a",
			// 10:00).
			Helpers.Call(view, "OnColumnClick", new ColumnClickEventArgs(4));
			Assert.Equal(new[] { "a", "b" }, Column(view, 4));
			Helpers.Call(view, "OnColumnClick", new ColumnClickEventArgs(0));
			Assert.Equal(new[] { "b", "a" }, Column(view, 4));

			TotalActivitiesView totals = new TotalActivitiesView();
			totals.TotalActivities = new[] { new TotalActivity("b", TimeSpan.FromHours(1)), new TotalActivity("a", TimeSpan.FromHours(2)) };
			totals.CreateControl();
			// The asserted order keeps "b" before "a", with the blank row and the Total row still
			// last.
			Helpers.Call(totals, "OnColumnClick", new ColumnClickEventArgs(1));
			Assert.Equal(new[] { "b", "a", "", "Total" }, Column(totals, 1));
		}
	}
}

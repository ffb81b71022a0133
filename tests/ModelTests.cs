/*
 * Checks the model alone, against a data file in a fresh temporary folder that Dispose deletes.
 * Helpers.Add makes entries at chosen times by starting one through the model and then overwriting
 * its Start and Stop. The tests cover the order of change events, saving and reading back,
 * day-wide date ranges with per-name totals, and TimedActivity's text formatting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Jalvimex.OneTime.Model;
using Xunit;

namespace Jalvimex.OneTime.Tests
{
	public class ModelTests : IDisposable
	{
		private readonly string folder = Helpers.TempFolder();
		private string File { get { return Path.Combine(this.folder, "OneTime.dat"); } }

		public void Dispose()
		{
			if (Directory.Exists(this.folder))
				Directory.Delete(this.folder, true);
		}

		[Fact]
		public void StartStopAndDeleteRaiseTheirActions()
		{
			Model.Model model = new Model.Model(this.File);
			List<ModelChangedEventArgs> events = new List<ModelChangedEventArgs>();
			model.ModelChanged += e => events.Add(e);

			model.Start("a");
			TimedActivity a = events[0].TimedActivity;
			Assert.Same(a, model.Running);
			model.Start("b");
			// events[2] is b's Added event, because starting b first stopped a and raised Changed
			// as events[1].
			TimedActivity b = events[2].TimedActivity;
			model.Stop();
			// The second Stop finds nothing running and raises no event, so five events are
			// recorded.
			model.Stop();
			model.Delete(a);

			Assert.Equal("Added Changed Added Changed Deleted", string.Join(" ", events.Select(e => e.Action)));
			Assert.Equal(new[] { a, a, b, b, a }, events.Select(e => e.TimedActivity));
			Assert.Equal("b", b.Activity);
			Assert.NotEqual(DateTime.MinValue, a.Stop);
			Assert.Null(model.Running);
			Assert.Equal(new[] { b }, model.GetTimedActivities(DateTime.MinValue, DateTime.MaxValue).Cast<TimedActivity>());
		}

		[Fact]
		public void SaveWritesTheEntriesThatANewModelReadsBack()
		{
			Model.Model model = new Model.Model(this.File);
			Assert.Empty(model.GetTimedActivities(DateTime.MinValue, DateTime.MaxValue));
			TimedActivity done = Helpers.Add(model, "done", new DateTime(2026, 3, 10, 9, 0, 0), new DateTime(2026, 3, 10, 10, 30, 0));
			// done already has a Stop, so this Start finds nothing running and leaves done's times
			// as set.
			model.Start("running");
			model.Save();

			TimedActivity[] read = new Model.Model(this.File).GetTimedActivities(DateTime.MinValue, DateTime.MaxValue).Cast<TimedActivity>().ToArray();
			Assert.Equal(new[] { "done", "running" }, read.Select(ta => ta.Activity));
			Assert.Equal(done.Start, read[0].Start);
			Assert.Equal(done.Stop, read[0].Stop);
			// A running entry's MinValue Stop survives the round trip through the file.
			Assert.Equal(DateTime.MinValue, read[1].Stop);
		}

		[Fact]
		public void RangesTakeWholeDaysAndTotalsSumEachNameWithTheRunningEntry()
		{
			Model.Model model = new Model.Model(this.File);
			DateTime today = DateTime.Today;
			Helpers.Add(model, "b", today.AddDays(-2).AddMinutes(-1), today.AddDays(-2).AddMinutes(30));
			Helpers.Add(model, "b", today.AddDays(1), today.AddDays(1).AddHours(1));
			Helpers.Add(model, "a", today.AddDays(-1).AddHours(10), today.AddDays(-1).AddHours(10.5));
			Helpers.Add(model, "b", today.AddDays(-2), today.AddDays(-2).AddHours(1));
			Helpers.Add(model, "a", today, DateTime.MinValue);

			// from lies at noon, but only its date counts: the entry at 23:59 three days back is
			// out, the one at midnight two days back is in, and tomorrow's lies past to.
			DateTime from = today.AddDays(-2).AddHours(12);
			Assert.Equal(new[] { today.AddDays(-2), today.AddDays(-1).AddHours(10), today }, model.GetTimedActivities(from, today).Cast<TimedActivity>().Select(ta => ta.Start));

			DateTime before = DateTime.Now;
			TotalActivity[] totals = model.GetTotalActivities(from, today).Cast<TotalActivity>().ToArray();
			DateTime after = DateTime.Now;
			Assert.Equal(new[] { "a", "b" }, totals.Select(t => t.Activity));
			// The running a started at midnight today, so its share is now minus today, added to
			// the finished a's 30 minutes; before and after bound that sum.
			Assert.InRange(totals[0].Duration, TimeSpan.FromMinutes(30) + (before - today), TimeSpan.FromMinutes(30) + (after - today));
			// Only the b at midnight two days back is in range, giving one hour.
			Assert.Equal(TimeSpan.FromHours(1), totals[1].Duration);
		}

		[Fact]
		public void GetStringLinesUpFinishedAndRunningEntries()
		{
			TimedActivity ta = new TimedActivity();
			// A fresh entry formats to an empty string.
			Assert.Equal("", ta.GetString());
			DateTime start = new DateTime(2026, 3, 10, 9, 0, 0), stop = new DateTime(2026, 3, 10, 10, 30, 0);
			ta.Start = start;
			ta.Activity = "write";
			string head = start.ToShortDateString() + ", " + start.ToShortTimeString();
			// While running, the duration column is empty, leaving two tabs before the name.
			Assert.Equal(head + "\t\twrite", ta.GetString());
			ta.Stop = stop;
			Assert.Equal(head + " - " + stop.ToShortTimeString() + "\t1:30 hrs\twrite", ta.GetString());
		}

		[Fact]
		public void ConvertTimeSpanGivesMinutesThenHoursWithDaysFolded()
		{
			Assert.Equal("45 mins", TimedActivity.ConvertTimeSpan(new TimeSpan(0, 45, 0)));
			Assert.Equal("2:05 hrs", TimedActivity.ConvertTimeSpan(new TimeSpan(2, 5, 0)));
			// One day, 2 hours and 5 minutes folds into 26 hours.
			Assert.Equal("26:05 hrs", TimedActivity.ConvertTimeSpan(new TimeSpan(1, 2, 5, 0)));
		}
	}
}

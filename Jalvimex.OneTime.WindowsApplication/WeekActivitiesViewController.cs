/*
 * Shows one Sunday-to-Saturday week of timed activities in a TimedActivitiesView, with a label
 * giving the range and two buttons that step it by seven days. dayFrom and dayTo start at the week
 * containing today. Stepping back is unlimited, while stepping forward stops at the current week.
 * Each step and Update reload the week through model.GetTimedActivities. Model events are applied
 * row by row, as in the month list: inserts are limited to the week, and removals and updates
 * apply only to rows already shown.
 */
using System;
using System.Windows.Forms;
using Jalvimex.OneTime.Model;
using System.Collections;

namespace Jalvimex.OneTime.WindowsApplication
{

	public class WeekActivitiesViewController
	{
		/// <summary>
		/// A Sunday at 00:00, taken from DateTime.Today; dayTo is the Saturday six days later, and
		/// every step moves both together.
		/// </summary>
		DateTime dayFrom;
		DateTime dayTo;

		 TimedActivitiesView view = null;
		 Jalvimex.OneTime.Model.Model model = null;
		 Button minusWeek = null;
		 Button plusWeek = null;
		 Label lblWeek = null;

		public WeekActivitiesViewController(TimedActivitiesView view, Button minusWeek, Button plusWeek, Label lblWeek, Jalvimex.OneTime.Model.Model model)
		{

			this.view = view;
			this.minusWeek = minusWeek;
			this.plusWeek = plusWeek;
			this.lblWeek = lblWeek;
			this.model = model;

			// connect to events
			this.minusWeek.Click += new EventHandler(minusWeek_Click);
			this.plusWeek.Click += new EventHandler(plusWeek_Click);

			// Initialize
			dayFrom = GetFromDay(DateTime.Today);
			dayTo = GetToDay(DateTime.Today);
			lblWeek.Text = dayFrom.ToShortDateString() + " - " + dayTo.ToShortDateString();

			// Request events
			this.model.ModelChanged += new Jalvimex.OneTime.Model.Model.ModelChangedEventHandler(model_ModelChanged);

			// just show
			ArrayList tas = new ArrayList(model.GetTimedActivities(dayFrom, dayTo));
			this.view.ShowTimedActivities(tas);    

		}

		private void model_ModelChanged(ModelChangedEventArgs mcea)
		{
			if(mcea.Action == ModelChangedAction.Added)
			{
				// Is the added item inside the view?
				if(dayFrom.Date <= mcea.TimedActivity.Start.Date)
					if(dayTo.Date >= mcea.TimedActivity.Start.Date)
						view.AddTimedActivity(mcea.TimedActivity);
			}
			else if(mcea.Action == ModelChangedAction.Deleted)
			{
				// Is the item in the view?
				ListViewItem item = view.FindItem(mcea.TimedActivity);
				// Deletions are not range-checked; a null from FindItem means the activity is not
				// listed.
				if(item != null)
					view.Items.Remove(item);
			}
			else if(mcea.Action == ModelChangedAction.Changed)
			{
				// Is the item in the view?
				ListViewItem item = view.FindItem(mcea.TimedActivity);
				if(item != null)
					view.UpdateListViewItem(item);
			}
			else if(mcea.Action == ModelChangedAction.Started)
			{
				// Is the item in the view?
				ListViewItem item = view.FindItem(mcea.TimedActivity);
				if(item != null)
					view.UpdateListViewItem(item);
			}
		}		
		
		private void minusWeek_Click(object sender, System.EventArgs e)
		{
			// No lower bound, so the user can page back indefinitely.
			dayFrom = dayFrom.AddDays(-7);
			dayTo = dayTo.AddDays(-7);
			lblWeek.Text = dayFrom.ToShortDateString() + " - " + dayTo.ToShortDateString();
			ArrayList tas = new ArrayList(model.GetTimedActivities(dayFrom, dayTo));
			view.ShowTimedActivities(tas);
		}

		private void plusWeek_Click(object sender, System.EventArgs e)
		{
			// Example: today is Wednesday and the current week is shown; dayFrom + 7 is next
			// Sunday, which is later than today, so nothing happens. From the previous week, +7 is
			// this Sunday and the step is allowed.
			if(dayFrom.AddDays(7) > DateTime.Today)
				return;
			
			dayFrom = dayFrom.AddDays(7);
			dayTo = dayTo.AddDays(7);
			lblWeek.Text = dayFrom.ToShortDateString() + " - " + dayTo.ToShortDateString();
			ArrayList tas = new ArrayList(model.GetTimedActivities(dayFrom, dayTo));
			view.ShowTimedActivities(tas);
		}

		
		/// <summary>
		/// Reloads the current week, for example after changes the model does not report through
		/// ModelChanged.
		/// </summary>
		public void Update()
		{
			ArrayList tas = new ArrayList(model.GetTimedActivities(dayFrom, dayTo));
			view.ShowTimedActivities(tas);
		}

		/// <summary>
		/// Moves back to the Sunday of the same week; a Sunday has no branch and is returned
		/// unchanged. Example: a Wednesday gives -3 days.
		/// </summary>
		private DateTime GetFromDay(DateTime day)
		{
			// Go back to sunday
			if(day.DayOfWeek == DayOfWeek.Monday)
				day = day.AddDays(-1);
			else if(day.DayOfWeek == DayOfWeek.Tuesday)
				day = day.AddDays(-2);
			else if(day.DayOfWeek == DayOfWeek.Wednesday)
				day = day.AddDays(-3);
			else if(day.DayOfWeek == DayOfWeek.Thursday)
				day = day.AddDays(-4);
			else if(day.DayOfWeek == DayOfWeek.Friday)
				day = day.AddDays(-5);
			else if(day.DayOfWeek == DayOfWeek.Saturday)
				day = day.AddDays(-6);

			return day;

		}

		/// <summary>
		/// Moves forward to the Saturday of the same week; a Saturday is returned unchanged.
		/// Example: a Thursday gives +2 days.
		/// </summary>
		private DateTime GetToDay(DateTime day)
		{
			// go forward to saturday
			if(day.DayOfWeek == DayOfWeek.Sunday)
				day = day.AddDays(6);
			else if(day.DayOfWeek == DayOfWeek.Monday)
				day = day.AddDays(5);
			else if(day.DayOfWeek == DayOfWeek.Tuesday)
				day = day.AddDays(4);
			else if(day.DayOfWeek == DayOfWeek.Wednesday)
				day = day.AddDays(3);
			else if(day.DayOfWeek == DayOfWeek.Thursday)
				day = day.AddDays(2);
			else if(day.DayOfWeek == DayOfWeek.Friday)
				day = day.AddDays(1);

		return day;
	}

	/// <summary>
	/// Sunday at 00:00 of the shown week.
	/// </summary>
	public DateTime GetStart()
	{
		return dayFrom;
	}

	/// <summary>
	/// Saturday at 00:00, so callers comparing full timestamps would miss that day's hours; the
	/// controller itself compares .Date only.
	/// </summary>
	public DateTime GetEnd()
	{
		return dayTo;
	}

	}
}

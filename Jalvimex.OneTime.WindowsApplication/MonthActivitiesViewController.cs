/*
 * Keeps a TimedActivitiesView filled with the timed activities of the month chosen in a
 * DateTimePicker. The constructor takes the month from the picker, subscribes to picker and model
 * changes, and then loads the month. A new picker value reloads the whole month through
 * model.GetTimedActivities. Model changes are applied row by row instead: an added activity is
 * inserted when its start date falls in the month, and deleted, changed or started activities are
 * removed or rewritten when the view already shows them.
 */
using System;
using System.Windows.Forms;
using Jalvimex.OneTime.Model;
using System.Collections;

namespace Jalvimex.OneTime.WindowsApplication
{

	public class MonthActivitiesViewController
	{
		private TimedActivitiesView view;
		private DateTimePicker dateTime;
		private Jalvimex.OneTime.Model.Model model;
		/// <summary>
		/// Any date inside the displayed month; only Year and Month are read from it.
		/// </summary>
		private DateTime month;

		public MonthActivitiesViewController(TimedActivitiesView view, DateTimePicker dateTime, Jalvimex.OneTime.Model.Model model)
		{
			this.view = view;
			this.dateTime = dateTime;
			this.model = model;
			this.month = dateTime.Value;

			this.dateTime.ValueChanged += new EventHandler(dateTime_ValueChanged);
			this.model.ModelChanged += new Jalvimex.OneTime.Model.Model.ModelChangedEventHandler(model_ModelChanged);

			// Runs last so the first load sees the stored month and a fully wired controller.
			Refresh();
		}

		private void model_ModelChanged(ModelChangedEventArgs mcea)
		{
			if(mcea.Action == ModelChangedAction.Added)
			{
				// Compares dates only, and GetEnd is midnight of the last day, so an activity
				// starting at 23:00 on the 31st of a 31-day month still passes (31st >= 31st).
				if(GetStart().Date <= mcea.TimedActivity.Start.Date)
					if(GetEnd().Date >= mcea.TimedActivity.Start.Date)
						view.AddTimedActivity(mcea.TimedActivity);
			}
			else if(mcea.Action == ModelChangedAction.Deleted)
			{
				// No range check is made here; FindItem returning null means the activity is not
				// on screen, so nothing is removed.
				ListViewItem item = view.FindItem(mcea.TimedActivity);
				if(item != null)
					view.Items.Remove(item);
			}
			else if(mcea.Action == ModelChangedAction.Changed)
			{
				ListViewItem item = view.FindItem(mcea.TimedActivity);
				if(item != null)
					view.UpdateListViewItem(item);
			}
			else if(mcea.Action == ModelChangedAction.Started)
			{
				ListViewItem item = view.FindItem(mcea.TimedActivity);
				if(item != null)
					view.UpdateListViewItem(item);
			}
		}		
		
		private void dateTime_ValueChanged(object sender, EventArgs e)
		{
			month = dateTime.Value;
			Refresh();
		}

		/// <summary>
		/// Example: a day in February of a leap year gives the 1st of February, then the 1st of
		/// March, then the 29th at 00:00, so the result is the start of the last day.
		/// </summary>
		private DateTime GetEndOfMonth(DateTime month)
		{
			DateTime startMonth = new DateTime(month.Year, month.Month, 1, 0, 0, 0, 0);
			DateTime endDateTime = startMonth;
			endDateTime = endDateTime.AddMonths(1);
    			endDateTime = endDateTime.AddDays(-1);

			return endDateTime;
			
		}

		private void Refresh()
		{
			DateTime startMonth = new DateTime(month.Year, month.Month, 1, 0, 0, 0, 0);
			DateTime endMonth = GetEndOfMonth(startMonth);
			// The model result is copied into an ArrayList because ShowTimedActivities takes one.
			ArrayList tas = new ArrayList(model.GetTimedActivities(startMonth, endMonth));
			view.ShowTimedActivities(tas);
		}

		/// <summary>
		/// Public way to reload the current month without a picker change.
		/// </summary>
		public void Update()
		{
			Refresh();
		}

		public DateTime GetStart()
		{
			return new DateTime(month.Year, month.Month, 1, 0, 0, 0, 0);
		}

		public DateTime GetEnd()
		{
			DateTime startMonth = new DateTime(month.Year, month.Month, 1, 0, 0, 0, 0);
			return GetEndOfMonth(startMonth);
		}
	}
}

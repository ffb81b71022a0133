/*
 * Shows per-activity totals for the month chosen in a DateTimePicker in a TotalActivitiesView. It
 * follows the same construction order as the month list: store the picker value, subscribe to
 * picker and model events, then load. Unlike the list controller, it does not patch rows. Any
 * model change, whatever its action, whose activity starts inside the month triggers a full reload
 * through model.GetTotalActivities. The view only accepts a complete list of totals, and it
 * rebuilds the closing total row from that list.
 */
using System;
using System.Windows.Forms;
using Jalvimex.OneTime.Model;
using System.Collections;


namespace Jalvimex.OneTime.WindowsApplication
{

	public class MonthTotalActivitiesViewController
	{
		private TotalActivitiesView view;
		private DateTimePicker dateTime;
		private Jalvimex.OneTime.Model.Model model;
		/// <summary>
		/// Any date in the shown month; only its Year and Month matter.
		/// </summary>
		private DateTime month;

		public MonthTotalActivitiesViewController(TotalActivitiesView view, DateTimePicker dateTime, Jalvimex.OneTime.Model.Model model)
		{
			this.view = view;
			this.dateTime = dateTime;
			this.model = model;
			this.month = dateTime.Value;

			this.dateTime.ValueChanged += new EventHandler(dateTime_ValueChanged);
			this.model.ModelChanged += new Jalvimex.OneTime.Model.Model.ModelChangedEventHandler(model_ModelChanged);

			Refresh();
		}


		private void model_ModelChanged(ModelChangedEventArgs mcea)
		{
			// Bounds are computed once per event: the 1st at 00:00 through the last day at 00:00.
			DateTime startMonth = GetStart();
			DateTime endMonth = GetEndOfMonth(startMonth);
			
			if(mcea.Action == ModelChangedAction.Added)
			{
				// Only the date part of the start is compared, so any time on the last day still
				// counts as inside the month.
				if(startMonth.Date <= mcea.TimedActivity.Start.Date)
					if(endMonth.Date >= mcea.TimedActivity.Start.Date)
						Refresh();
			}
			else if(mcea.Action == ModelChangedAction.Deleted)
			{
				// A deletion outside the month leaves the totals untouched, because it cannot
				// change them.
				if(startMonth.Date <= mcea.TimedActivity.Start.Date)
					if(endMonth.Date >= mcea.TimedActivity.Start.Date)
						Refresh();
			}
			else if(mcea.Action == ModelChangedAction.Changed)
			{
				// The check uses the start the event's activity carries when the event is raised.
				if(startMonth.Date <= mcea.TimedActivity.Start.Date)
					if(endMonth.Date >= mcea.TimedActivity.Start.Date)
						Refresh();
			}
			else if(mcea.Action == ModelChangedAction.Started)
			{
				if(startMonth.Date <= mcea.TimedActivity.Start.Date)
					if(endMonth.Date >= mcea.TimedActivity.Start.Date)
						Refresh();
			}
		}		

		/// <summary>
		/// Changing the picker to another day of the same month still reloads.
		/// </summary>
		private void dateTime_ValueChanged(object sender, EventArgs e)
		{
			month = dateTime.Value;
			Refresh();
		}

		private DateTime GetEndOfMonth(DateTime month)
		{
			DateTime startMonth = new DateTime(month.Year, month.Month, 1, 0, 0, 0, 0);
			DateTime endDateTime = startMonth;
			endDateTime = endDateTime.AddMonths(1);
    			endDateTime = endDateTime.AddDays(-1);

			return endDateTime;
			
		}

		/// <summary>
		/// Rebuilds the start of the month from the stored date, so the time part of the picker
		/// value is dropped.
		/// </summary>
		private void Refresh()
		{
			DateTime startMonth = new DateTime(month.Year, month.Month, 1, 0, 0, 0, 0);
			DateTime endMonth = GetEndOfMonth(startMonth);
			ArrayList tas = new ArrayList(model.GetTotalActivities(startMonth, endMonth));
			view.ShowTotalActivities(tas);
		}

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

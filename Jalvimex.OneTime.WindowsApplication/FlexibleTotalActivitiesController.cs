/*
 * Keeps a total-activities view in step with a model and two date pickers that bound a time span.
 * The constructor wires the model and picker events, clamps each picker against the other, then
 * fills the view once. A model change refreshes the view only when the changed activity lies
 * wholly inside the span, while a picker change always refreshes and then re-clamps.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Jalvimex.OneTime.Model;

namespace Jalvimex.OneTime.WindowsApplication
{
	public class FlexibleTotalActivitiesController
	{
		private TotalActivitiesView view = null;

		private DateTimePicker start = null;

		private DateTimePicker stop = null;

		private Model.Model model = null;

		public FlexibleTotalActivitiesController(TotalActivitiesView view, DateTimePicker start, DateTimePicker stop, Model.Model model)
		{
			this.view = view;
			this.start = start;
			this.stop = stop;
			this.model = model;
			
			// Register ModelChanged event handler.
			this.model.ModelChanged += new Model.Model.ModelChangedEventHandler(this.model_ModelChanged);
			
			// Register DateTimePicker event handlers.
			this.start.ValueChanged += new EventHandler(this.start_ValueChanged);
			this.stop.ValueChanged += new EventHandler(this.stop_ValueChanged);
			
			// Restrict range of DateTimePickers.
			this.RestrictStartStop();

			// Initialize.
			this.Update();
		}

		#region EVENT_HANDLERS

		/// <summary>
		/// Reacts to changes of timed activities in the model.
		/// </summary>
		/// <param name="mcea">ModelChangedEventArgs</param>
		private void model_ModelChanged(ModelChangedEventArgs mcea)
		{
			// Every listed action uses the same test, so an activity that only partly overlaps the
			// span, or any action not listed here, leaves the view as it is.
			switch (mcea.Action)
			{
				case ModelChangedAction.Added:

					if (this.WithinTimeSpan(mcea.TimedActivity))
					{
						this.Update();
					}
					break;

				case ModelChangedAction.Changed:

					if (this.WithinTimeSpan(mcea.TimedActivity))
					{
						this.Update();
					}
					break;

				case ModelChangedAction.NamesChanged:

					if (this.WithinTimeSpan(mcea.TimedActivity))
					{
						this.Update();
					}
					break;

				case ModelChangedAction.Deleted:
					
					if (this.WithinTimeSpan(mcea.TimedActivity))
					{
						this.Update();
					}
					break;
			}
		}
		
		private bool WithinTimeSpan(TimedActivity ta)
		{
			// Both bounds are inclusive: with a span of 9:00 to 17:00, an activity from 8:30 to
			// 10:00 returns false.
			if (this.start.Value <= ta.Start && this.stop.Value >= ta.Stop)
			{
				return true;
			}
			
			return false;	
		}

		/// <summary>
		/// Updates the view.
		/// </summary>
		public void Update()
		{
			// The model's totals for the current picker range are copied into a new ArrayList
			// before they are handed to the view.
			ArrayList ta = new ArrayList(this.model.GetTotalActivities(this.start.Value, this.stop.Value));

			this.view.ShowTotalActivities(ta);
		}

		private void start_ValueChanged(object sender, EventArgs e)
		{
			this.Update();
			// The view is refreshed with the new value before the other picker's limit is moved.
			this.RestrictStartStop();
		}

		private void stop_ValueChanged(object sender, EventArgs e)
		{
			this.Update();
			this.RestrictStartStop();
		}

		#endregion

		private void RestrictStartStop()
		{
			// Start may not pass stop, and stop may not fall before start, so start stays at or
			// before stop.
			this.start.MaxDate = this.stop.Value;
			this.stop.MinDate = this.start.Value;
		}

		public DateTime GetStart()
		{
			return this.start.Value;
		}

		public DateTime GetEnd()
		{
			return this.stop.Value;
		}
	}
}

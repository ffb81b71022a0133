/*
 * Shows the model's activity totals for one Sunday-to-Saturday week in a TotalActivitiesView. The
 * constructor wires the two buttons and the model's ModelChanged event, computes the week
 * containing today, sets the label and renders once. Every later refresh re-queries
 * GetTotalActivities for dayFrom..dayTo and hands the view a new ArrayList; button clicks,
 * relevant model events and Update all trigger one. The buttons shift both bounds by seven days,
 * and a forward step is refused once the new start would pass today.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Jalvimex.OneTime.Model;

namespace Jalvimex.OneTime.WindowsApplication
{
	/// <summary>
	/// Kontroler přehledu činností za týden.
	/// </summary>
	public class WeekTotalActivitiesViewController
	{
		/// <summary>
		/// Both bounds come from DateTime.Today, so they sit at midnight, and they always stay six
		/// days apart: dayFrom a Sunday, dayTo the following Saturday.
		/// </summary>
		private DateTime dayFrom;
		private DateTime dayTo;

		private TotalActivitiesView view = null;
		private Model.Model model = null;

		private Button minusWeek = null;
		private Button plusWeek = null;
		private Label lblWeek = null;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="view">Pohled pro zobrazení přehledu po datu.</param>
		/// <param name="minusWeek">Tlačítko pro odebrání 1 týdne.</param>
		/// <param name="plusWeek">Tlačítko pro přidání 1 týdne.</param>
		/// <param name="lblWeek">Label pro zobrazeí dat.</param>
		/// <param name="model">Aktuální model.</param>
		public WeekTotalActivitiesViewController(TotalActivitiesView view, Button minusWeek, Button plusWeek, Label lblWeek, Model.Model model)
		{
			this.view = view;

			this.minusWeek = minusWeek;
			this.plusWeek = plusWeek;
			this.lblWeek = lblWeek;

			this.model = model;

			this.minusWeek.Click += new EventHandler(minusWeek_Click);
			this.plusWeek.Click += new EventHandler(plusWeek_Click);

			// Example: if today is a Wednesday the 10th, GetFromDay subtracts 3 to give Sunday the
			// 7th, and GetToDay adds 3 to give Saturday the 13th.
			this.dayFrom = this.GetFromDay(DateTime.Today);
			this.dayTo = this.GetToDay(DateTime.Today);

			// The label uses the current culture's short date format; both click handlers rebuild
			// it the same way after moving the range.
			this.lblWeek.Text = this.dayFrom.ToShortDateString() + " - " + this.dayTo.ToShortDateString();

			//registrace do udalosti ze změny dat.
			this.model.ModelChanged += new Model.Model.ModelChangedEventHandler(model_ModelChanged);

			// new ArrayList copies the returned collection's elements, so the view receives a list
			// of its own.
			ArrayList totalActivities = new ArrayList(this.model.GetTotalActivities(dayFrom, dayTo));
			this.view.ShowTotalActivities(totalActivities);
		}

		/// <summary>
		/// Aktualizuje pohled.
		/// </summary>
		public void Update()
		{
			ArrayList totalActivities = new ArrayList(this.model.GetTotalActivities(dayFrom, dayTo));
			this.view.ShowTotalActivities(totalActivities);
		}

		/// <summary>
		/// Zpracuje událost ze změny datasetu.
		/// </summary>
		/// <param name="mcea">Obsahuje typ akce, která zapalila tuto událost a dedikovaný timed activity.</param>
		private void model_ModelChanged(ModelChangedEventArgs mcea)
		{
			// All four handled actions apply the same test: refresh only when the activity's start
			// date lies within dayFrom..dayTo inclusive. The comparison uses Date, so times of day
			// are ignored. Any other action causes no refresh.
			if(mcea.Action == ModelChangedAction.Added)
			{
				if((dayFrom.Date <= mcea.TimedActivity.Start.Date) && (dayTo.Date >= mcea.TimedActivity.Start.Date))
				{
					ArrayList totalActivities = new ArrayList(this.model.GetTotalActivities(dayFrom, dayTo));
					this.view.ShowTotalActivities(totalActivities);
				}
			}
			else if(mcea.Action == ModelChangedAction.Deleted)
			{
				if((dayFrom.Date <= mcea.TimedActivity.Start.Date) && (dayTo.Date >= mcea.TimedActivity.Start.Date))
				{
					ArrayList totalActivities = new ArrayList(this.model.GetTotalActivities(dayFrom, dayTo));
					this.view.ShowTotalActivities(totalActivities);
				}
			}
			else if(mcea.Action == ModelChangedAction.Started)
			{
				if((dayFrom.Date <= mcea.TimedActivity.Start.Date) && (dayTo.Date >= mcea.TimedActivity.Start.Date))
				{
					ArrayList totalActivities = new ArrayList(this.model.GetTotalActivities(dayFrom, dayTo));
					this.view.ShowTotalActivities(totalActivities);
				}
			}
			else if(mcea.Action == ModelChangedAction.Changed)
			{
				if((dayFrom.Date <= mcea.TimedActivity.Start.Date) && (dayTo.Date >= mcea.TimedActivity.Start.Date))
				{
					ArrayList totalActivities = new ArrayList(this.model.GetTotalActivities(dayFrom, dayTo));
					this.view.ShowTotalActivities(totalActivities);
				}
			}
		}

		/// <summary>
		/// Ubere týden.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void minusWeek_Click(object sender, EventArgs e)
		{
			// There is no lower limit, so the range can move back any number of weeks.
			this.dayFrom = this.dayFrom.AddDays(-7);
			this.dayTo = this.dayTo.AddDays(-7);

			this.lblWeek.Text = this.dayFrom.ToShortDateString() + " - " + this.dayTo.ToShortDateString();

			ArrayList totalActivities = new ArrayList(this.model.GetTotalActivities(dayFrom, dayTo));
			this.view.ShowTotalActivities(totalActivities);
		}

		/// <summary>
		/// Přidá týden.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void plusWeek_Click(object sender, EventArgs e)
		{
			// The newest reachable week is the one containing today. If today is a Wednesday and
			// the current week started on the Sunday before it, Sunday plus 7 is after today and
			// the click does nothing. From the week before, Sunday plus 7 is this Sunday, which is
			// not after today, so the step is allowed.
			if(this.dayFrom.AddDays(7) > DateTime.Today)
			{
				return;
			}
			
			this.dayFrom = this.dayFrom.AddDays(7);
			this.dayTo = this.dayTo.AddDays(7);

			this.lblWeek.Text = this.dayFrom.ToShortDateString() + " - " + this.dayTo.ToShortDateString();

			ArrayList totalActivities = new ArrayList(this.model.GetTotalActivities(dayFrom, dayTo));
			this.view.ShowTotalActivities(totalActivities);
		}

		/// <summary>
		/// Vrací pocátek týdne.
		/// </summary>
		private DateTime GetFromDay(DateTime day)
		{
			// Sunday matches no branch and comes back unchanged, so it is the week's first day.
			// Every other day steps back by its distance from Sunday, for example Thursday minus
			// 4. The time of day is kept.
			if(day.DayOfWeek == DayOfWeek.Monday)
			{
				day = day.AddDays(-1);
			}
			else if(day.DayOfWeek == DayOfWeek.Tuesday)
			{
				day = day.AddDays(-2);
			}
			else if(day.DayOfWeek == DayOfWeek.Wednesday)
			{
				day = day.AddDays(-3);
			}
			else if(day.DayOfWeek == DayOfWeek.Thursday)
			{
				day = day.AddDays(-4);
			}
			else if(day.DayOfWeek == DayOfWeek.Friday)
			{
				day = day.AddDays(-5);
			}
			else if(day.DayOfWeek == DayOfWeek.Saturday)
			{
				day = day.AddDays(-6);
			}
			return day;
		}

		/// <summary>
		/// Vrací konec týdne.
		/// </summary>
		private DateTime GetToDay(DateTime day)
		{
			// This mirrors GetFromDay: Saturday comes back unchanged, and every other day moves
			// forward to Saturday, Sunday by 6 and Friday by 1.
			if(day.DayOfWeek == DayOfWeek.Sunday)
			{
				day = day.AddDays(6);
			}
			else if(day.DayOfWeek == DayOfWeek.Monday)		
			{
				day = day.AddDays(5);
			}
			else if(day.DayOfWeek == DayOfWeek.Tuesday)
			{
				day = day.AddDays(4);
			}
			else if(day.DayOfWeek == DayOfWeek.Wednesday)
			{
				day = day.AddDays(3);
			}
			else if(day.DayOfWeek == DayOfWeek.Thursday)
			{
				day = day.AddDays(2);
			}
			else if(day.DayOfWeek == DayOfWeek.Friday)
			{
				day = day.AddDays(1);
			}
			return day;
		}

		/// <summary>
		/// Vrací pocátek výbraného období.
		/// </summary>
		public DateTime GetStart()
		{
			// These return the Sunday and Saturday currently shown, which reflect any button
			// moves.
			return this.dayFrom;
		}

		/// <summary>
		/// Vrací konec výbraného období.
		/// </summary>
		public DateTime GetEnd()
		{
			return this.dayTo;
		}
	}
}

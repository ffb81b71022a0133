/*
 * A list view of timed activities with five columns. Each row's Tag holds its TimedActivity. A row
 * shows start date, start time, stop time, duration and activity text. An activity whose Stop is
 * DateTime.MinValue is treated as running: its stop cell stays empty and its duration runs up to
 * now. Controllers call ShowTimedActivities to replace every row, AddTimedActivity to insert in
 * start order, and UpdateListViewItem to rewrite one row.
 */
using System;
using Jalvimex.OneTime.Model;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;

namespace Jalvimex.OneTime.WindowsApplication
{
	public class TimedActivitiesView : ActivitiesView
	{
		private ColumnHeader Date;
		private ColumnHeader From;
		private ColumnHeader To;
		private ColumnHeader Duration;
		private ColumnHeader Activity;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TimedActivitiesView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			Init();
		}

		private void Init()
		{

			Date = new ColumnHeader();
			// Each header's Tag holds a TimedActivity comparer object; Date and From share the
			// start-date comparer.
			Date.Tag = new TimedActivity.sortByStartDate();
			From = new ColumnHeader();
			From.Tag = new TimedActivity.sortByStartDate();
			To = new ColumnHeader();
			To.Tag = new TimedActivity.sortByStopDate();
			Duration = new ColumnHeader();
			Duration.Tag = new TimedActivity.sortByDuration();
			Activity = new ColumnHeader();
			Activity.Tag = new TimedActivity.sortByActivity();

			this.SuspendLayout();
			// Headers are added before their text and width are set, which works because the
			// collection holds the same header objects.
			this.Columns.AddRange(new ColumnHeader[]{Date, From, To, Duration, Activity});

			// 
			// date
			// 
			 this.Date.Text = "Date";
			 this.Date.Width = 70;
			// 
			// from 
			// 
			this.From.Text = "From";
			this.From.Width = 40;
			// 
			// to
			// 
			this.To.Text = "To";
			this.To.Width = 40;
			// 
			// duration
			// 
			this.Duration.Text = "Duration";
			this.Duration.Width = 60;
			// 
			// activity
			// 
			this.Activity.Text = "Activity";
			this.Activity.Width = 250;

			this.ResumeLayout();
		}

		/// <summary>
		/// Write-only, and each assignment discards all existing rows before adding the new ones.
		/// </summary>
		public TimedActivity[] TimedActivities
		{
			set
			{
				Items.Clear();
				SetItems(value);				
			}
		}

		private void SetItems(TimedActivity[] timedActivities)
		{
		   this.SuspendLayout();	
			
			try
			{
				// The early return still passes through finally, so every SuspendLayout is matched
				// by ResumeLayout.
				if(timedActivities.Length == 0)
					return;

				foreach(TimedActivity ta in timedActivities)
					Items.Add(CreateListViewItem(ta));
			}
			finally
			{
				this.ResumeLayout();
			}
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Works on a copy of Items so that removing and inserting does not alter the collection
		/// being enumerated. Rows are matched by reference to the sender, and only the first match
		/// is rebuilt in place.
		/// </summary>
		private void ta_TimedActivityChanged(object sender,EventArgs e)
		{
			TimedActivity sta; 
			ArrayList itemList = new ArrayList(Items);

			foreach(ListViewItem lvItem in itemList)
			{
				sta = lvItem.Tag as TimedActivity;
				if (sta != null && sta == sender)
				{
					// replace the item with the same at the same position
					int index = Items.IndexOf(lvItem);
					Items.RemoveAt(index);
					Items.Insert(index, CreateListViewItem(sta));
					return;
				}
			}
		}
	       
		
		/// <summary>
		/// Relies on rows already being in start order. The new row goes before the first row
		/// starting strictly later, so an equal start lands after existing ones. Example: rows at
		/// 9:00 and 11:00, new 10:00 is inserted at index 1. Returning right after Insert keeps the
		/// foreach from advancing over a modified collection.
		/// </summary>
		public void AddTimedActivity(TimedActivity ta)
		{
			TimedActivity est;		   
			foreach (ListViewItem lvItem in Items)
			{
				est = lvItem.Tag as TimedActivity;
				if (est != null)
				{
					// insert ta here if this item's activity starts after ta
					if (est.Start > ta.Start)
					{
						Items.Insert(Items.IndexOf(lvItem), CreateListViewItem(ta));
						return;
					}
				}
			}
			// not inserted yet, so insert it at the end
			Items.Add(CreateListViewItem(ta));
		}

		/// <summary>
		/// Assumes the five sub-items made by CreateListViewItem. Rows whose Tag is not a
		/// TimedActivity are left unchanged.
		/// </summary>
		public void UpdateListViewItem(ListViewItem item)
		{
			TimedActivity ta = item.Tag as TimedActivity;
			if (ta == null)
				return;

			item.SubItems[0].Text = ta.Start.ToShortDateString();
			item.SubItems[1].Text = ta.Start.ToShortTimeString();
			// Stop and duration are cleared first so a row cannot keep an old stop time.
			item.SubItems[2].Text = "";
			item.SubItems[3].Text = "";
			item.SubItems[4].Text = ta.Activity;

			if(ta.Stop != DateTime.MinValue)
			{ 
				item.SubItems[2].Text = ta.Stop.ToShortTimeString();
				TimeSpan ts = ta.Stop-ta.Start;					
				item.SubItems[3].Text = TimedActivity.ConvertTimeSpan(ts);
			}
			else
			{
				// The running duration is a snapshot taken now; it only grows when the row is
				// updated again.
				TimeSpan ts = DateTime.Now-ta.Start;	
				item.SubItems[3].Text = TimedActivity.ConvertTimeSpan(ts);
			}
		}

		/// <summary>
		/// Must format cells exactly like UpdateListViewItem, or a row would change look after its
		/// first update.
		/// </summary>
		private ListViewItem CreateListViewItem(TimedActivity ta)
		{
			string[] subItems = new string[]{ta.Start.ToShortDateString(), ta.Start.ToShortTimeString(), 
							 "", "" , ta.Activity};
			if(ta.Stop != DateTime.MinValue)
			{ 
				subItems[2] = ta.Stop.ToShortTimeString();
				TimeSpan ts = ta.Stop-ta.Start;					
				subItems[3] = TimedActivity.ConvertTimeSpan(ts);
			}
			else
			{
				TimeSpan ts = DateTime.Now-ta.Start;	
				subItems[3] = TimedActivity.ConvertTimeSpan(ts);
			}
			ListViewItem lvi = new ListViewItem(subItems);
			lvi.Tag = ta;
			return lvi;

		}

	
		/// <summary>
		/// Copies the untyped list into a TimedActivity array for the setter. It then scrolls to
		/// the last row, the latest activity when rows are in start order.
		/// </summary>
		public void ShowTimedActivities(ArrayList tas)
		{
			this.SuspendLayout();
			TimedActivity[] ta = new TimedActivity[tas.Count];
			tas.CopyTo(ta);
			this.TimedActivities = ta;
			// Skipped on an empty list, because EnsureVisible(-1) has no row to show.
			if(this.Items.Count != 0)
				this.EnsureVisible(this.Items.Count-1);
			this.ResumeLayout();
		}
	}
}

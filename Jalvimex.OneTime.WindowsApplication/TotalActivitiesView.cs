using System;
using Jalvimex.OneTime.Model;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;

namespace Jalvimex.OneTime.WindowsApplication
{
	/// <summary>
	/// Lists the total duration for each activity, followed by a blank row and a row with the grand
	/// total.
	/// </summary>
	public class TotalActivitiesView : ActivitiesView
	{
		private System.Windows.Forms.ColumnHeader Duration;
		private System.Windows.Forms.ColumnHeader Activity;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TotalActivitiesView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			Init();
		}

		private void Init()
		{
			this.Duration = new System.Windows.Forms.ColumnHeader();
			this.Activity = new System.Windows.Forms.ColumnHeader();

			this.SuspendLayout();
			this.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]{this.Duration, this.Activity});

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

		public TotalActivity[] TotalActivities
		{
			set
			{
				this.SuspendLayout();

				try
				{
					// Keep track of top item so that it can be restored afterwards
					ListViewItem tItem = this.TopItem;  
					int topItem = 0;
					if(tItem != null)
						topItem = this.Items.IndexOf(tItem);
						  
					// Remove items and add the new ones
					this.Items.Clear();
					SetItems(value);					

					// Restore top item    
					if(this.Items.Count != 0 && this.Items.Count > topItem)
						this.EnsureVisible(topItem);
				}
				finally
				{
					this.ResumeLayout();
				}
			}
		}

		public void RefreshItems()
		{
		}

		private void SetItems(TotalActivity[] totalActivities)
		{
		   this.SuspendLayout();	
			
			try
			{
				// An empty input gives an empty list with no total row, so there is never a total
				// of zero.
				if(totalActivities.Length == 0)
					return;

				// The sum includes only data rows; e.g. 1:30 and 0:45 give a total of 2:15.
				TimeSpan total = new TimeSpan(0);
				foreach(TotalActivity ta in totalActivities)
				{
					Items.Add(CreateListViewItem(ta));
					total += ta.Duration;
				}
		
				// 
				// Create the total line
				// 
				string[] empty = new string[2];
				empty[0] = "";
				empty[1] = "";
				string[] subItems = new string[2];
				subItems[0] = TimedActivity.ConvertTimeSpan(total);
				subItems[1] = "Total";
				// Neither the blank row nor the total row has a Tag, so code reading Tag has to
				// allow for null on those rows.
				ListViewItem emptyItem = new ListViewItem(empty);
				ListViewItem totalItem = new ListViewItem(subItems);
				Items.Add(emptyItem);
				Items.Add(totalItem);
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

		private ListViewItem CreateListViewItem(TotalActivity ta)
		{
			string[] subItems = new string[]{TimedActivity.ConvertTimeSpan(ta.Duration), ta.Activity};
			ListViewItem lvi = new ListViewItem(subItems);
			lvi.Tag = ta;
			return lvi;
		}


		public void ShowTotalActivities(ArrayList tas)
		{
			this.SuspendLayout();
			TotalActivity[] ta = new TotalActivity[tas.Count];
			tas.CopyTo(ta);
			// The TotalActivities setter restores the old top row, but the next line then scrolls
			// to the end, so the total row ends up visible.
			this.TotalActivities = ta;
			if(this.Items.Count != 0)
				this.EnsureVisible(this.Items.Count-1);
			this.ResumeLayout();
		}
	}
}

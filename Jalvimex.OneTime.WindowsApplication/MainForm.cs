/*
 * Runs the main window. It loads the model from a per-user data file and shows the running entry
 * in a label. It hands the same model to five controllers, one per tab, each with that tab's list
 * and date controls. The Start and Stop buttons and the Delete key on the Week and Month lists
 * change the model, and its ModelChanged event refreshes the label. Selecting a tab reloads that
 * tab's list. Minimizing raises HideFormRequest once until the form is activated again,
 * double-clicking the tray icon raises ShowFormRequest, and SaveExit writes the model back to its
 * file.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Jalvimex.OneTime.Model;

namespace Jalvimex.OneTime.WindowsApplication
{
	/// <summary>
	/// The main window: starts and stops activities, shows them in five views and keeps a tray
	/// icon. It is the one place that creates the model and joins the views' controllers to it.
	/// </summary>
	public class MainForm : Form
	{
		private TextBox txtActivity;
		private Button btnStart;
		private Button btnStop;
		private TransparentLabel lblRunning;
		private TabControl tabControl;
		private TabPage tabWeek;
		private Button btnWeekMinus;
		private Label lblWeek;
		private Button btnWeekPlus;
		private TimedActivitiesView weekView;
		private TabPage tabWeekTotals;
		private Button btnWeekTotalMinus;
		private Label lblWeekTotal;
		private Button btnWeekTotalPlus;
		private TotalActivitiesView weekTotalView;
		private TabPage tabMonth;
		private DateTimePicker dtpMonth;
		private TimedActivitiesView monthView;
		private TabPage tabMonthTotals;
		private DateTimePicker dtpMonthTotal;
		private TotalActivitiesView monthTotalView;
		private TabPage tabTotals;
		private DateTimePicker dtpFrom;
		private DateTimePicker dtpTo;
		private TotalActivitiesView totalView;
		private NotifyIcon notifyIcon;
		private IContainer components;

		/// <summary>
		/// The one model instance; the form and all five controllers are given this same object.
		/// </summary>
		private Jalvimex.OneTime.Model.Model model;
		private WeekActivitiesViewController weekController;
		private WeekTotalActivitiesViewController weekTotalController;
		private MonthActivitiesViewController monthController;
		private MonthTotalActivitiesViewController monthTotalController;
		private FlexibleTotalActivitiesController totalController;
		/// <summary>
		/// Set when a hide has been asked for and cleared on activation, so a minimized form asks
		/// only once.
		/// </summary>
		private bool hideRequested = false;

		/// <summary>
		/// Raised when the tray icon is double-clicked.
		/// </summary>
		public event EventHandler ShowFormRequest;

		/// <summary>
		/// Raised when the form is minimized.
		/// </summary>
		public event EventHandler HideFormRequest;

		public MainForm()
		{
			InitializeComponent();

			// The data file is per user, in a folder of its own under the application data folder.
			this.model = new Jalvimex.OneTime.Model.Model(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OneTime", "OneTime.dat"));
			this.model.ModelChanged += new Jalvimex.OneTime.Model.Model.ModelChangedEventHandler(this.model_ModelChanged);

			this.weekController = new WeekActivitiesViewController(this.weekView, this.btnWeekMinus, this.btnWeekPlus, this.lblWeek, this.model);
			this.weekTotalController = new WeekTotalActivitiesViewController(this.weekTotalView, this.btnWeekTotalMinus, this.btnWeekTotalPlus, this.lblWeekTotal, this.model);
			this.monthController = new MonthActivitiesViewController(this.monthView, this.dtpMonth, this.model);
			this.monthTotalController = new MonthTotalActivitiesViewController(this.monthTotalView, this.dtpMonthTotal, this.model);
			this.totalController = new FlexibleTotalActivitiesController(this.totalView, this.dtpFrom, this.dtpTo, this.model);
			// Called here because the model may already hold a running entry read from the file,
			// and reading raises no change event.
			this.ShowRunning();

			new RegisterController(this);
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// The message loop runs on a SystemEventRecipient rather than on this form; the tests
			// reach the MainForm through that object's mainFrm field.
			Application.Run(new SystemEventRecipient());
		}

		/// <summary>
		/// Saves the model. It is called after the form may be closed and disposed, so it touches
		/// no control.
		/// </summary>
		public void SaveExit()
		{
			// Save creates the OneTime folder first, so the first exit on a fresh account also
			// writes the file.
			this.model.Save();
		}

		/// <summary>
		/// Shows the running entry's name and start time, highlighted; empty when none runs.
		/// </summary>
		private void ShowRunning()
		{
			TimedActivity ta = this.model.Running;
			this.lblRunning.Highlight = ta != null;
			// For example, an entry named write started at 9:05 gives "write, 9:05", with the time
			// in the current culture's short format.
			this.lblRunning.Text = ta == null ? "" : ta.Activity + ", " + ta.Start.ToShortTimeString();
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.txtActivity = new System.Windows.Forms.TextBox();
			this.btnStart = new System.Windows.Forms.Button();
			this.btnStop = new System.Windows.Forms.Button();
			this.lblRunning = new Jalvimex.OneTime.Model.TransparentLabel();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabWeek = new System.Windows.Forms.TabPage();
			this.btnWeekMinus = new System.Windows.Forms.Button();
			this.lblWeek = new System.Windows.Forms.Label();
			this.btnWeekPlus = new System.Windows.Forms.Button();
			this.weekView = new Jalvimex.OneTime.WindowsApplication.TimedActivitiesView();
			this.tabWeekTotals = new System.Windows.Forms.TabPage();
			this.btnWeekTotalMinus = new System.Windows.Forms.Button();
			this.lblWeekTotal = new System.Windows.Forms.Label();
			this.btnWeekTotalPlus = new System.Windows.Forms.Button();
			this.weekTotalView = new Jalvimex.OneTime.WindowsApplication.TotalActivitiesView();
			this.tabMonth = new System.Windows.Forms.TabPage();
			this.dtpMonth = new System.Windows.Forms.DateTimePicker();
			this.monthView = new Jalvimex.OneTime.WindowsApplication.TimedActivitiesView();
			this.tabMonthTotals = new System.Windows.Forms.TabPage();
			this.dtpMonthTotal = new System.Windows.Forms.DateTimePicker();
			this.monthTotalView = new Jalvimex.OneTime.WindowsApplication.TotalActivitiesView();
			this.tabTotals = new System.Windows.Forms.TabPage();
			this.dtpFrom = new System.Windows.Forms.DateTimePicker();
			this.dtpTo = new System.Windows.Forms.DateTimePicker();
			this.totalView = new Jalvimex.OneTime.WindowsApplication.TotalActivitiesView();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.tabControl.SuspendLayout();
			this.tabWeek.SuspendLayout();
			this.tabWeekTotals.SuspendLayout();
			this.tabMonth.SuspendLayout();
			this.tabMonthTotals.SuspendLayout();
			this.tabTotals.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtActivity
			// 
			this.txtActivity.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtActivity.Location = new System.Drawing.Point(8, 8);
			this.txtActivity.Name = "txtActivity";
			this.txtActivity.Size = new System.Drawing.Size(296, 20);
			// 
			// btnStart
			// 
			this.btnStart.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnStart.Location = new System.Drawing.Point(312, 7);
			this.btnStart.Name = "btnStart";
			this.btnStart.Size = new System.Drawing.Size(75, 23);
			this.btnStart.Text = "Start";
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// btnStop
			// 
			this.btnStop.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnStop.Location = new System.Drawing.Point(395, 7);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new System.Drawing.Size(75, 23);
			this.btnStop.Text = "Stop";
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// lblRunning
			// 
			this.lblRunning.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lblRunning.Location = new System.Drawing.Point(8, 36);
			this.lblRunning.Name = "lblRunning";
			this.lblRunning.Size = new System.Drawing.Size(462, 18);
			// 
			// tabControl
			// 
			this.tabControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tabControl.Controls.AddRange(new System.Windows.Forms.Control[] {this.tabWeek, this.tabWeekTotals, this.tabMonth, this.tabMonthTotals, this.tabTotals});
			this.tabControl.Location = new System.Drawing.Point(8, 60);
			this.tabControl.Name = "tabControl";
			this.tabControl.Size = new System.Drawing.Size(462, 326);
			this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// tabWeek
			// 
			this.tabWeek.Controls.AddRange(new System.Windows.Forms.Control[] {this.btnWeekMinus, this.lblWeek, this.btnWeekPlus, this.weekView});
			this.tabWeek.Name = "tabWeek";
			this.tabWeek.Text = "Week";
			// 
			// btnWeekMinus
			// 
			this.btnWeekMinus.Location = new System.Drawing.Point(4, 4);
			this.btnWeekMinus.Name = "btnWeekMinus";
			this.btnWeekMinus.Size = new System.Drawing.Size(24, 23);
			this.btnWeekMinus.Text = "<";
			// 
			// lblWeek
			// 
			this.lblWeek.Location = new System.Drawing.Point(32, 8);
			this.lblWeek.Name = "lblWeek";
			this.lblWeek.Size = new System.Drawing.Size(160, 16);
			// 
			// btnWeekPlus
			// 
			this.btnWeekPlus.Location = new System.Drawing.Point(196, 4);
			this.btnWeekPlus.Name = "btnWeekPlus";
			this.btnWeekPlus.Size = new System.Drawing.Size(24, 23);
			this.btnWeekPlus.Text = ">";
			// 
			// weekView
			// 
			this.weekView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.weekView.Location = new System.Drawing.Point(4, 32);
			this.weekView.Name = "weekView";
			this.weekView.Size = new System.Drawing.Size(446, 264);
			this.weekView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.view_KeyDown);
			// 
			// tabWeekTotals
			// 
			this.tabWeekTotals.Controls.AddRange(new System.Windows.Forms.Control[] {this.btnWeekTotalMinus, this.lblWeekTotal, this.btnWeekTotalPlus, this.weekTotalView});
			this.tabWeekTotals.Name = "tabWeekTotals";
			this.tabWeekTotals.Text = "Week totals";
			// 
			// btnWeekTotalMinus
			// 
			this.btnWeekTotalMinus.Location = new System.Drawing.Point(4, 4);
			this.btnWeekTotalMinus.Name = "btnWeekTotalMinus";
			this.btnWeekTotalMinus.Size = new System.Drawing.Size(24, 23);
			this.btnWeekTotalMinus.Text = "<";
			// 
			// lblWeekTotal
			// 
			this.lblWeekTotal.Location = new System.Drawing.Point(32, 8);
			this.lblWeekTotal.Name = "lblWeekTotal";
			this.lblWeekTotal.Size = new System.Drawing.Size(160, 16);
			// 
			// btnWeekTotalPlus
			// 
			this.btnWeekTotalPlus.Location = new System.Drawing.Point(196, 4);
			this.btnWeekTotalPlus.Name = "btnWeekTotalPlus";
			this.btnWeekTotalPlus.Size = new System.Drawing.Size(24, 23);
			this.btnWeekTotalPlus.Text = ">";
			// 
			// weekTotalView
			// 
			this.weekTotalView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.weekTotalView.Location = new System.Drawing.Point(4, 32);
			this.weekTotalView.Name = "weekTotalView";
			this.weekTotalView.Size = new System.Drawing.Size(446, 264);
			// 
			// tabMonth
			// 
			this.tabMonth.Controls.AddRange(new System.Windows.Forms.Control[] {this.dtpMonth, this.monthView});
			this.tabMonth.Name = "tabMonth";
			this.tabMonth.Text = "Month";
			// 
			// dtpMonth
			// 
			this.dtpMonth.Location = new System.Drawing.Point(4, 4);
			this.dtpMonth.Name = "dtpMonth";
			this.dtpMonth.Size = new System.Drawing.Size(200, 20);
			// 
			// monthView
			// 
			this.monthView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.monthView.Location = new System.Drawing.Point(4, 32);
			this.monthView.Name = "monthView";
			this.monthView.Size = new System.Drawing.Size(446, 264);
			this.monthView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.view_KeyDown);
			// 
			// tabMonthTotals
			// 
			this.tabMonthTotals.Controls.AddRange(new System.Windows.Forms.Control[] {this.dtpMonthTotal, this.monthTotalView});
			this.tabMonthTotals.Name = "tabMonthTotals";
			this.tabMonthTotals.Text = "Month totals";
			// 
			// dtpMonthTotal
			// 
			this.dtpMonthTotal.Location = new System.Drawing.Point(4, 4);
			this.dtpMonthTotal.Name = "dtpMonthTotal";
			this.dtpMonthTotal.Size = new System.Drawing.Size(200, 20);
			// 
			// monthTotalView
			// 
			this.monthTotalView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.monthTotalView.Location = new System.Drawing.Point(4, 32);
			this.monthTotalView.Name = "monthTotalView";
			this.monthTotalView.Size = new System.Drawing.Size(446, 264);
			// 
			// tabTotals
			// 
			this.tabTotals.Controls.AddRange(new System.Windows.Forms.Control[] {this.dtpFrom, this.dtpTo, this.totalView});
			this.tabTotals.Name = "tabTotals";
			this.tabTotals.Text = "Totals";
			// 
			// dtpFrom
			// 
			this.dtpFrom.Location = new System.Drawing.Point(4, 4);
			this.dtpFrom.Name = "dtpFrom";
			this.dtpFrom.Size = new System.Drawing.Size(200, 20);
			// 
			// dtpTo
			// 
			this.dtpTo.Location = new System.Drawing.Point(212, 4);
			this.dtpTo.Name = "dtpTo";
			this.dtpTo.Size = new System.Drawing.Size(200, 20);
			// 
			// totalView
			// 
			this.totalView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.totalView.Location = new System.Drawing.Point(4, 32);
			this.totalView.Name = "totalView";
			this.totalView.Size = new System.Drawing.Size(446, 264);
			// 
			// notifyIcon
			// 
			this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.notifyIcon.Text = "OneTime";
			this.notifyIcon.Visible = true;
			this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(480, 420);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.txtActivity, this.btnStart, this.btnStop, this.lblRunning, this.tabControl});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MainForm";
			this.Text = "OneTime";
			this.Activated += new System.EventHandler(this.MainForm_Activated);
			this.Resize += new System.EventHandler(this.MainForm_Resize);
			this.tabControl.ResumeLayout(false);
			this.tabWeek.ResumeLayout(false);
			this.tabWeekTotals.ResumeLayout(false);
			this.tabMonth.ResumeLayout(false);
			this.tabMonthTotals.ResumeLayout(false);
			this.tabTotals.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void model_ModelChanged(ModelChangedEventArgs mcea)
		{
			// Every action refreshes the label; deleting the running entry empties it, since
			// Running no longer finds that entry in the list.
			this.ShowRunning();
		}

		/// <summary>
		/// Starts the named activity; an empty name starts nothing.
		/// </summary>
		private void btnStart_Click(object sender, System.EventArgs e)
		{
			// Only an empty string is refused; a name made of spaces is started as it stands.
			if (this.txtActivity.Text.Length != 0)
				this.model.Start(this.txtActivity.Text);
		}

		private void btnStop_Click(object sender, System.EventArgs e)
		{
			// With nothing running the model returns at once and raises no event.
			this.model.Stop();
		}

		/// <summary>
		/// Reloads the view of the page that is selected.
		/// </summary>
		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Only the shown tab is rebuilt; changes that raise no model event, such as renaming
			// an entry object in place, appear once its tab is selected again.
			if (this.tabControl.SelectedTab == this.tabWeek)
				this.weekController.Update();
			else if (this.tabControl.SelectedTab == this.tabWeekTotals)
				this.weekTotalController.Update();
			else if (this.tabControl.SelectedTab == this.tabMonth)
				this.monthController.Update();
			else if (this.tabControl.SelectedTab == this.tabMonthTotals)
				this.monthTotalController.Update();
			else if (this.tabControl.SelectedTab == this.tabTotals)
				this.totalController.Update();
		}

		/// <summary>
		/// The Delete key deletes the selected entries of the Week and Month lists.
		/// </summary>
		private void view_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Only weekView and monthView are wired to this handler, so sender is always one of
			// those two lists and every row Tag is a TimedActivity.
			if (e.KeyCode != Keys.Delete)
				return;
			// The rows go away while the model reports each deletion, so the selection is copied.
			foreach (ListViewItem item in new ArrayList(((ListView) sender).SelectedItems))
				this.model.Delete((TimedActivity) item.Tag);
		}

		/// <summary>
		/// Asks once to be hidden when minimized: showing the hidden, still minimized form may
		/// resize it again before it is restored, and that must not hide it anew.
		/// </summary>
		private void MainForm_Resize(object sender, System.EventArgs e)
		{
			if (this.WindowState == FormWindowState.Minimized && !this.hideRequested && this.HideFormRequest != null)
			{
				this.hideRequested = true;
				this.HideFormRequest(this, EventArgs.Empty);
			}
		}

		private void MainForm_Activated(object sender, System.EventArgs e)
		{
			// Activation clears the flag so the next minimize may ask to hide again; without this
			// reset a second minimize would leave the form on screen.
			this.hideRequested = false;
		}

		private void notifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
			// With no listener the double-click does nothing.
			if (this.ShowFormRequest != null)
				this.ShowFormRequest(this, EventArgs.Empty);
		}
	}
}

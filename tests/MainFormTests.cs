/*
 * Drives the real windows against a scratch data folder. Each test points XDG_CONFIG_HOME at a
 * fresh temporary folder, which .NET on Unix returns as the application data folder, so MainForm's
 * file lands at folder/OneTime/OneTime.dat. The constructor builds a SystemEventRecipient and
 * shows the MainForm it holds. Dispose disposes the owner, restores the variable and deletes the
 * folder. Private controls and handlers are reached by reflection through Helpers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Jalvimex.OneTime.Model;
using Jalvimex.OneTime.WindowsApplication;
using Microsoft.Win32;
using Xunit;

namespace Jalvimex.OneTime.Tests
{
	/// <summary>
	/// Runs the program's windows as it joins them: SystemEventRecipient creates MainForm. The
	/// application data folder points at a scratch folder.
	/// </summary>
	public class MainFormTests : IDisposable
	{
		private readonly string folder = Helpers.TempFolder();
		/// <summary>
		/// Kept so Dispose can restore it; tests run one at a time, since Helpers turns off
		/// parallel runs.
		/// </summary>
		private readonly string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
		private readonly SystemEventRecipient owner;

		public MainFormTests()
		{
			// Must be set before the owner is built, because MainForm reads the application data
			// folder in its constructor.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", this.folder);
			this.owner = new SystemEventRecipient();
			this.Form.Show();
		}

		public void Dispose()
		{
			this.owner.Dispose();
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", this.oldConfig);
			if (Directory.Exists(this.folder))
				Directory.Delete(this.folder, true);
		}

		/// <summary>
		/// Read anew on each use, since resuming replaces the form the owner holds.
		/// </summary>
		private MainForm Form { get { return Helpers.Get<MainForm>(this.owner, "mainFrm"); } }
		private string DataFile { get { return Path.Combine(this.folder, "OneTime", "OneTime.dat"); } }

		private T Control<T>(string name)
		{
			return Helpers.Get<T>(this.Form, name);
		}

		private void StartFromForm(string name)
		{
			this.Control<TextBox>("txtActivity").Text = name;
			this.Control<Button>("btnStart").PerformClick();
		}

		[Fact]
		public void StartStopAndDeleteFromTheFormFollowInTheViewsAndLabel()
		{
			TimedActivitiesView week = this.Control<TimedActivitiesView>("weekView");
			TotalActivitiesView weekTotals = this.Control<TotalActivitiesView>("weekTotalView");
			TransparentLabel label = this.Control<TransparentLabel>("lblRunning");
			Assert.Equal("", label.Text);

			this.StartFromForm("write");
			// The week list shows the name in its fifth column and the week totals list in its
			// second; both follow the start without a tab change.
			Assert.Equal("write", week.Items[0].SubItems[4].Text);
			Assert.Equal("write", weekTotals.Items[0].SubItems[1].Text);
			Assert.StartsWith("write", label.Text);
			// A running entry highlights the label, seen here as black text; after Stop it turns
			// white.
			Assert.Equal(Color.Black, label.ForeColor);
			using (Bitmap bitmap = new Bitmap(label.Width, label.Height))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				PaintEventArgs paint = new PaintEventArgs(graphics, label.ClientRectangle);
				Helpers.Call(label, "OnPaint", paint);
				Helpers.Call(label, "OnPaint", paint);
				graphics.Clear(Color.White);
			}

			this.Control<Button>("btnStop").PerformClick();
			Assert.NotEqual("", week.Items[0].SubItems[2].Text);
			Assert.Equal("", label.Text);
			Assert.Equal(Color.White, label.ForeColor);

			// btnStart_Click refuses the empty name, so the list keeps its single row.
			this.StartFromForm("");
			Assert.Single(week.Items);

			((TimedActivity) week.Items[0].Tag).Activity = "renamed";
			// The rename raised no model event; selecting Week totals (index 1) reloads that list
			// from the model, which holds the same object, so the new name shows.
			this.Control<TabControl>("tabControl").SelectedIndex = 1;
			Assert.Equal("renamed", weekTotals.Items[0].SubItems[1].Text);

			week.Items[0].Selected = true;
			// OnKeyDown raises KeyDown, which view_KeyDown turns into model.Delete for each
			// selected row; the month list drops the row as well.
			Helpers.Call(week, "OnKeyDown", new KeyEventArgs(Keys.Delete));
			Assert.Empty(week.Items);
			Assert.Empty(this.Control<TimedActivitiesView>("monthView").Items);
		}

		[Fact]
		public void SaveExitWritesTheFileThatANewMainFormReadsBack()
		{
			this.StartFromForm("kept");
			this.Form.SaveExit();
			Assert.True(File.Exists(this.DataFile));

			// A second owner builds a new MainForm that reads the saved file; the entry was never
			// stopped, so the label still shows it.
			using (SystemEventRecipient again = new SystemEventRecipient())
			{
				MainForm form = Helpers.Get<MainForm>(again, "mainFrm");
				Assert.Equal("kept", Helpers.Get<TimedActivitiesView>(form, "weekView").Items[0].SubItems[4].Text);
				Assert.StartsWith("kept", Helpers.Get<TransparentLabel>(form, "lblRunning").Text);
			}
		}

		[Fact]
		public void SuspendAndSessionEndingSaveAndResumePutsUpANewMainForm()
		{
			Helpers.Call(this.owner, "SystemEvents_PowerModeChanged", null, new PowerModeChangedEventArgs(PowerModes.Suspend));
			Assert.True(File.Exists(this.DataFile));
			// Deleting the file between the two events shows that session ending saves on its own.
			File.Delete(this.DataFile);
			Helpers.Call(this.owner, "SystemEvents_SessionEnding", null, new SessionEndingEventArgs(SessionEndReasons.Logoff));
			Assert.True(File.Exists(this.DataFile));

			MainForm old = this.Form;
			Helpers.Call(this.owner, "SystemEvents_PowerModeChanged", null, new PowerModeChangedEventArgs(PowerModes.Resume));
			Assert.True(old.IsDisposed);
			Assert.NotSame(old, this.Form);
			Assert.True(this.Form.Visible);
			Assert.False(this.owner.IsDisposed);
		}

		/// <summary>
		/// Lets the window manager's answers arrive until the form's visibility is as wanted.
		/// </summary>
		private void PumpUntilVisible(bool visible)
		{
			// At most 40 rounds of 50 ms, about two seconds, before the assertions decide.
			for (int i = 0; i < 40 && this.Form.Visible != visible; i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(50);
			}
			Application.DoEvents();
		}

		[Fact]
		public void MinimizingHidesTheFormAndDoubleClickingTheIconShowsIt()
		{
			// The second round checks that activation cleared the hide flag; otherwise that
			// minimize would raise no HideFormRequest and the form would stay visible.
			for (int round = 0; round < 2; round++)
			{
				this.Form.WindowState = FormWindowState.Minimized;
				this.PumpUntilVisible(false);
				Assert.False(this.Form.Visible);
				Helpers.Call(this.Control<NotifyIcon>("notifyIcon"), "OnDoubleClick", EventArgs.Empty);
				this.PumpUntilVisible(true);
				Assert.True(this.Form.Visible);
				Assert.Equal(FormWindowState.Normal, this.Form.WindowState);
			}
		}

		[Fact]
		public void AnUnregisteredCopyShowsBothLinks()
		{
			LinkLabel[] links = this.Form.Controls.OfType<LinkLabel>().ToArray();
			Assert.Equal(new[] { "www.vendor.example", "buy" }, links.Select(link => link.Text));
			Assert.All(links, link => Assert.True(link.AutoSize));
			// 394 lies 8 pixels below the tab control, whose top 60 plus height 326 ends at 386.
			Assert.All(links, link => Assert.Equal(394, link.Top));
		}

		[Fact]
		public void GlobalGivesBackWhatWasSet()
		{
			Global global = new Global("Jalvimex\\OneTimeTests");
			global.Set("Value", "kept");
			Assert.Equal("kept", global.Get("Value"));
			// A name never set reads back as an empty string.
			Assert.Equal("", global.Get("Missing"));
		}

		[Fact]
		public void CryptGivesTheSameTextForTheSameInputAndAnotherForAnotherKey()
		{
			string once = Crypt.Encrypt("text", "key");
			Assert.Equal(once, Crypt.Encrypt("text", "key"));
			Assert.NotEqual(once, Crypt.Encrypt("text", "other key"));
			// The text "text" is 4 UTF-8 bytes, which AES with its default padding fills to one
			// 16-byte block.
			Assert.Equal(16, Convert.FromBase64String(once).Length);
		}
	}
}

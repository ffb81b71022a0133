using System;
using Microsoft.Win32;
using System.Drawing;   
using System.Windows.Forms;

namespace Jalvimex.OneTime.WindowsApplication
{
    /// <summary>
    /// An invisible window with zero opacity and no taskbar entry that owns the main form and
    /// receives system events, so data is saved on exit, logoff or suspend.
    /// </summary>
    public class SystemEventRecipient : Form
    {
	
	#region Data

        private MainForm mainFrm = null;
        private FormWindowState lastState = FormWindowState.Normal;
        private bool firstActivation = true;
        private System.ComponentModel.Container components = null;

        #endregion
        #region Construction + Finalization
        
        public SystemEventRecipient() : base()
        {
            InitializeComponent();
         
            mainFrm = new MainForm();
            Connect();

            // Attach to events
            Application.ApplicationExit += new EventHandler(this.Application_ApplicationExit);
            // SystemEvents handlers are static, so this object stays referenced for the whole
            // process while they remain attached.
            Microsoft.Win32.SystemEvents.SessionEnding += new SessionEndingEventHandler(this.SystemEvents_SessionEnding);
            Microsoft.Win32.SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(this.SystemEvents_PowerModeChanged);

        }
        #endregion
        
	
	#region Overridables

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            // If we have not made our main form visible yet then do it...
            if (firstActivation)
            {
                firstActivation = false;
                // The main form is shown only on the first activation; later activations of this
                // hidden window must not show it again.
                mainFrm.Show();
            }
        }
        #endregion
	
	
	#region Main form event handlers

        private void Application_ApplicationExit(object sender, EventArgs e)
        {
		// Window is closing, give the module the chance to save data.
		mainFrm.SaveExit();
        }

        /// <summary>
        /// Saving happens here rather than waiting for the exit path, since the session may end
        /// before the application exits normally.
        /// </summary>
        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
		// Window is closing, give the module the chance to save data.
		mainFrm.SaveExit();
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
  		// User is about to suspend
		if(e.Mode == PowerModes.Suspend)
		{
			// Window is closing, give the module the chance to save data.
			mainFrm.SaveExit();
		}
		// User has returned from suspended mode
		else if(e.Mode == PowerModes.Resume)
		{
			// After resume the main form is rebuilt. Handlers are removed first so that closing
			// the old form does not run frm_Closed, which would save and close this window and end
			// the application.
			Disconnect();
			mainFrm.Close();
			mainFrm.Dispose();

			// The new form needs the same handlers attached before it is shown, so that closing,
			// show and hide requests and size tracking keep working.
			mainFrm = new MainForm();
			Connect();
			mainFrm.Show();
		}
        }
        #endregion
	
        #region Windows Form Designer generated code
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
		if(components != null)
			components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SystemEventRecipient));
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SystemEventRecipient";
			this.Opacity = 0;
			this.ShowInTaskbar = false;
			this.Text = "OneTime";
        }
        #endregion

        #region MainForm

	/// <summary>
	/// Closing the main form ends the application: data is saved, then this owner window is closed.
	/// </summary>
	private void frm_Closed(object sender, EventArgs e)
	{
		mainFrm.SaveExit();
		this.Close();
	}			

	private void Connect()
	{
		// Disconnect must remove exactly these four handlers, or a discarded form would keep
		// calling into this object.
		mainFrm.Closed += new EventHandler(frm_Closed);
		mainFrm.ShowFormRequest += new EventHandler(mainFrm_ActivateRequest);
		mainFrm.HideFormRequest += new EventHandler(mainFrm_HideFormRequest);
		mainFrm.SizeChanged += new EventHandler(mainFrm_SizeChanged);
	}

	private void Disconnect()
	{
		mainFrm.Closed -= new EventHandler(frm_Closed);
		mainFrm.ShowFormRequest -= new EventHandler(mainFrm_ActivateRequest);
		mainFrm.HideFormRequest -= new EventHandler(mainFrm_HideFormRequest);
		mainFrm.SizeChanged -= new EventHandler(mainFrm_SizeChanged);
	}

	
	/// <include file='Doc/SystemEventRecipient.xml' path='doc/ShowMainForm/*' />
	/// <devdoc>
	///    <para>Restore the main form from its hidden state.</para>
	/// </devdoc>
	private void ShowMainForm()
	{
		mainFrm.Show();
		// Activating this window before the main form keeps the focus order right if the user then
		// closes the form.
		this.Select(); // Ensure focus is correct if User tries to close the form
		this.Activate();
		mainFrm.Activate();

		// Restore last state (not minimized!)
		if (lastState == System.Windows.Forms.FormWindowState.Minimized)
			mainFrm.WindowState = System.Windows.Forms.FormWindowState.Normal;
		else
			mainFrm.WindowState = lastState;
	}

	/// <include file='Doc/SystemEventRecipient.xml' path='doc/HideMainForm/*' />
	/// <devdoc>
	///    <para>Remove the main form and leave only the NotifyIcon on display.</para>
	/// </devdoc>
	private void HideMainForm()
	{
		// Remember state of window when we make it invisible
		lastState = mainFrm.WindowState;

		// Remove window from display
		mainFrm.Hide();

		// Allow a repaint to remove the window from the screen
		Application.DoEvents();
	}

	private void mainFrm_ActivateRequest(object sender, EventArgs e)
	{
		ShowMainForm();	
	}

    	private void mainFrm_HideFormRequest(object sender, EventArgs e)
	{
		HideMainForm();
	}

	/// <summary>
	/// Minimized states are not recorded, so restoring the form never brings it back minimized.
	/// </summary>
	private void mainFrm_SizeChanged(object sender, EventArgs e)
	{
		if(mainFrm.WindowState != FormWindowState.Minimized)
			lastState = mainFrm.WindowState;
	}
	#endregion
        
    }
}

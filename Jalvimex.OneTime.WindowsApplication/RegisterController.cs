/*
 * Checks a stored "Register" value against an encrypted code. When they differ, it adds two link
 * labels to the bottom-left of the given form. Clicking them asks the shell to open the vendor's
 * home page or its buy page.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;

namespace Jalvimex.OneTime.WindowsApplication
{
	public class RegisterController
	{
		public RegisterController(Form form)
		{
			Global global = new Global("Jalvimex\\OneTime");
			// Only an exact string match with the Crypt.Encrypt result hides the links, and any
			// other value, null included, shows them.
			string registered = global.Get("Register");
			if(registered != Crypt.Encrypt("REGISTRATION-CODE-PLACEHOLDER", "CRYPT-KEY-PLACEHOLDER"))
			{
                    LinkLabel link = new LinkLabel();
                    link.Text = "www.vendor.example";
                    link.Parent = form;
                    link.AutoSize = true;
                    // Fixed coordinates combined with a Bottom|Left anchor keep the label at the
                    // same distance from the form's bottom edge when the form is resized.
                    link.Location = new Point(78, 394);
                    link.Click += new EventHandler(this.lnkLabel_Click);
                    link.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

			   LinkLabel lBuy = new LinkLabel();
			   lBuy.Text = "buy";
                    lBuy.Parent = form;
			   lBuy.AutoSize = true;
                    // Placed at x 180 on the same row, to the right of the first link.
                    lBuy.Location = new Point(180, 394);
			   lBuy.Click += new EventHandler(this.lnkLabelBuy_Click);
                    lBuy.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			}
		}

		private void lnkLabel_Click(object sender, EventArgs e)
		{
			// Process.Start on a string that is not a program lets the shell open it with its
			// registered handler.
			Process.Start("www.vendor.example");
		}

		private void lnkLabelBuy_Click(object sender, EventArgs e)
		{
			Process.Start("www.vendor.example/buy.html");
		}
	}
}

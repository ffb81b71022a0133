/*
 * Draws a text label that lets the parent show through unless highlighted. Each repaint takes two
 * passes: the first hides the control and has the parent redraw the area beneath, and the second
 * draws the text in the fore colour, left or right aligned.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Jalvimex.OneTime.Model
{
	public class TransparentLabel:System.Windows.Forms.Control
	{
		private bool highlight = false;
		private bool alignRight = false;

		public TransparentLabel()
		{
			Font = new Font(FontFamily.GenericMonospace, 10.0f, FontStyle.Bold);
			BackColor = Color.Gold;
		}

		public bool Highlight
		{
			set 
			{
				if (highlight == value)
					return;
				highlight = value;
				// Highlighted text is black on the gold background; otherwise white over the
				// parent's drawing.
				if (highlight)
					ForeColor = Color.Black;
				else
					ForeColor = Color.White;
				Invalidate();
			}
		}

		public bool AlignRight
		{
			set
			{
				alignRight = value;
				Invalidate();
			}
		}

		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
			// Only erase the background when highlighted
			if (highlight == true)
				base.OnPaintBackground(e);
		}

		bool bPaintOnce = false;
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			if (bPaintOnce == false)
			{
				bPaintOnce = true;
				
				// Get this control redrawn
				Visible = false;
				Parent.Invalidate(Bounds);
				Parent.Update();
				Visible = true;

				return;
			}
			bPaintOnce = false;

			Graphics g = e.Graphics;
			SolidBrush b = new SolidBrush(ForeColor);
			if (alignRight)
			{
				SizeF sizeF = g.MeasureString(Text , Font);
				// Right alignment places the text so its measured width ends at the right edge.
				g.DrawString(Text, Font, b, Size.Width - (int)sizeF.Width, 1);
			}
			else
				g.DrawString(Text, Font, b, 1, 1);
			// Graphics belongs to the paint event; only the brush is disposed here.
			b.Dispose();


		}
	}
}

using System.Collections;
using System.Windows.Forms;
using Jalvimex.OneTime.Model;

namespace Jalvimex.OneTime.WindowsApplication
{
	/// <summary>
	/// A details list whose rows carry their activity in Tag. Clicking a column whose Tag holds an
	/// IComparer sorts the rows by it; other columns do not sort.
	/// </summary>
	public class ActivitiesView : ListView
	{
		public ActivitiesView()
		{
			this.View = System.Windows.Forms.View.Details;
			this.FullRowSelect = true;
		}

		/// <summary>
		/// Returns the row whose Tag is this very instance, or null.
		/// </summary>
		public ListViewItem FindItem(TimedActivity ta)
		{
			foreach (ListViewItem item in this.Items)
				if (item.Tag == ta)
					return item;
			return null;
		}

		protected override void OnColumnClick(ColumnClickEventArgs e)
		{
			base.OnColumnClick(e);
			IComparer comparer = this.Columns[e.Column].Tag as IComparer;
			if (comparer != null)
				this.ListViewItemSorter = new TagComparer(comparer);
		}

		/// <summary>
		/// Applies a column's comparer to the Tags of two rows.
		/// </summary>
		private class TagComparer : IComparer
		{
			private IComparer comparer;

			public TagComparer(IComparer comparer)
			{
				this.comparer = comparer;
			}

			public int Compare(object x, object y)
			{
				return this.comparer.Compare(((ListViewItem) x).Tag, ((ListViewItem) y).Tag);
			}
		}
	}
}

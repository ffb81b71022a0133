/*
 * Pairs an activity name with a length, both fixed at construction, and offers two nested
 * comparers for IComparer-based sorts by name or by length.
 */
using System;
using System.Xml.XPath;
using System.Collections;

namespace Jalvimex.OneTime.Model
{
	public class TotalActivity
	{
		private TimeSpan duration;
		private string activity;

		/// <summary>
		/// Stores the values as given; null names and negative lengths are not checked.
		/// </summary>
		public TotalActivity(string activity, TimeSpan duration)
		{
			this.activity = activity;
			this.duration = duration;
		}

		/// <summary>
		/// Read-only; only the constructor assigns these fields.
		/// </summary>
		public TimeSpan Duration	{ get { return duration; } }
		public string Activity		{ get { return activity; } }

		public class sortByActivity: IComparer 
		{
			int IComparer.Compare(Object x, Object y)  
			{
				TotalActivity ta1 = null, ta2 = null;
				// Throws ArgumentException when either argument is not a TotalActivity, including
				// null.
				if (!(x is TotalActivity))
					throw new ArgumentException ("Object is not a TotalActivity!");
				ta1 = (TotalActivity) x;
				if (!(y is TotalActivity))
					throw new ArgumentException ("Object is not a TotalActivity!");
				ta2 = (TotalActivity) y; 
				// Orders by name ignoring case, then by shorter duration first.
				if (ta1.Activity != ta2.Activity)
					return (new CaseInsensitiveComparer()).Compare(ta1.Activity, ta2.Activity);
				return TimeSpan.Compare(ta1.Duration, ta2.Duration);
			}
		}

		public class sortByDuration: IComparer 
		{
			int IComparer.Compare(Object x, Object y)  
			{
				TotalActivity ta1 = null, ta2 = null;
				if (!(x is TotalActivity))
					throw new ArgumentException ("Object is not a TotalActivity!");
				ta1 = (TotalActivity) x;
				if (!(y is TotalActivity))
					throw new ArgumentException ("Object is not a TotalActivity!");
				ta2 = (TotalActivity) y;
				// Equal durations fall back to name, ignoring case, so same-length entries still
				// come out alphabetically.
				if (ta1.Duration == ta2.Duration)
					return ((new CaseInsensitiveComparer()).Compare(ta1.Activity, ta2.Activity));
				return TimeSpan.Compare(ta1.Duration, ta2.Duration);
			}
		}

	}
}

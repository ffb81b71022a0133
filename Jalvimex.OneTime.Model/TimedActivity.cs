/*
 * Records one timed entry: an activity text with start and stop times, cut to whole minutes when
 * set through the properties. A stop of DateTime.MinValue marks a running entry, which Duration
 * measures against the clock and GetString prints without end time or length. The class serializes
 * its three fields itself, nested comparers order entries for IComparer-based sorts, and two
 * static helpers format a TimeSpan as hours and minutes.
 */
using System;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Collections;
using System.Drawing.Printing;


namespace Jalvimex.OneTime.Model
{
	[Serializable]
	public class TimedActivity : System.Runtime.Serialization.ISerializable
	{
		/// <summary>
		/// DateTime.MinValue means not started; GetString then returns an empty string.
		/// </summary>
		private DateTime start = DateTime.MinValue;
		/// <summary>
		/// DateTime.MinValue means still running; Duration and GetString handle that case apart.
		/// </summary>
		private DateTime stop = DateTime.MinValue;
		private string activity = ""; 

		#region Constructors
		public TimedActivity()
		{
		}

		/// <summary>
		/// Reads the keys GetObjectData writes, so start, stop and act must match there; values go
		/// straight to the fields without ClearSeconds.
		/// </summary>
		protected internal TimedActivity(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			this.start = info.GetDateTime("start");
			this.stop = info.GetDateTime("stop");
			this.activity = info.GetString("act");
		}

		#endregion
		
		#region Methods
		/// <summary>
		/// Copies the fields directly, bypassing the setters.
		/// </summary>
		public TimedActivity Clone()
		{
			TimedActivity retVal = new TimedActivity();
			retVal.start = this.start;
			retVal.stop = this.stop;
			retVal.activity = this.activity;
			return retVal;
		}

		public DateTime Start
		{
			get { return start; }
			set { start = ClearSeconds(value); }
		}

		public TimeSpan Duration
		{
			get
			{
				// Running entry: time elapsed until now, so the value grows between calls; e.g.
				// start 9:00 read at 9:45:30 gives 45.5 minutes, since Now keeps its seconds.
				if (stop == DateTime.MinValue)
					return DateTime.Now - start;
				else
					return stop - start;
			}
		}

		public DateTime Stop
		{
			get { return stop; }
			set { stop = ClearSeconds(value); }
		}

		public string Activity
		{
			get { return activity; }
			set { activity = value; }
		}
		#endregion

		public class sortByActivity: IComparer 
		{
			int IComparer.Compare(Object x, Object y)  
			{
				TimedActivity ta1 = null, ta2 = null;

				if (!(x is TimedActivity))
					throw new ArgumentException ("Object is not a TimedActivity!");
				ta1 = (TimedActivity) x;

				if (!(y is TimedActivity))
					throw new ArgumentException ("Object is not a TimedActivity!");
				ta2 = (TimedActivity) y; 

				if (ta1.Activity != ta2.Activity)
					return (new CaseInsensitiveComparer()).Compare(ta1.Activity, ta2.Activity);

				if (ta1.Start != ta2.Start)
					return (DateTime.Compare(ta1.Start, ta2.Start));

				return (DateTime.Compare(ta1.Stop, ta2.Stop));
			}
		}

		public class sortByDuration : IComparer 
		{
			int IComparer.Compare(Object x, Object y)  
			{
				TimedActivity ta1 = null, ta2 = null;

				if (!(x is TimedActivity))
					throw new ArgumentException ("Object is not a TimedActivity!");
				ta1 = (TimedActivity) x;

				if (!(y is TimedActivity))
					throw new ArgumentException ("Object is not a TimedActivity!");
				ta2 = (TimedActivity) y; 

				// A running entry's Duration depends on the clock, so its place can shift between
				// sorts.
				if (ta1.Duration != ta2.Duration)
					return TimeSpan.Compare(ta1.Duration, ta2.Duration);
				if (ta1.Activity != ta2.Activity)
					return ( (new CaseInsensitiveComparer()).Compare(ta1.Activity, ta2.Activity));
				if (ta1.Start != ta2.Start)
					return (DateTime.Compare(ta1.Start, ta2.Start));

				return (DateTime.Compare(ta1.Stop, ta2.Stop));
			}

		}

		public class sortByStartDate : IComparer 
		{
			int IComparer.Compare(Object x, Object y)  
			{
				TimedActivity ta1 = null, ta2 = null;

				if (!(x is TimedActivity))
					throw new ArgumentException ("Object is not a TimedActivity!");
				ta1 = (TimedActivity) x;

				if (!(y is TimedActivity))
					throw new ArgumentException ("Object is not a TimedActivity!");
				ta2 = (TimedActivity) y; 

				if (ta1.Start.Date != ta2.Start.Date)
					return (DateTime.Compare(ta1.Start.Date, ta2.Start.Date));
				if (ta1.Start != ta2.Start)
					return (DateTime.Compare(ta1.Start, ta2.Start));
				if (ta1.Activity != ta2.Activity)
					return ( (new CaseInsensitiveComparer()).Compare(ta1.Activity, ta2.Activity));

				return (DateTime.Compare(ta1.Stop, ta2.Stop));
			}
		}

		public class sortByStopDate : IComparer 
		{
			int IComparer.Compare(Object x, Object y)  
			{
				TimedActivity ta1 = null, ta2 = null;

				if (!(x is TimedActivity))
					throw new ArgumentException ("Object is not a TimedActivity!");
				ta1 = (TimedActivity) x;

				if (!(y is TimedActivity))
					throw new ArgumentException ("Object is not a TimedActivity!");
				ta2 = (TimedActivity) y; 

				// Running entries keep a MinValue stop, so they sort before every stopped entry.
				if (ta1.Stop.Date != ta2.Stop.Date)
					return (DateTime.Compare(ta1.Stop.Date, ta2.Stop.Date));
				if (ta1.Stop != ta2.Stop)
					return (DateTime.Compare(ta1.Stop, ta2.Stop));
				if (ta1.Activity != ta2.Activity)
					return ( (new CaseInsensitiveComparer()).Compare(ta1.Activity, ta2.Activity));

				return (DateTime.Compare(ta1.Start, ta2.Start));
			}
		}

		public static string ConvertTimeSpan(TimeSpan duration)
		{
			string retVal = "";
			// The date only carries the minutes so the mm format prints them with two digits.
			DateTime dt = new DateTime(1, 1, 1, 1, duration.Minutes, 0, 0);
			// Under an hour gives plain minutes, e.g. 45 mins; otherwise days fold into hours,
			// e.g. 1 day 2 h 5 min gives 26:05 hrs. Seconds are dropped.
			if (duration.Hours == 0 && duration.Days == 0)
				retVal += duration.Minutes.ToString() + " mins";
			else
				if (duration.Days == 0)
				retVal += duration.Hours.ToString() + ":" + dt.ToString("mm") + " hrs";
			else
				retVal += (duration.Days*24 + duration.Hours).ToString() + ":" + dt.ToString("mm") + " hrs";
			return retVal;
		}
		public static string ConvertLongTimeSpan(TimeSpan duration)
		{
			string retVal = "";
			DateTime dt = new DateTime(1, 1, 1, 1, duration.Minutes, 0, 0);
			if (duration.Hours == 0 && duration.Days == 0)
				retVal += duration.Minutes.ToString() + " minutes";
			else
				if (duration.Days == 0)
				retVal += duration.Hours.ToString() + ":" + dt.ToString("mm") + " hours";
			else
				retVal += (duration.Days*24 + duration.Hours).ToString() + ":" + dt.ToString("mm") + " hours";
			return retVal;
		}

		public string GetString()
		{
			string sa = "";
			if (start != DateTime.MinValue)
			{
				if (stop != DateTime.MinValue)
				{
					sa = start.ToShortDateString();
					sa += ", " + start.ToShortTimeString() + " - " + stop.ToShortTimeString();
					TimeSpan duration;
					duration = stop - start;
					// Tab-separated line in the culture's short formats: date, start - stop,
					// length, activity.
					sa += "\t" + ConvertTimeSpan(duration) + "\t" + activity;
				}
				else
				{
					sa = start.ToShortDateString();
					sa += ", " + start.ToShortTimeString();
					// Two tabs leave the length column empty so the activity stays in the same
					// column.
					sa += "\t\t" + activity;
				}
			}
			return sa;
		}

		private DateTime ClearSeconds(DateTime dt)
		{
			// Drops seconds and milliseconds, e.g. 10:42:37.5 becomes 10:42:00.
			return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0, 0);
		}


		#region ISerializable Methods
		/// <summary>
		/// Writes the fields under the keys the serialization constructor reads back.
		/// </summary>
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("start", this.start);
			info.AddValue("stop", this.stop);
			info.AddValue("act", this.activity);
		}
		#endregion
	}
}

using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Jalvimex.OneTime.Model
{
	/// <summary>
	/// Holds the timed activities, reports every change to its listeners and keeps the entries in
	/// a file. At most one entry runs at a time; its Stop is DateTime.MinValue.
	/// </summary>
	public class Model
	{
		public delegate void ModelChangedEventHandler(ModelChangedEventArgs mcea);

		public event ModelChangedEventHandler ModelChanged;

		private ArrayList timedActivities = new ArrayList();
		private string fileName;

		/// <summary>
		/// Reads the entries from the file; a missing file gives no entries.
		/// </summary>
		/// <param name="fileName">file the entries are read from and saved to</param>
		public Model(string fileName)
		{
			this.fileName = fileName;
			if (File.Exists(fileName))
				using (FileStream fs = File.OpenRead(fileName))
					this.timedActivities = (ArrayList) new BinaryFormatter().Deserialize(fs);
		}

		/// <summary>
		/// The running entry, or null when none runs.
		/// </summary>
		public TimedActivity Running
		{
			get
			{
				foreach (TimedActivity ta in this.timedActivities)
					if (ta.Stop == DateTime.MinValue)
						return ta;
				return null;
			}
		}

		/// <summary>
		/// Begins a new entry now, stopping the running one first.
		/// </summary>
		public void Start(string activity)
		{
			this.Stop();
			TimedActivity ta = new TimedActivity();
			ta.Start = DateTime.Now;
			ta.Activity = activity;
			this.timedActivities.Add(ta);
			this.OnModelChanged(ModelChangedAction.Added, ta);
		}

		/// <summary>
		/// Stops the running entry now; does nothing when none runs.
		/// </summary>
		public void Stop()
		{
			TimedActivity ta = this.Running;
			if (ta == null)
				return;
			ta.Stop = DateTime.Now;
			this.OnModelChanged(ModelChangedAction.Changed, ta);
		}

		public void Delete(TimedActivity ta)
		{
			this.timedActivities.Remove(ta);
			this.OnModelChanged(ModelChangedAction.Deleted, ta);
		}

		/// <summary>
		/// Entries whose start day lies from from.Date to to.Date, both included, in start order.
		/// </summary>
		public ICollection GetTimedActivities(DateTime from, DateTime to)
		{
			ArrayList retVal = new ArrayList();
			foreach (TimedActivity ta in this.timedActivities)
				if (from.Date <= ta.Start.Date && ta.Start.Date <= to.Date)
					retVal.Add(ta);
			retVal.Sort(new TimedActivity.sortByStartDate());
			return retVal;
		}

		/// <summary>
		/// One total per activity name over the same days as GetTimedActivities, ordered by name;
		/// a running entry counts up to now.
		/// </summary>
		public ICollection GetTotalActivities(DateTime from, DateTime to)
		{
			Hashtable durations = new Hashtable();
			foreach (TimedActivity ta in this.GetTimedActivities(from, to))
			{
				TimeSpan sum = durations.ContainsKey(ta.Activity) ? (TimeSpan) durations[ta.Activity] : TimeSpan.Zero;
				durations[ta.Activity] = sum + ta.Duration;
			}
			ArrayList retVal = new ArrayList();
			foreach (DictionaryEntry de in durations)
				retVal.Add(new TotalActivity((string) de.Key, (TimeSpan) de.Value));
			retVal.Sort(new TotalActivity.sortByActivity());
			return retVal;
		}

		/// <summary>
		/// Writes all entries to the file, creating its folder when needed.
		/// </summary>
		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(this.fileName)));
			using (FileStream fs = File.Create(this.fileName))
				new BinaryFormatter().Serialize(fs, this.timedActivities);
		}

		private void OnModelChanged(ModelChangedAction action, TimedActivity ta)
		{
			if (this.ModelChanged != null)
				this.ModelChanged(new ModelChangedEventArgs(action, ta));
		}
	}
}

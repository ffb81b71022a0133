namespace Jalvimex.OneTime.Model
{
	/// <summary>
	/// Tells a model's listeners what happened and to which timed activity.
	/// </summary>
	public class ModelChangedEventArgs
	{
		private ModelChangedAction action;
		private TimedActivity timedActivity;

		public ModelChangedEventArgs(ModelChangedAction action, TimedActivity timedActivity)
		{
			this.action = action;
			this.timedActivity = timedActivity;
		}

		public ModelChangedAction Action		{ get { return action; } }
		public TimedActivity TimedActivity	{ get { return timedActivity; } }
	}
}

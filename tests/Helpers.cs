using System;
using System.IO;
using System.Reflection;
using Jalvimex.OneTime.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Jalvimex.OneTime.Tests
{
	/// <summary>
	/// Reaches the program's private members and makes entries at given times through the model.
	/// </summary>
	public static class Helpers
	{
		private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static T Get<T>(object target, string field)
		{
			return (T) target.GetType().GetField(field, Any).GetValue(target);
		}

		public static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, Any).Invoke(target, args);
		}

		/// <summary>
		/// Starts an entry through the model, then sets its times; a stop of MinValue leaves it running.
		/// </summary>
		public static TimedActivity Add(Model.Model model, string name, DateTime start, DateTime stop)
		{
			TimedActivity ta = null;
			Model.Model.ModelChangedEventHandler added = e => ta = e.TimedActivity;
			model.ModelChanged += added;
			model.Start(name);
			model.ModelChanged -= added;
			ta.Start = start;
			ta.Stop = stop;
			return ta;
		}

		public static string TempFolder()
		{
			return Path.Combine(Path.GetTempPath(), "onetime-tests-" + Guid.NewGuid().ToString("N"));
		}
	}
}

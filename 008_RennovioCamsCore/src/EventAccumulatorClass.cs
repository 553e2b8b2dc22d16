/*
 * One classification inside an accumulator condition: a name, its display text, and the minimum
 * alarm and sensor counts it requires.
 */
namespace Rennovio.Cams.Core
{
	public class EventAccumulatorClass
	{
		public string Name { get; set; }
		public string DisplayName { get; set; }
		public int MinimumAlarms { get; set; }
		public int MinimumSensors { get; set; }

		public EventAccumulatorClass()
		{
		}

		public EventAccumulatorClass(EventAccumulatorClass eac)
		{
			Name = eac.Name;
			DisplayName = eac.DisplayName;
			MinimumAlarms = eac.MinimumAlarms;
			MinimumSensors = eac.MinimumSensors;
		}

		public EventAccumulatorClass(string name
									, string displayName
									, int minimumAlarms
									, int minimumSensors)
		{
			Name = name;
			DisplayName = displayName;
			MinimumAlarms = minimumAlarms;
			MinimumSensors = minimumSensors;
		}

		public override string ToString()
		{
			// The sensor count is shown only above 1; for example, 3 alarms of X with 2 sensors
			// prints "(3 x X (2 sensors))", and with 1 sensor prints "(3 x X)".
			if (MinimumSensors > 1)
			{
				return string.Format("({0} x {1} ({2} sensors))", MinimumAlarms, DisplayName, MinimumSensors);
			}
			else
			{
				return string.Format("({0} x {1})", MinimumAlarms, DisplayName);
			}
		}
	}
}

/*
 * The alarm enum has no members, so every point gives null.
 */
namespace QuadeDor
{
	internal class GPRUAlarms : IDiagnosticAlarms
	{
		enum Alarm
		{
		}

		public string GetAlarm(int point)
		{
			return System.Enum.GetName(typeof(Alarm), point - 1);
		}
	}
}

/*
 * Maps point 1 to enclosuretamper; every other point gives null.
 */
namespace QuadeDor
{
	internal class FOSTAlarms : IDiagnosticAlarms
	{
		enum Alarm
		{
			enclosuretamper,
		}
		public string GetAlarm(int point)
		{
			return System.Enum.GetName(typeof(Alarm), point - 1);
		}
	}
}

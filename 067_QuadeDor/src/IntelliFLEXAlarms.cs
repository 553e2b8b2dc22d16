/*
 * Maps point 1 to enclosuretamper and point 2 to lowpowerfail; other points give null.
 */
namespace QuadeDor
{
	internal class IntelliFLEXAlarms : IDiagnosticAlarms
	{
		private enum Alarm
		{
			enclosuretamper,
			lowpowerfail,
		}
		public string GetAlarm(int point)
		{
			return System.Enum.GetName(typeof(Alarm), point - 1);
		}
	}
}

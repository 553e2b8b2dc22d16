/*
 * Maps diagnostic points 1 to 7 to alarm names, point 1 being enclosuretamper; other points give
 * null.
 */
namespace QuadeDor
{
	internal class FlexPSAlarms : IDiagnosticAlarms
	{
		private enum Alarm
		{
			enclosuretamper,
			programflasherror,
			ramerror,
			vrailfault,
			v3railfault,
			batteryfault,
			inputpowerfail
		}
		public string GetAlarm(int point)
		{
			return System.Enum.GetName(typeof(Alarm), point - 1);
		}
	}
}

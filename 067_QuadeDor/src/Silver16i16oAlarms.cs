/*
 * Maps points 1 to 8 to alarm names, point 1 being enclosuretamper and point 8 inputpowerfail;
 * other points give null.
 */
namespace QuadeDor
{
	internal class Silver16i16oAlarms : IDiagnosticAlarms
	{
		private enum Alarm
		{
			enclosuretamper,
			programflasherror,
			ramerror,
			railfault,
			v3railfault,
			vrailfault,
			batteryfault,
			inputpowerfail
		}

		public string GetAlarm(int point)
		{
			return System.Enum.GetName(typeof(Alarm), point - 1);
		}
	}
}

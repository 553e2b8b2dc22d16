/*
 * Maps a diagnostic point to an alarm name: point 1 is ramerror, point 11 is rxcableopen, and any
 * other point gives null.
 */
namespace QuadeDor
{
	internal class ControlModuleAlarms : IDiagnosticAlarms
	{
		private enum Alarm
		{
			ramerror,
			romerror,
			enclosuretamper,
			tmpoweroff,
			cmoffline,
			txcablefault,
			rxcablefault,
			txcableshort,
			rxcableshort,
			txcableopen,
			rxcableopen
		}

		public string GetAlarm(int point)
		{
			return System.Enum.GetName(typeof(Alarm), point - 1);
		}
	}
}

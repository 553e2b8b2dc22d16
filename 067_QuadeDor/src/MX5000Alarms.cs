/*
 * Maps points 1 to 3 to fiberfault, batteryfault and inputpowerfault; other points give null.
 */
namespace QuadeDor
{
	internal class MX5000Alarms : IDiagnosticAlarms
	{
		enum Alarm
		{
			fiberfault,
			batteryfault,
			inputpowerfault
		}
		public string GetAlarm(int point)
		{
			return System.Enum.GetName(typeof(Alarm), point - 1);
		}
	}
}

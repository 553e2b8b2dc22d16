/*
 * Contract for mapping a numbered diagnostic point to an alarm name string.
 */
namespace QuadeDor
{
    interface IDiagnosticAlarms
    {
        string GetAlarm(int point);
    }
}

/*
 * Holds three int constants, 1 to 3; nothing restricts an int variable to these values.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version33
{
	static class NegativeAccessRequestTypes
	{
		internal const int SuspeciousBehavior = 1;
		internal const int RepeatedRequestCancelled = 2;
		internal const int AccessDeniedNoPin = 3;
	}
}

/*
 * Holds integer codes 1 to 3 for kinds of negative access request.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class NegativeAccessRequestTypes
	{
		public const int SuspeciousBehavior = 1;
		public const int RepeatedRequestCancelled = 2;
		public const int AccessDeniedNoPin = 3;
	}
}

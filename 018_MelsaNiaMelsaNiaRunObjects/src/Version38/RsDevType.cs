/*
 * Gives integer device type codes 0 to 3; NOT_USED shares the value 0 with READER.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class RsDevType
	{
		public const int READER = 0;
		public const int IOX16 = 1;
		public const int OSDP = 2;
		public const int FACE = 3;

		public const int NOT_USED = 0;
	}
}

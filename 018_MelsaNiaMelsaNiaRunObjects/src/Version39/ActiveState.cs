/*
 * Numbers states explicitly, with UNKNOWN at -1 below INACTIVE at 0.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version39
{
	internal enum ActiveState
	{
		UNKNOWN = -1,
		INACTIVE = 0,
		ACTIVE = 1,
		BLOCKED = 2
	}
}

/*
 * Since UNKNOWN is -1, default(ActiveState) is INACTIVE, not UNKNOWN.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version33
{
	enum ActiveState
	{
		UNKNOWN = -1,
		INACTIVE = 0,
		ACTIVE = 1,
		BLOCKED = 2
	}
}

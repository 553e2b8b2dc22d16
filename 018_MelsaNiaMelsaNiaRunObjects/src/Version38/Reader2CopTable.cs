/*
 * Holds string keys, each equal to its member name: reader number, elevator and group ids, then
 * virtual reader and floor.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version38
{
	internal static class Reader2CopTable
	{
		public const string readerNumber = "readerNumber";
		public const string elevatorId = "elevatorId";
		public const string groupId = "groupId";

		public const string virtualReader = "virtualReader";
		public const string floor = "floor";
	}
}

/*
 * Holds four constant string keys, each equal to its member name, for reader number, virtual
 * reader, call type and call type bypass.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version37
{
	internal static class Reader2CallTypeTable
	{
		public const string readerNumber = "readerNumber";
		public const string virtualReader = "virtualReader";
		public const string callType = "callType";
		public const string callTypeBypass = "callTypeBypass";
	}
}

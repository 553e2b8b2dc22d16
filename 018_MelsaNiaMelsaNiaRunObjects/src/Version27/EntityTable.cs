/*
 * Holds two name constants: ID's text is capitalized "Id", while TAG's is lowercase "tag".
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version27
{
	static class EntityTable
	{
		internal const string ID = "Id";
		internal const string TAG = "tag";
	}
}

/*
 * Names the Id and Name fields and a tag field whose value is all lower case.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version1
{
    internal static class AxxAccessLevelTable
    {
        public const string Id = "Id";
        public const string Name = "Name";
        public const string Tag = "tag";
    }
}

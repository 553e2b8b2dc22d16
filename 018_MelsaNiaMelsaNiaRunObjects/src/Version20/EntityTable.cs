/*
 * Holds the shared Id field and a TAG constant whose value is name, while EntityTable.TAG in the
 * other namespace is tag.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version20
{
    internal static class EntityTable
    {
        #region Fields

        public const string ID = "Id";
        public const string TAG = "name";

        #endregion Fields
    }
}

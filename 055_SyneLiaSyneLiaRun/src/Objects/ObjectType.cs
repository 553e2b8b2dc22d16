/*
 * Holds the object type name string for this reader.
 */
namespace SyneLia.SyneLiaRun.Objects
{
    internal static class ObjectType
    {
        /// <summary>	Тип объекта.</summary>
        internal const string CYROVEX_DESCTOP_READER = "CYROVEX_DESCTOP_READER";
    }
}

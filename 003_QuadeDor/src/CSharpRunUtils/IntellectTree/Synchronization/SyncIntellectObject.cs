using System.Linq;

namespace CSharpRunUtils.IntellectTree.Synchronization
{
    /// <summary>
    /// Превращает дерево объектов интеллекта в SyncObject.
    /// </summary>
    /// <remarks>
    /// Пример использования:
    /// var syncObject = intellectTreeObject.GetSyncObject();
    /// </remarks>
    internal abstract class SyncIntellectObject : IntellectObject
    {
        /// <summary>
        /// Вычисляет SyncObject.
        /// </summary>
        /// <returns>SyncObject.</returns>
        public virtual SyncObject GetSyncObject()
        {
            var syncObject = new SyncObject(IntellectType, IntellectId, IntellectName);
            // Only direct children are found, and each one recurses, so the whole tree is built
            // level by level with parent links set through AddChildren.
            syncObject.AddChildren(FindAllChildren<SyncIntellectObject>(false).Select(x => x.GetSyncObject()));
            return syncObject;
        }
    }
}

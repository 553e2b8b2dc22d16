using System;

namespace CSharpRunUtils.IntellectTree.Synchronization
{
    /// <summary>
    /// Предоставляет возможные условия синзронизации для дерева объектов интеллекта.
    /// </summary>
    [Flags]
    internal enum SyncOptions
    {
        /// <summary>
        /// Ничего не делать.
        /// </summary>
        None = 0,
        /// <summary>
        /// Удалять.
        /// </summary>
        Delete = 1,
        /// <summary>
        /// Обновлять.
        /// </summary>
        Update = 2,
        /// <summary>
        /// Создавать.
        /// </summary>
        Create = 4,
        /// <summary>
        /// Синхронизировать вложенные объекты.
        /// </summary>
        SyncChildren = 8,
        /// <summary>
        /// Удалять, обновлять, создавать, синхронизировать вложенные объекты.
        /// </summary>
        All = Delete | Update | Create | SyncChildren,
        // The names the device objects and the tree builder use, as the actions above:
        // values and names are created and kept up to date, a device's own parameters and state
        // are updated, and "only one" leaves its children alone.
        SyncValue = Update | Create,
        SyncName = Update,
        SyncParameters = Update,
        SyncState = Update,
        SyncOnlyOne = None,
    }
}

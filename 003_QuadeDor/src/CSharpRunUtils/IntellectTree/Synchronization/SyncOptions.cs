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
    }
}

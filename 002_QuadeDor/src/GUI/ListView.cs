/*
 * Wraps storage objects as ListView rows. The generic base puts the object's name in the main
 * column and its CoreId in the first subitem, and keeps the object so GetObject can return it.
 * Update swaps in a new object and refreshes the text. Subclasses set the icon, colour, tooltip or
 * an extra column in their constructors.
 */
using System.Windows.Forms;
using System.Drawing;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Базовое представление объекта хранилища в списке
    /// </summary>
    abstract class StorageViewItem<T> : ListViewItem, IStorageObjectViewItem where T : StorageObject
    {
        /// <summary>
        /// Объект, связанный с этим элементом
        /// </summary>
        internal T StorageObject { get; private set; }

        protected StorageViewItem(T obj) : base(obj.Name)
        {
            StorageObject = obj;
            // Default icon; subclass constructors run after this and may override it.
            ImageIndex = 0;
            SubItems.Add(new ListViewItem.ListViewSubItem(this, obj.CoreId));
        }

        public StorageObjects.StorageObject GetObject()
        {
            return StorageObject;
        }

        protected virtual void update()
        {
        }

        public void Update(StorageObjects.StorageObject obj)
        {
            // obj must be a T: otherwise the cast gives null and reading Name on the next line
            // fails.
            StorageObject = obj as T;
            Text = StorageObject.Name;
            // Only the name is refreshed here; the CoreId subitem, icon and colour stay as the
            // constructor set them unless a subclass overrides update.
            update();
        }
    }

    class DepartmentViewItem : StorageViewItem<Department>
    {
        internal DepartmentViewItem(Department department): base(department)
        {
        }
    }

    /// <summary>
    /// Представление Списка уровней доступа
    /// </summary>
    class LevelListViewItem : StorageViewItem<AccessLevel>
    {
        internal LevelListViewItem(AccessLevel level)
            : base(level)
        {
            // Everywhere uses icon 2, Nowhere uses icon 3, and any other level keeps 0.
            if (level == AccessLevel.Everywhere)
                ImageIndex = 2;
            else if (level == AccessLevel.Nowhere)
                ImageIndex = 3;
            else
                ImageIndex = 0;

            // Levels the current user cannot access are greyed out but still listed.
            if (!level.IsAccessibleForUser())
                ForeColor = Color.Gray;
        }
    }

    /// <summary>
    /// Представление списка идентификаторов
    /// </summary>
    class CustomIdentifierListItem : StorageViewItem<CustomIdentifier>
    {
        internal CustomIdentifierListItem(CustomIdentifier identifier)
            : base(identifier)
        {
            ForeColor = SystemColors.Desktop;

            ToolTipText = identifier.Title;

            // The icon is looked up in the ImageList by the core type string rather than by index.
            ImageKey = identifier.CoreType;

            // Adds a third column with the type name, after the CoreId column.
            SubItems.Add(new ListViewItem.ListViewSubItem(this, identifier.DBInfo.TypeName));
        }
    }

    class TimezoneListViewItem : StorageViewItem<Timezone>
    {

        internal TimezoneListViewItem(Timezone timezone) : base(timezone)
        {
            if (!timezone.IsAccessibleForUser())
                ForeColor = Color.Gray;
        }
    }
    class RegionListViewItem : StorageViewItem<CoreRegion>
    {

        internal RegionListViewItem(CoreRegion region) : base(region)
        {
        }
    }
}

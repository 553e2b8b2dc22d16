/*
 * Supplies Windows Forms pieces for editing access settings. The two tree node types build their
 * own context menus, and each menu click passes the node itself to an ISettingsManager, which does
 * the actual remove or add work. The rest are standalone helpers: a person list sorter that
 * compares by field type, a menu item for a department type, and a tree view that skips default
 * double-click handling.
 */
using AM.GUI.Theme;
using QuadeDor.GUI;
using QuadeDor.Objects;
using QuadeDor.StorageObjects;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
    internal class SettingTreeNode : TreeNode
    {
        private readonly ISettingsManager _manager;
        internal readonly AccessSetting Settings;

        /// <summary>
        /// Builds "ReaderName(CoreId) - TimeZoneName". For example, reader "Door1" with CoreId "7"
        /// and time zone "Day" gives "Door1(7) - Day". With no reader, the not-found resource text
        /// is shown with empty parentheses.
        /// </summary>
        private static string generateText(AccessSetting setting)
        {
            return $"{(setting.Reader == null ? account_manager_run.Properties.Resources.GUIReaderNotFound : setting.Reader.Name)}({(setting.Reader == null ? string.Empty : setting.Reader.CoreId)}) - {setting.TimeZone.Name}";
        }

        internal SettingTreeNode(AccessSetting settings, ISettingsManager manager)
            : base(generateText(settings))
        {
            this._manager = manager;
            this.Settings = settings;
            // The icon is looked up by the reader's CoreType, or under the key "default" when
            // there is no reader.
            this.ImageKey = settings.Reader == null ? "default" : settings.Reader.CoreType;
            this.SelectedImageKey = this.ImageKey;
            this.StateImageKey = this.ImageKey;

            this.ContextMenuStrip = new ContextMenuStrip();
            this.ContextMenuStrip.Items.Add(new ToolStripMenuItem(
                account_manager_run.Properties.Resources.GUICommonMenuRemove,
                account_manager_run.Properties.Resources.misc_cancel,
                (s, e) => { this._manager.ProcessRemoveSetting(this); }));
            // The exact-add item needs the reader's DBInfo.TypeName for its label, so it is
            // offered only when a reader is attached.
            if (settings.Reader != null)
            {
                this.ContextMenuStrip.Items.Add(new ToolStripMenuItem(
                    string.Format(account_manager_run.Properties.Resources.GUIAlModMenuAddExactFmt, settings.Reader.DBInfo.TypeName),
                    account_manager_run.Properties.Resources.misc_add,
                    (s, e) => { this._manager.ProcessAddSetting(this); }));
            }
        }

        /// <summary>
        /// Text is computed only in the constructor. Call this after changing the reader or time
        /// zone of Settings, or the node keeps showing the old values.
        /// </summary>
        internal void UpdateText()
        {
            this.Text = generateText(this.Settings);
        }
    }

    /// <summary>
    /// Groups settings under one reader type. Its menu offers removing the whole group or adding a
    /// setting for that type, and both actions go to the manager with this node.
    /// </summary>
    internal class ReaderGroupTreeNode : TreeNode
    {
        private readonly ISettingsManager _manager;
        internal readonly string ReaderType;
        internal readonly string ReaderTypeName;

        internal ReaderGroupTreeNode(string readerTypeName, string readerType, ISettingsManager manager)
            : base(readerTypeName)
        {
            this._manager = manager;
            this.ReaderType = readerType;
            this.ReaderTypeName = readerTypeName;
            this.ImageKey = readerType;
            this.SelectedImageKey = this.ImageKey;
            this.StateImageKey = this.ImageKey;

            this.ContextMenuStrip = new ContextMenuStrip();
            this.ContextMenuStrip.Items.Add(new ToolStripMenuItem(
                string.Format(account_manager_run.Properties.Resources.GUIAlModMenuByTypeFmt, this.ReaderTypeName),
                account_manager_run.Properties.Resources.misc_cancel,
                (s, e) => { this._manager.ProcessRemoveGroup(this); }));
            this.ContextMenuStrip.Items.Add(new ToolStripMenuItem(
                string.Format(account_manager_run.Properties.Resources.GUIAlModMenuAddExactFmt, this.ReaderTypeName),
                account_manager_run.Properties.Resources.misc_add,
                (s, e) => { this._manager.ProcessAddSetting(this); }));
        }
    }

    internal sealed class PersonFieldListViewSorter : CustomListViewSorter
    {
        /// <summary>
        /// Items that are not PersonListItem compare as equal. Columns 0 and 1 compare by display
        /// text. Other columns compare the typed field values, using the DB type from x's
        /// descriptor, so both rows must hold values of that type; an unlisted type throws.
        /// </summary>
        public override int Compare(object x, object y)
        {
            var xItem = x as PersonListItem;
            var yItem = y as PersonListItem;

            if (xItem == null || yItem == null)
                return 0;

            int compareResult;

            if (this.SortingColumnIndex <= 1)
                compareResult = this.defaultStringComparer.Compare(xItem.SubItems[this.SortingColumnIndex].Text, yItem.SubItems[this.SortingColumnIndex].Text);
            else
            {
                var xSubItem = xItem.SubItems[this.SortingColumnIndex] as PersonListViewSubItem;
                var ySubItem = yItem.SubItems[this.SortingColumnIndex] as PersonListViewSubItem;

                switch (xSubItem.Field.Descriptor.DBType)
                {
                    case FieldDBTypes.Boolean:
                        // These unboxing casts need both values to be non-null boxes of exactly
                        // the cast type.
                        compareResult = Comparer<Boolean>.Default.Compare((Boolean)xSubItem.Field.Value, (Boolean)ySubItem.Field.Value);
                        break;
                    case FieldDBTypes.DateTime:
                        compareResult = Comparer<DateTime>.Default.Compare((DateTime)xSubItem.Field.Value, (DateTime)ySubItem.Field.Value);
                        break;
                    case FieldDBTypes.Integer:
                        compareResult = Comparer<Int32>.Default.Compare((Int32)xSubItem.Field.Value, (Int32)ySubItem.Field.Value);
                        break;
                    case FieldDBTypes.String:
                        compareResult = this.defaultStringComparer.Compare(xSubItem.Field.Value, ySubItem.Field.Value);
                        break;
                    default:
                        throw new Exception($"Unknown Field DB type: {xSubItem.Field.Descriptor.DBType}");
                }
            }

            // Descending negates the result, so 1 becomes -1. Any other order returns 0, which
            // leaves every pair equal.
            switch (this.SortingOrder)
            {
                case SortOrder.Ascending:
                    return compareResult;
                case SortOrder.Descending:
                    return -compareResult;
                default:
                    return 0;
            }
        }
    }

    internal class DepTypeToolStripItem : ToolStripMenuItem
    {
        internal DepartmentType DepType { get; private set; }

        /// <summary>
        /// A null depType shows the default label and icon, and the handler is then called with
        /// null.
        /// </summary>
        internal DepTypeToolStripItem(DepartmentType depType, Action<DepartmentType> handler)
            : base(depType == null ? account_manager_run.Properties.Resources.GUIDepDefaultType : depType.DrarerexParams.GetParam("name"),
                   depType == null ? account_manager_run.Properties.Resources.person_small_png : depType.IconPNG,
                   (s, e) => { handler(depType); })
        { }
    }

    /// <summary>
    /// Native tree views toggle a node's expansion on a left double-click. Skipping default
    /// processing for that one message prevents the toggle, while every other message still reaches
    /// the base handler.
    /// </summary>
    internal class TreeViewNoAutoExpand : ColorizedTreeView
    {
        [SuppressMessage("Microsoft.Usage", "CA2241:ProvideCorrectArgumentsToFormatting", Justification = "WM_LBUTTONDBLCLK - special Windows message")]
        protected override void DefWndProc(ref Message m)
        {
            // ignore dbl-click for compatibility with WindowsXP
            if (m.Msg != 0x203) // WM_LBUTTONDBLCLK
                base.DefWndProc(ref m);
        }
    }
}

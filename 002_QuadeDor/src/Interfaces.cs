using System.Collections.Generic;
using System.Drawing;
using QuadeDor.StorageObjects;

// Interfaces the AccountManager code implements and calls but no file declared; members are
// those its implementers and callers use.
namespace QuadeDor.GUI
{
    /// <summary>A list/tree item that shows one storage object.</summary>
    internal interface IStorageObjectViewItem
    {
        StorageObject GetObject();
        void Update(StorageObject obj);
    }

    /// <summary>A main-form view that keeps its items in step with storage changes and can be
    /// navigated to (MainForm.getCorrespondedViewsByObject).</summary>
    internal interface IStorageItemManager
    {
        void RemoveItem(StorageObject obj);
        void UpdateItem(StorageObject obj);
        void CreateItem(StorageObject obj);
        bool IsInitialized();
        void Navigate(StorageObject destination, object extraData);
    }

    /// <summary>Tree of access settings of a level (SettingTreeNode/ReaderGroupTreeNode menus).</summary>
    internal interface ISettingsManager
    {
        void ProcessAddSetting(SettingTreeNode settingNode);
        void ProcessRemoveSetting(SettingTreeNode settingNode);
        void ProcessAddSetting(ReaderGroupTreeNode groupNode);
        void ProcessRemoveGroup(ReaderGroupTreeNode groupNode);
    }

    /// <summary>Person search filters of a search tab (ExpressionController).</summary>
    internal interface IPersonSearchController
    {
        bool? CheckSinglePerson(Person person);
        void BreakNotificationText();
    }

    /// <summary>A filter with a text box that can take the focus.</summary>
    internal interface ITextExpression
    {
        void SetFocusOnText();
    }

    /// <summary>One recognised document field.</summary>
    internal interface IRecogItem
    {
        string Id { get; }
        string FieldName { get; }
        Bitmap Image { get; }
        string CorrectedValue { get; }
        RecogStatus Status { get; }
    }
}

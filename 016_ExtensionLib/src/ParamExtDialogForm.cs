/*
 * Lets the user edit per-device person options carried in a Base64 parameter string and returns
 * the edited options as a new Base64 string. The constructor unpacks the string into _optionsSync,
 * keyed by object type. On load, the form asks the core connector for the object tree and blocks
 * for the reply. The reply is marshalled onto the UI thread, where updateOptions rebuilds the
 * tree, collects card-group names per device and prunes options for objects no longer present.
 * Selecting a device node copies its options into the controls, each control change writes them
 * back, and Apply serialises all options to XML and then Base64.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Threading;
using AM.Extension.GUI;
using AM.Extension.Infrastructure;
using AM.Extension.Model;
using AM.Extension.Event;
using JaldeRen;

namespace ExtensionLib
{
    #region TreeNodes

    /// <summary>
    /// Pairs a display name with an object Guid; ToString supplies the text a combo shows.
    /// </summary>
    class ObjectComboItem
    {
        private string _objectName;

        internal Guid ObjectGuid { get; private set; }

        internal ObjectComboItem(string name, Guid objGuid)
        {
            this.ObjectGuid = objGuid;
            this._objectName = name;
        }

        public override string ToString()
        {
            return this._objectName;
        }
    }

    /// <summary>
    /// Mode is the stored value; the description is what verifyModeCombo displays and sorts by,
    /// since that combo is Sorted.
    /// </summary>
    class VerifyModeComboItem
    {
        private readonly string _description;
        internal readonly string Mode;

        internal VerifyModeComboItem(string mode, string description)
        {
            this.Mode = mode;
            this._description = description;
        }

        public override string ToString()
        {
            return this._description;
        }
    }

    /// <summary>
    /// Carries a card group's Guid; saveGUIOption reads GroupGuid back from the checked items.
    /// </summary>
    class GroupListItem
    {
        private string _groupName;

        internal Guid GroupGuid { get; private set; }

        internal GroupListItem(Guid groupGuid, string groupName)
        {
            this._groupName = groupName;
            this.GroupGuid = groupGuid;
        }

        public override string ToString()
        {
            return this._groupName;
        }
    }

    /// <summary>
    /// Uses the same image index for the normal and selected states, so the icon does not change
    /// when the node is selected.
    /// </summary>
    class HikBaseNode : TreeNode
    {
        internal Guid ObjectGuid { get; private set; }

        internal HikBaseNode(string name, Guid objGuid, int imageIndex) : base(name)
        {
            this.ImageIndex = imageIndex;
            this.ObjectGuid = objGuid;
            this.SelectedImageIndex = imageIndex;
        }
    }

    class HikRootNode : HikBaseNode
    {
        /// <summary>
        /// Always image index 0, the Root image added first in the form constructor.
        /// </summary>
        internal HikRootNode(string name, Guid objGuid) : base(name, objGuid, 0) {}
    }

    class HikOptionsNode: HikBaseNode
    {
        /// <summary>
        /// Comes from the type's OptionsSync.GetOrCreate; saveGUIOption changes this object in
        /// place, and Apply serialises the OptionsSync entries.
        /// </summary>
        internal QuadeDor.PersonOptions Options { get; set; }

        internal HikOptionsNode(string name, Guid objGuid, int imageIndex, QuadeDor.PersonOptions options)
            : base(name, objGuid, imageIndex)
        {
            this.Options = options;
        }
    }

    class HikACSNode : HikOptionsNode
    {
        internal string AcsType { get; private set; }

        /// <summary>
        /// Copied from the type's OptionsSync; setupGUIOption enables the password box only when
        /// this is true.
        /// </summary>
        internal bool AuthPassPossible { get; private set; }

        /// <summary>
        /// Maps a device type to an index in the tree ImageList, in the order the constructor adds
        /// the images; for example, VELDEDOR_K1T606X gives 4, the k1t606 image. Unknown types fall
        /// back to 0, the root image.
        /// </summary>
        private static int getNodeIconByAcsType(string acsType)
        {
            switch (acsType)
            {
                 case "VELDEDOR_26X":
                    return 1;
                case "VELDEDOR_28X":
                    return 2;
                case "VELDEDOR_K1T605XF":
                    return 3;
                case "VELDEDOR_K1T606X":
                    return 4;
                case "VELDEDOR_K5603X":
                    return 5;
                case "VELDEDOR_K1T671X":
                    return 6;
                case "VELDEDOR_TERMINAL":
                    return 7;
                default:
                    return 0;
            }
        }

        internal HikACSNode(string name, Guid objGuid, string acsType, QuadeDor.PersonOptions options, bool authPassPossible)
            : base(name, objGuid, getNodeIconByAcsType(acsType), options)
        {
            this.AcsType = acsType;
            this.AuthPassPossible = authPassPossible;
        }
    }

    #endregion

    public partial class ParamExtDialogForm : CustomExtDialogForm
    {
        /// <summary>
        /// Set while the controls are filled from a node, so their change events do not write
        /// half-loaded values back into the options.
        /// </summary>
        private bool _preventReSetup;

        private ICoreConnector _core;
        /// <summary>
        /// Signalled by onCoreObjectsTree so the Load handler can stop waiting.
        /// </summary>
        private AutoResetEvent _treeEventReset;
        /// <summary>
        /// Options per device object type, filled by the extractor in the constructor; devices of a
        /// type missing here are left out of the tree.
        /// </summary>
        private Dictionary<string, QuadeDor.OptionsSync> _optionsSync;
        /// <summary>
        /// Device Guid to (group Guid to group name), cleared and refilled on every tree update.
        /// </summary>
        private Dictionary<Guid, Dictionary<Guid, string>> _groupToNameSync;

        /// <summary>
        /// Holds the input string until Apply replaces it, so Cancel or a plain close returns the
        /// parameters unchanged.
        /// </summary>
        private object _result;

        /// <summary>
        /// Walks one level of the core's tree and records every object Guid seen, by type, in
        /// existedGuids, including objects that get no node. Root and device nodes get their
        /// children built before they are attached. Card-group elements produce no node and are
        /// registered under their parent's Guid instead. A null level ends the recursion.
        /// </summary>
        private void recourseConstructTree(
            TreeNodeCollection currentNodes,
            TreeElement parent,
            TreeElement[] treeLevel,
            Dictionary<string, HashSet<Guid>> existedGuids)
        {
            if (treeLevel == null) { return; }
            foreach (var obj in treeLevel)
            {
                if (!existedGuids.ContainsKey(obj.ObjectType)) { existedGuids[obj.ObjectType] = new HashSet<Guid>(); }
                existedGuids[obj.ObjectType].Add(obj.ObjectGuid);
                HikBaseNode curNode;
                switch (obj.ObjectType)
                {
                    case "VELDEDOR":
                        curNode = new HikRootNode(obj.ObjectName, obj.ObjectGuid);
                        break;
                    case "VELDEDOR_26X":
                    case "VELDEDOR_28X":
                    case "VELDEDOR_K1T605XF":
                    case "VELDEDOR_K1T606X":
                    case "VELDEDOR_K5603X":
                    case "VELDEDOR_K1T671X":
                    case "VELDEDOR_TERMINAL":
                        if (!this._optionsSync.TryGetValue(obj.ObjectType, out var optionsSync)) { continue; } //Проверить, какой тип к нам пришел (чтобы отфильтрованные типы не встали)
                        curNode = new HikACSNode(
                            obj.ObjectName,
                            obj.ObjectGuid,
                            obj.ObjectType,
                            optionsSync.GetOrCreate(obj.ObjectGuid),
                            optionsSync.AuthPassPossible);
                        break;
                    case "VELDEDOR_K1T605XF_CARD_GRP":
                    case "VELDEDOR_K1T606X_CARD_GRP":
                    case "VELDEDOR_K1T671X_CARD_GRP":
                    case "VELDEDOR_TERMINAL_CARD_GRP":
                    case "VELDEDOR_26X_CARD_GRP":
                        // A group counts only under a parent element; at the root level parent is
                        // null and the group is skipped.
                        if (parent == null) { continue; }
                        if (!this._groupToNameSync.ContainsKey(parent.ObjectGuid))
                        {
                            this._groupToNameSync[parent.ObjectGuid] = new Dictionary<Guid, string>();
                        }
                        // Dictionary.Add throws if the same group Guid appears twice under one
                        // parent.
                        this._groupToNameSync[parent.ObjectGuid].Add(obj.ObjectGuid, obj.ObjectName);
                        continue;
                    default:
                        continue;
                }
                recourseConstructTree(curNode.Nodes, obj, obj.Children, existedGuids);
                currentNodes.Add(curNode);
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. It refills the verify-mode list and rebuilds the
        /// tree, then lets each OptionsSync drop options whose Guids were not seen; a type absent
        /// from the tree is passed an empty set.
        /// </summary>
        private void updateOptions(ObjectsTree tree)
        {
            this._groupToNameSync.Clear();
            this.verifyModeCombo.Items.Clear();
            // Entry with an empty Mode; choosing it stores an empty string as the verify mode.
            verifyModeCombo.Items.Add(new VerifyModeComboItem(string.Empty, "*Default*"));
            verifyModeCombo.Items.AddRange((Utils.VerifyModes
                .Select(mode => new VerifyModeComboItem(mode, Utils.GetVerifyModeDescription(mode))))
                .ToArray());
            // BeginUpdate and EndUpdate bracket the rebuild so the tree is not repainted for each
            // added node.
            this.mainTree.BeginUpdate();
            this.mainTree.Nodes.Clear();
            var exitedGuids = new Dictionary<string, HashSet<Guid>>();
            recourseConstructTree(this.mainTree.Nodes, null, tree.RootLevel, exitedGuids);
            foreach (var kvp in this._optionsSync)
            {
                HashSet<Guid> set;
                if (!exitedGuids.TryGetValue(kvp.Key, out set))
                {
                    set = new HashSet<Guid>();
                }
                kvp.Value.RemoveExcessOptions(set);
            }
            this.mainTree.ExpandAll();
            this.mainTree.EndUpdate();
        }

        /// <summary>
        /// Subscribes to OnObjectsTree before Load sends the request, hides the settings controls
        /// until a device is selected, and builds the image list whose order getNodeIconByAcsType
        /// relies on.
        /// </summary>
        public ParamExtDialogForm(ICoreConnector coreConnector, string paramTextBase64)
        {
            InitializeComponent();
            this._groupToNameSync = new Dictionary<Guid, Dictionary<Guid, string>>();
            this._preventReSetup = false;
            this._treeEventReset = new AutoResetEvent(false);
            this._core = coreConnector;
            this._core.OnObjectsTree += this.onCoreObjectsTree;
            this.setSettingsVisibility(false);
            var troeImageList = new ImageList();
            troeImageList.Images.Add(Properties.Resources.Root);
            troeImageList.Images.Add(Properties.Resources.K26);
            troeImageList.Images.Add(Properties.Resources.K28);
            troeImageList.Images.Add(Properties.Resources.k1t605);
            troeImageList.Images.Add(Properties.Resources.k1t606);
            troeImageList.Images.Add(Properties.Resources.k5603);
            troeImageList.Images.Add(Properties.Resources.k1t671);
            troeImageList.Images.Add(Properties.Resources.terminal);
            this.mainTree.ImageList = troeImageList;
            GUIHelper.SetTreeViewDoubleBuffered(this.mainTree);
            this._result = paramTextBase64;
            QuadeDor.PersonOptionsExtractor.Extract(paramTextBase64, out this._optionsSync);
        }

        /// <summary>
        /// Blocks the UI thread for up to 5000 ms waiting for the tree reply; a failed request or a
        /// timeout shows an error, but the form stays open.
        /// </summary>
        private void onExtDialogFormLoad(object sender, EventArgs e)
        {
            this._treeEventReset.Reset();
            if (!this._core.TryMakeTreeRequestAsync("VELDEDOR")
                || !this._treeEventReset.WaitOne(5000))
            {
                MessageBox.Show(Properties.Resources.CoreError1);
            }
        }

        /// <summary>
        /// Set comes before Invoke so the Load handler blocked in WaitOne is released; Invoke needs
        /// the UI thread free to run updateOptions.
        /// </summary>
        private void onCoreObjectsTree(object sender, ObjectsTreeArgs e)
        {
            this._treeEventReset.Set();
            if (e.Tree == null || !e.Tree.Success)
            {
                MessageBox.Show(Properties.Resources.CoreError2);
                return;
            }
            this.Invoke(new Action<ObjectsTree>(this.updateOptions), e.Tree);
        }

        /// <summary>
        /// Unsubscribes so the connector no longer calls into the closed form.
        /// </summary>
        private void onExtDialogFormClosed(object sender, FormClosedEventArgs e)
        {
            if (this._core != null) { this._core.OnObjectsTree -= this.onCoreObjectsTree; }
        }

        private void onCancelButtonClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Each OptionsSync writes its options into one shared root element under its type key. The
        /// XML text is encoded with Encoding.Default and then Base64, and the result becomes the
        /// dialog's output.
        /// </summary>
        private void onApplyButtonClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            var root = new XElement("VeldedorExtRoot");
            foreach (var kvp in this._optionsSync)
            {
                kvp.Value.InjectInXml(root, kvp.Key);
            }
            this._result = Convert.ToBase64String(Encoding.Default.GetBytes(root.ToString()));
            this.Close();
        }

        /// <summary>
        /// Returns the input string after Cancel, or the new Base64 XML after Apply.
        /// </summary>
        public override object GetResult()
        {
            return this._result;
        }

        /// <summary>
        /// Copies a device's options into the controls. CardType is used directly as the combo
        /// index, so it must fall within the eight card-type entries (0 to 7). The verify mode is
        /// matched by its Mode string, and index 0 is chosen when no entry matches. The groups list
        /// is shown only for options with groups; it lists that device's groups and checks those
        /// whose Guid is in Options.Groups.
        /// </summary>
        private void setupGUIOption(HikACSNode node)
        {
            this._preventReSetup = true;
            this.leaderCardCheck.Checked = node.Options.LeaderCard;
            this.authPassText.Text = node.Options.AuthPassword;
            this.cardTypeCombo.SelectedIndex = (int)node.Options.CardType;
            // Must lie within the spin's range of 0 to 255 set in the designer, or the Value
            // setter throws.
            this.swipeTimesSpin.Value = node.Options.MaxSwipeTimes;
            this.authPassText.Enabled = node.AuthPassPossible;
            var isVerifyModeFound = false;
            foreach (var item in this.verifyModeCombo.Items)
            {
                if (((VerifyModeComboItem)item).Mode != node.Options.VerifyMode) { continue; }
                verifyModeCombo.SelectedItem = item;
                isVerifyModeFound = true;
                break;
            }
            if (!isVerifyModeFound) { verifyModeCombo.SelectedIndex = 0; }
            groupsList.Items.Clear();
            if (node.Options is QuadeDor.PersonOptionsWithGroups)
            {
                groupsList.Visible = true;
                var optionWithGroup = node.Options as QuadeDor.PersonOptionsWithGroups;
                if (this._groupToNameSync.ContainsKey(node.ObjectGuid))
                {
                    foreach (var groupKvp in this._groupToNameSync[node.ObjectGuid])
                    {
                        this.groupsList.Items.Add(new GroupListItem(groupKvp.Key, groupKvp.Value), optionWithGroup.Groups.Contains(groupKvp.Key));
                    }
                }
            }
            else
            {
                groupsList.Visible = false;
            }
            _preventReSetup = false;
        }

        /// <summary>
        /// ItemCheck fires before the item's checked state changes, so the clicked index and its
        /// new state are passed on for saveGUIOption to use in place of GetItemChecked.
        /// </summary>
        private void onGroupsListItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (this._preventReSetup) { return; }
            this.saveGUIOption(
                (this.mainTree.SelectedNode as HikOptionsNode).Options,
                e.Index,
                e.NewValue
            );
            if (!this.applyButton.Enabled) { this.applyButton.Enabled = true; }
        }

        /// <summary>
        /// Writes every control's value into option, then rebuilds the group set from the list. The
        /// item at groupListIndex takes its value from groupListValue; for example, checking item 2
        /// of three items when only item 0 is checked yields the groups of items 0 and 2.
        /// </summary>
        private void saveGUIOption(
                QuadeDor.PersonOptions option,
                int? groupListIndex = null,
                CheckState? groupListValue = null)
        {
            option.LeaderCard = this.leaderCardCheck.Checked;
            option.AuthPassword = this.authPassText.Text;
            option.CardType = (DalvaTo.CardTypesEnum)this.cardTypeCombo.SelectedIndex;
            option.MaxSwipeTimes = (int)this.swipeTimesSpin.Value;
            option.VerifyMode = ((VerifyModeComboItem)verifyModeCombo.SelectedItem).Mode;
            if (option is QuadeDor.PersonOptionsWithGroups)
            {
                var optionWithGroup = option as QuadeDor.PersonOptionsWithGroups;
                optionWithGroup.Groups.Clear();
                for (int i = 0; i < this.groupsList.Items.Count; i++)
                {
                    var isChecked = this.groupsList.GetItemChecked(i);
                    if (groupListIndex.HasValue && i == groupListIndex.Value)
                    {
                        isChecked = groupListValue.Value == CheckState.Checked;
                    }
                    if (isChecked)
                    {
                        optionWithGroup.Groups.Add(((GroupListItem)this.groupsList.Items[i]).GroupGuid);
                    }
                }
            }
        }

        /// <summary>
        /// Shows or hides every layout child except the tree.
        /// </summary>
        private void setSettingsVisibility(bool isVisible)
        {
            foreach (Control control in this.mainLayout.Controls)
            {
                if (control != mainTree)
                {
                    control.Visible = isVisible;
                }
            }
        }

        /// <summary>
        /// Settings are shown only for device nodes; root nodes hide them. _preventReSetup is
        /// raised before setupGUIOption so nothing is saved while the controls are filled.
        /// </summary>
        private void onMainTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            this.SuspendLayout();
            this.setSettingsVisibility(e.Node is HikACSNode);
            if (e.Node is HikACSNode)
            {
                _preventReSetup = true;
                this.setupGUIOption(e.Node as HikACSNode);
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// Shared change handler for the spin, password, card-type, leader-card and verify-mode
        /// controls. It saves all current values into the selected node's options and enables
        /// Apply.
        /// </summary>
        private void onSomeOptionChanged(object sender, EventArgs e)
        {
            if (this._preventReSetup) { return; }
            saveGUIOption((this.mainTree.SelectedNode as HikOptionsNode).Options);
            if (!this.applyButton.Enabled) { this.applyButton.Enabled = true; }
        }

        /// <summary>
        /// Lets through digits, Enter and Backspace (0x08) and discards any other typed key.
        /// </summary>
        private void onAuthPassTextKeyPress(object sender, KeyPressEventArgs e)
        {
            if ((e.KeyChar > '9' || e.KeyChar < '0') && e.KeyChar != '\r' && e.KeyChar != 0x08) { e.Handled = true; }
        }
    }
}

/*
 * A modal dialog that lists the person fields a filter can be built on, grouped in a tree, and
 * reports which one the user double-clicks. The constructor builds three groups: often-used core
 * keys plus surname and patronymic, the remaining standard descriptors plus extra core keys, and
 * custom descriptors. Every group drops fields, levels or cards that the current rights hide. A
 * double-click on a field node fills the three Selected properties and sets DialogResult to OK,
 * and Escape cancels. Callers should read the properties only after OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.Objects;
using QuadeDor.StorageObjects;
using AM.GUI.Theme;
using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
	internal class FilterSelectionForm : ColorizedForm
	{
		private IContainer components;
		private TreeView fieldsTreeView;

		/// <summary>
		/// True when the chosen node was built from a core key with no descriptor;
		/// SelectedCoreField then holds that key.
		/// </summary>
		internal bool IsCoreFieldSelected { get; private set; }
		internal string SelectedCoreField { get; private set; }
		internal CustomFieldDescriptor SelectedDescriptor { get; private set; }

		internal FilterSelectionForm ()
		{
			InitializeComponent ();

			Root			root			= CoreSingleton.Get ().Root;
			List<CustomFieldDescriptor> stdFieldDescriptors	= new List<CustomFieldDescriptor> (CoreUtils.GetStdPersonFieldDescriptors ());
			List<CustomFieldDescriptor> fixedStdFields	= new List<CustomFieldDescriptor> ();

			// Surname and patronymic are moved into the often-used group; the Except further down
			// keeps them out of the common group.
			fixedStdFields.Add (stdFieldDescriptors.FirstOrDefault (f => f.DBName == "surname"));
			fixedStdFields.Add (stdFieldDescriptors.FirstOrDefault (f => f.DBName == "patronymic"));
			fixedStdFields.RemoveAll (fd => root.IsFieldHiddenByRights (fd));


			TreeNode	oftenNode = new TreeNode (Properties.Resources.GUIFilterOftenlyUsed);
			// Number, department and location are added unconditionally, so this group always has
			// children and its count check below always passes.
			oftenNode.Nodes.Add (new FieldNode ("id", Properties.Resources.GUICommonNumber));

			CustomFieldDescriptor	nameField = stdFieldDescriptors.FirstOrDefault (f => f.DBName == "name");
			// The core "name" key is added here, while its descriptor also stays in the common
			// group, because only surname and patronymic are excluded there.
			if (nameField != null && !root.IsFieldHiddenByRights (nameField)) {
				oftenNode.Nodes.Add (new FieldNode ("name", Properties.Resources.PersonLastName));
			}

			// Access level and access point are both gated by the same level-visibility right.
			if (!root.IsLevelsHiddenByRights ()) {
				oftenNode.Nodes.Add (new FieldNode ("level", Properties.Resources.AccessLevelCaption));
				oftenNode.Nodes.Add (new FieldNode ("reader", Properties.Resources.AccessPoint));
			}

			if (!root.IsCardsHiddenByRights ()) {
				oftenNode.Nodes.Add (new FieldNode ("cards", Properties.Resources.GUIPersonModFormPersonCards));
			}

			oftenNode.Nodes.Add (new FieldNode ("department", Properties.Resources.DepartmentCaption));
			oftenNode.Nodes.Add (new FieldNode ("area_id", Properties.Resources.GUIFilterByLocation));

			fixedStdFields.ForEach (ouf => {
				oftenNode.Nodes.Add (new FieldNode (ouf));
			});

			if (CoreSingleton.Get ().Storage.WorktimeFeature) {
				oftenNode.Nodes.Add (new FieldNode ("schedule_id", Properties.Resources.WTScheduleCaption));
			}


			// Standard descriptors minus the two moved ones, then minus any hidden by rights.
			List<CustomFieldDescriptor>	stdFieldsWORZero = stdFieldDescriptors.Except (fixedStdFields).Where (fd => !root.IsFieldHiddenByRights (fd)).ToList ();

			TreeNode	standartNode = new TreeNode (Properties.Resources.GUIFilterCommon);
			// Orders the common fields by title before the fixed core-key entries are appended
			// after them.
			stdFieldsWORZero.Sort ((CustomFieldDescriptor x, CustomFieldDescriptor y) => String.Compare (x.Title, y.Title));

			stdFieldsWORZero.ForEach (f => {
				standartNode.Nodes.Add (new FieldNode (f));
			});

			standartNode.Nodes.Add (new FieldNode ("levels_times", Properties.Resources.GUIExpressionALSearchTemp));
			if (!root.IsCardsHiddenByRights ()) {
				standartNode.Nodes.Add (new FieldNode ("cardsList", Properties.Resources.GUIExpressionCardsList));
			}
			standartNode.Nodes.Add (new FieldNode ("depTypeIndex", Properties.Resources.GUIDepType));


			TreeNode extentionNode = new TreeNode (Properties.Resources.GUIFilterExtra);

			CoreSingleton.Get ().Storage.CustomPersonFieldDescriptors
				.Where (fd => !root.IsFieldHiddenByRights (fd))
				.ToList ().ForEach (f => {
					extentionNode.Nodes.Add (new FieldNode (f));
				});


			// Repainting and layout are suspended while the groups are attached, so the tree
			// redraws once.
			fieldsTreeView.BeginUpdate ();
			fieldsTreeView.SuspendLayout ();

			// A group whose fields were all hidden is not shown at all.
			if (oftenNode.Nodes.Count > 0) {
				fieldsTreeView.Nodes.Add (oftenNode);
			}

			if (standartNode.Nodes.Count > 0) {
				fieldsTreeView.Nodes.Add (standartNode);
			}

			if (extentionNode.Nodes.Count > 0) {
				fieldsTreeView.Nodes.Add (extentionNode);
			}
		
			fieldsTreeView.ResumeLayout ();
			fieldsTreeView.EndUpdate ();
			// Sort runs after every group is attached, so it reorders the group nodes and their
			// children, not only the common fields.
			fieldsTreeView.Sort ();
		}

		/// <summary>
		/// Escape is handled at command-key level, before the tree sees it, and returning true
		/// consumes it.
		/// </summary>
		protected override bool ProcessCmdKey (ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Escape) {
				base.DialogResult = DialogResult.Cancel;
				base.Close ();
				return true;
			}
			return base.ProcessCmdKey (ref msg, keyData);
		}

		private void onFieldNodeMouseDoubleClick (object sender, TreeNodeMouseClickEventArgs e)
		{
			// Group headers are plain TreeNode objects, so double-clicking them fails this cast
			// and does nothing.
			FieldNode node = e.Node as FieldNode;
			if (node != null) {
				SelectedDescriptor = node.FieldDescriptor;
				SelectedCoreField = node.CoreField;
				IsCoreFieldSelected = (node.FieldDescriptor == null);
				// Setting DialogResult on a modally shown form closes it.
				DialogResult = DialogResult.OK;
			}
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		/// <summary>
		/// The tree fills a fixed, non-resizable 294x372 dialog that opens centred on its parent.
		/// </summary>
		private void InitializeComponent ()
		{
			this.fieldsTreeView = new AM.GUI.Theme.ColorizedTreeView();
			this.SuspendLayout();
			// 
			// fieldsTreeView
			// 
			this.fieldsTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fieldsTreeView.Location = new System.Drawing.Point(0, 0);
			this.fieldsTreeView.Name = "fieldsTreeView";
			this.fieldsTreeView.Size = new System.Drawing.Size(294, 372);
			this.fieldsTreeView.TabIndex = 0;
			this.fieldsTreeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.onFieldNodeMouseDoubleClick);
			// 
			// FilterSelectionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(294, 372);
			this.Controls.Add(this.fieldsTreeView);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FilterSelectionForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = QuadeDor.account_manager_run.Properties.Resources.GUIFilterSelectionFormCaption;
			this.ResumeLayout(false);

		}
	}
}

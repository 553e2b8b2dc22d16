/*
 * Shows the custom identifiers owned by one selected person in a list view, and lets the user
 * create, edit and remove them through the storage view base. UpdateContent receives the person or
 * null, stores it in _selectedPerson and refills the list from storage by owner.
 * AddItemToObjectsView applies the same owner filter to objects added later. Each identifier
 * extension supplies icons keyed by its identifier type and a Create submenu entry, whose click
 * passes the extension and its parameter info to DoCreate.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuadeDor.Objects;
using QuadeDor.StorageObjects;
using JaldeRen;
using AM.Extension.Infrastructure;
using AM.GUI.Theme;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
	internal class IdentifiersView : StorageViewBase<CustomIdentifier>
	{
		#region Public

		/// <summary>
		/// Sets up only the base, with the view GUID and null root and wait controller;
		/// InitializeComponent is not called, so the list view and menu items stay null.
		/// </summary>
		internal IdentifiersView()
			: base(null, Utils.VIEW_IDENTIFIERS_GUID, null)
		{
		}

		internal IdentifiersView(Root root, WaitController waitController)
			: base(root, Utils.VIEW_IDENTIFIERS_GUID, waitController)
		{
			// InitializeComponent must run first: it creates identifiersListView, which every
			// later step uses, and sizes the view from saved GUI parameters.
			InitializeComponent();

			_selectedPerson = null;
			setupColumnsAndSortDelegates();
			initializeViewLogic(false, true, false);

			var identifierExtentions = CoreSingleton.Get().CustomIdentifierExtentions;
			var smallIDImageList = new ImageList{ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16)};
			var largeIDImageList = new ImageList{ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(64, 64)};

			// Images are keyed by identifier type, and an extension without its own image falls
			// back to the default identifier icons. With no extensions the image lists stay empty
			// and no Create menu is added.
			if (identifierExtentions != null && identifierExtentions.Count > 0)
			{
				foreach (var extension in identifierExtentions)
				{
					smallIDImageList.Images.Add(extension.IdentifierType, extension.ExtensionImageSmall ?? Resources.identifier_small);
					largeIDImageList.Images.Add(extension.IdentifierType, extension.ExtensionImageLarge ?? Resources.identifier_large);
				}

				CreateMenuItem = new ToolStripMenuItem(Resources.GUICommonMenuCreate, Resources.misc_add);
				CreateMenuItem.DropDownItems.AddRange(identifierExtentions.Select((e) => new CustomIdentifierExtentionMenuItem(e, onAddCustomIdentifier)).ToArray());
				identifiersListView.ContextMenuStrip.Items.Add(CreateMenuItem);
			}

			identifiersListView.SmallImageList = smallIDImageList;
			identifiersListView.LargeImageList = largeIDImageList;

			updateMenuVisibility();

			JaldeRen.GUIHelper.SetListViewDoubleBuffered(identifiersListView);
		}

		#endregion

		#region Protected

		protected void setupColumnsAndSortDelegates()
		{
			var columns = new System.Collections.Generic.List<ColumnHeader>
			{
				new ColumnHeader{Text = Resources.GUICommonTitle, Width = 144},
				new ColumnHeader{Text = Resources.GUICommonID, Width = 40},
				new ColumnHeader{Text = Resources.GUICommonType, Width = 40}
			};

			setupSortDelegates(new TextListViewSorter(new System.Collections.Generic.Dictionary<int, TextListViewSorter.CompareDelegate>()));

			identifiersListView.Columns.AddRange(columns.ToArray());
		}

		#region ParamsListView

		protected override System.Collections.Generic.List<ParamsControl> getParamControls()
		{
			return new System.Collections.Generic.List<ParamsControl>{new ParamsListView(identifiersListView)};
		}

		/// <summary>
		/// Called from applyGUIParamsAndGetSize during InitializeComponent, so saved settings reach
		/// the list view before the constructor adds its columns.
		/// </summary>
		protected virtual void applyMainListViewParams(ViewGUIParamsBase guiParams)
		{
			ParamsListView.Setup(identifiersListView, guiParams.Controls);
		}

		#endregion

		protected override ListView ObjectsListView { get { return identifiersListView; } }

		#endregion

		#region Private

		#region ParamsListView

		/// <summary>
		/// With no saved parameters for this view's GUID it returns 337 by 455 and leaves the list
		/// view as built.
		/// </summary>
		private Size applyGUIParamsAndGetSize()
		{
			ViewGUIParamsBase viewGUIParams;
			if (!VolatileGUIParametersHelper.Get().TryGetViewGUIParameters(ViewGuid, out viewGUIParams))
				return new Size(337, 455);// Default identifiers view size
			applyMainListViewParams(viewGUIParams);
			return viewGUIParams.ClientSize;
		}

		#endregion

		/// <summary>
		/// Rebuilds the list from scratch with one item per storage identifier whose Owner equals
		/// person, inside BeginUpdate and SuspendLayout so the control repaints once rather than
		/// per item. Columns are resized after the items are in, and the menus are refreshed
		/// because clearing drops the selection.
		/// </summary>
		private void updateIdentifiersData(Storage storage, Person person)
		{
			identifiersListView.BeginUpdate();
			identifiersListView.SuspendLayout();
			identifiersListView.Items.Clear();
			var items = identifiersListView.Items;
			var identifierObjectItems = storage.CustomIdentifiers
				.Where(cii => cii.Owner == person)
				.Select(cii => new CustomIdentifierListItem(cii)).ToArray();
			items.AddRange(identifierObjectItems);
			Utils.ResizeListColumsProperly(identifiersListView, false);
			identifiersListView.ResumeLayout();
			identifiersListView.EndUpdate();

			updateIdentifiersMenuVisibility();
		}

		/// <summary>
		/// Ignored while any item is selected or when the sender is not an extension menu item.
		/// Creation proceeds only if the storage has parameter info under the extension's
		/// identifier type; the parent is _selectedPerson and exData is the tuple GetCreationForm
		/// unpacks.
		/// </summary>
		private void onAddCustomIdentifier(object sender, EventArgs args)
		{
			if (identifiersListView.SelectedItems.Count > 0)
				return;

			var item = sender as CustomIdentifierExtentionMenuItem;
			if (item == null || item.Extention == null)
				return;

			StorageParamsObject.Info paramsObjectInfo;
			if (CoreSingleton.Get().Storage.ObjParamsInfos.TryGetValue(item.Extention.IdentifierType, out paramsObjectInfo))
				DoCreate(typeof(CustomIdentifier), _selectedPerson, Tuple.Create(item.Extention, paramsObjectInfo));
		}

		private void onIdentifiersListItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			updateIdentifiersMenuVisibility();
		}

		/// <summary>
		/// With no selection only the add item is visible; with one or more selected items only the
		/// remove item is.
		/// </summary>
		private void updateIdentifiersMenuVisibility()
		{
			var identifierSelected = identifiersListView.SelectedItems.Count == 0;
			_identifierAddMenuItem.SetVisibility(identifierSelected);
			_identifierRemoveMenuItem.SetVisibility(!identifierSelected);
		}

		private void onRemoveCustomIdentifier(object sender, EventArgs e)
		{
			DoRemove();
		}

		/// <summary>
		/// Only objects owned by the shown person reach the list; with no person shown, nothing is
		/// added.
		/// </summary>
		protected override void AddItemToObjectsView(StorageObject obj)
		{
			if (_selectedPerson != null && (obj as CustomIdentifier).Owner == _selectedPerson)
				base.AddItemToObjectsView(obj);
		}

		#endregion

		#region Designer part

			#region Protected

		/// <summary>
		/// Accepts exactly one CustomIdentifier and throws otherwise; if no extension's
		/// IdentifierType equals its CoreType, null is returned instead of a form.
		/// </summary>
		protected override QuadeDor.GUI.ModifyFormBase GetModifyForm(System.Collections.Generic.List<StorageObject> modifiableObjects
			, object exData = null)
		{
			if (modifiableObjects.Count != 1 || !(modifiableObjects.First() is CustomIdentifier))
				throw new InvalidOperationException("Bad data to GetModifyForm for CustomIdentifier!");

			var identifier = modifiableObjects.First() as CustomIdentifier;
			var extension = CoreSingleton.Get().CustomIdentifierExtentions.FirstOrDefault((e) => e.IdentifierType == identifier.CoreType);
			if (extension != null)
				return new IdentifierModifyForm(identifier, extension, false);

			return null;
		}

		protected override SearchFormBase<CustomIdentifier> GetSearchForm() => null;

		protected override StorageObject GetCurrentlySelectedViewObject()
		{
			if (identifiersListView.SelectedItems.Count == 1)
				return (identifiersListView.SelectedItems[0] as CustomIdentifierListItem).StorageObject;
			return null;
		}

		/// <summary>
		/// Null clears and disables the list, a Person is shown and refilled, and any other value
		/// leaves the view unchanged.
		/// </summary>
		internal override void UpdateContent(Storage storage, object extraData)
		{
			if (extraData == null)
			{
				identifiersListView.Items.Clear();
				identifiersListView.Enabled = false;
				return;
			}

			if (extraData is Person)
			{
				_selectedPerson = (extraData as Person);
				if (!identifiersListView.Enabled)
					identifiersListView.Enabled = true;

				updateIdentifiersData(storage, _selectedPerson);
				updateIdentifiersMenuVisibility();
			}
		}

		/// <summary>
		/// Throws if the tuple or either part is missing. The new identifier is built for the
		/// parent person from the parameter info and opened with true, where GetModifyForm passes
		/// false.
		/// </summary>
		protected override ModifyFormBase GetCreationForm(StorageObject parent, object exData = null)
		{
			var customIdentifierData = exData as Tuple<ICustomIdentifierExtension, StorageParamsObject.Info>;
			if (customIdentifierData == null || customIdentifierData.Item1 == null || customIdentifierData.Item2 == null)
					throw new InvalidProgramException("CustomIdentifier creation form with bad exData!");

			return new IdentifierModifyForm(CustomIdentifier.Create((parent as Person), customIdentifierData.Item2),
				customIdentifierData.Item1,
				true);
		}

		protected override void UpdateObjectViewProperties(StorageObject obj)
		{

		}

		protected override ListViewItem CreateListViewObjectItem(StorageObject obj)
		{
			return new CustomIdentifierListItem(obj as CustomIdentifier);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.identifiersListView = new AM.GUI.Theme.ColorizedListView();
			this._identifierAddMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._identifierRemoveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.SuspendLayout();
			// 
			// identifiersListView
			// 
			this.identifiersListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.identifiersListView.Location = new System.Drawing.Point(0, 0);
			this.identifiersListView.Name = "identifiersListView";
			this.identifiersListView.Size = new System.Drawing.Size(672, 588);
			this.identifiersListView.TabIndex = 0;
			this.identifiersListView.FullRowSelect = true;
			this.identifiersListView.GridLines = true;
			this.identifiersListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this.identifiersListView.HideSelection = false;
			this.identifiersListView.UseCompatibleStateImageBehavior = false;
			this.identifiersListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(onIdentifiersListItemSelectionChanged);
			this.identifiersListView.View = System.Windows.Forms.View.Details;
			// 
			// _identifierAddMenuItem
			// 
			this._identifierAddMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_add;
			this._identifierAddMenuItem.Name = "_identifierAddMenuItem";
			this._identifierAddMenuItem.Size = new System.Drawing.Size(32, 19);
			this._identifierAddMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuAdd;

			// 
			// _identifierRemoveMenuItem
			// 
			this._identifierRemoveMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_cancel;
			this._identifierRemoveMenuItem.Name = "_identifierRemoveMenuItem";
			this._identifierRemoveMenuItem.Size = new System.Drawing.Size(32, 19);
			this._identifierRemoveMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuRemove;
			this._identifierRemoveMenuItem.Click += new System.EventHandler(this.onRemoveCustomIdentifier);
			// 
			// IdentifiersView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.identifiersListView);
			this.Name = "IdentifiersView";
			this.Size = applyGUIParamsAndGetSize();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Owner filter and parent for new identifiers; it keeps its last value when UpdateContent
		/// receives null.
		/// </summary>
		private Person _selectedPerson;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView identifiersListView;
		private System.Windows.Forms.ToolStripMenuItem _identifierAddMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _identifierRemoveMenuItem;

			#endregion
	}

	/// <summary>
	/// Keeps its extension so the shared click handler can tell from the sender which identifier
	/// type to create.
	/// </summary>
	internal class CustomIdentifierExtentionMenuItem : ToolStripMenuItem
	{
		internal ICustomIdentifierExtension Extention { get; private set; }

		internal CustomIdentifierExtentionMenuItem(ICustomIdentifierExtension extension, EventHandler onClick)
			: base(extension.VisibleName, extension.ExtensionImageLarge, onClick)
		{
			Extention = extension;
		}
	}
}

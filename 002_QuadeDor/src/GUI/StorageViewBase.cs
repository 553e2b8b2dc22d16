/*
 * Abstract base for a user control that shows one kind of storage object in a ListView and lets
 * the user create, edit, remove, search for and navigate to those objects. A subclass supplies the
 * list view, the forms and the item factory, then calls setupSortDelegates and initializeViewLogic
 * to wire the list events and build the context menu. Create, update and delete requests go to the
 * core as messages, and the call then blocks on the wait controller until the core answers. The
 * resulting object changes come back through IStorageItemManager, which marshals them onto the UI
 * thread to edit the list. That path also flags any object that changes while the user has it open
 * in a modify dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAREREX.Misc;
using JaldeRen;
using QuadeDor.Objects;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
	internal abstract class StorageViewBase<T> : UserControl, IStorageItemManager where T : StorageObject
	{
		#region Protected

		/// <summary>
		/// Guid of the object this view last asked the core to create. When a matching item
		/// arrives, nativeAddItemToObjectsView selects and scrolls to it, then resets this to
		/// Guid.Empty so later additions are not selected.
		/// </summary>
		protected Guid LastCreatedObjectGuid { get; set; }

		#endregion

		#region Constructor and internal logic

		internal StorageViewBase(Root root, Guid viewGuid, WaitController waitController)
		{
			rootInstance = root;
			LastCreatedObjectGuid = Guid.Empty;
			// No modify dialog is open yet, so there is nothing for external changes to flag.
			_externalModifyFlag = ExternalModifyFlags.None;
			_currentlyModifiedObjects = new List<StorageObject>();

			_waitController = waitController;
			ViewGuid = viewGuid;
		}

		#endregion
		#region Internal demands

		// Запрос на поиск по конкретному Person
		internal event EventHandler<PersonSearchArgs> OnPersonSearchRequest;
		protected void RaisePersonSearchRequest(string tabName, params ExpressionControl[] expressions)
		{
			OnPersonSearchRequest.Raise(this, new PersonSearchArgs(tabName, expressions));
		}
		#endregion
		#region IStorageInterculator implementation

		// Запрос на навигацию
		internal event EventHandler<NavigationArgs> OnNavigationRequest;
		protected void RaiseNavigateRequest(NavigationPoint where, StorageObject subject, object extraData = null)
		{
			OnNavigationRequest.Raise(this, new NavigationArgs(where, subject, extraData));
		}

		/// <summary>
		/// Clears the current selection first, so if the destination is not in the list, the view
		/// ends up with nothing selected.
		/// </summary>
		public virtual void Navigate(StorageObject destination, object extraData)
		{
			if ((ObjectsListView == null)) return;
			ObjectsListView.SelectedItems.Clear();
			bool isSelected;
			IStorageObjectViewItem obj;
			if (TryFindInListView(destination, out obj, out isSelected))
			{
				(obj as ListViewItem).Selected = true;
				ObjectsListView.EnsureVisible((obj as ListViewItem).Index);
				ObjectsListView.Focus();
			}
		}

		#endregion
		#region Initialize main list view, make it's logic

		/// <summary>
		/// Stores the sorter as well as setting it on the list view, because onColumnClick and
		/// onSortChanged check the stored copy and do nothing while it is null.
		/// </summary>
		protected void setupSortDelegates(CustomListViewSorter customSorter)
		{
			if (ObjectsListView == null) return;
			/// Save sorter pointer locally...
			_mainListItemsSorter = customSorter;
			/// ... and set the sorter
			ObjectsListView.ListViewItemSorter = customSorter;
		}


		/// <summary>
		/// Call this only once ObjectsListView returns the real control; otherwise it silently does
		/// nothing and the view has no events or menu. The remove item starts hidden and is shown
		/// by onSelectionChanged. The columns item is always created, since other handlers change
		/// its visibility, but it is added to the menu only when selectableColumns is true.
		/// </summary>
		protected void initializeViewLogic(bool canCreateItem, bool hasOwnSearch, bool selectableColumns)
		{
			if (ObjectsListView == null) return;
			
			/// These events are common for all descendants - the order of it's calling is matter!

			/*0*/	ObjectsListView.ColumnClick += onColumnClick;
			/*1*/	ObjectsListView.DoubleClick += onItemDoubleClick;
			/*2*/	ObjectsListView.KeyUp += onMainListViewKeyUp;
			/*3*/	ObjectsListView.ItemSelectionChanged += onSelectionChanged;

			/// Context menu

			var menu = new ContextMenuStrip();

			_removeMenuItem = new ToolStripMenuItem(Resources.GUICommonMenuRemove, Resources.misc_cancel, (s, e) => DoRemove())
								  {
									  Visible = false
								  };
			menu.Items.Add(_removeMenuItem);
			menu.Items.Add(new ToolStripSeparator());

			ViewTypeMenuItem = new ToolStripMenuItem(Resources.GUICommonMenuView, Resources.misc_view);
			ViewTypeMenuItem.DropDownItems.Add(new ChangeViewMenuItem(Resources.GUICommonMenuViewList, null, ChangeViewMenuItem.ViewType.List, onChangeView));
			ViewTypeMenuItem.DropDownItems.Add(new ChangeViewMenuItem(Resources.GUICommonMenuViewDetails, null, ChangeViewMenuItem.ViewType.Table, onChangeView));
			ViewTypeMenuItem.DropDownItems.Add(new ChangeViewMenuItem(Resources.GUICommonMenuViewLargeIcons, null, ChangeViewMenuItem.ViewType.LargeIcons, onChangeView));
			menu.Items.Add(ViewTypeMenuItem);

			SortMenuItem = new ToolStripMenuItem(Resources.GUICommonMenuSort, Resources.misc_sort);
			SortMenuItem.DropDownItems.Add(new ChangeSortMenuItem(Resources.GUICommonMenuSortByName, null, 0, onSortChanged));
			SortMenuItem.DropDownItems.Add(new ChangeSortMenuItem(Resources.GUICommonMenuSortByNumber, null, 1, onSortChanged));
			menu.Items.Add(SortMenuItem);

			_setColumnsMenuItem = new ToolStripMenuItem(Resources.GUIColumnsViewSelectColumnsMenu, Resources.misc_columns, onSetColumns)
				{
					Visible = ObjectsListView.View == View.Details
				};
			if (selectableColumns)
			{
				menu.Items.Add(_setColumnsMenuItem);
			}


			// CreateMenuItem stays null when canCreateItem is false, so subclasses must check it
			// before use.
			if (canCreateItem)
			{
				CreateMenuItem = new ToolStripMenuItem(Resources.GUICommonMenuCreate, Resources.misc_add, onCreateMenuClick);
				menu.Items.Add(CreateMenuItem);
			}

			// The fast-search item exists only for views without their own search;
			// _fastSearchMenuItem is otherwise left null.
			if (!hasOwnSearch)
			{
				_fastSearchMenuItem = new ToolStripMenuItem(Resources.GUIViewBaseMenuFastSearch, Resources.misc_search, onSearchMenuClick);
				menu.Items.Add(_fastSearchMenuItem);
			}

			ObjectsListView.ContextMenuStrip = menu;
			///... other events are called dynamically
		}

		protected virtual IEnumerable<CustomFieldDescriptor> getVisibleDescriptors()
		{
			return null;
		}

		/// <summary>
		/// The base version ignores the chosen descriptors and only saves the current view
		/// parameters under ViewGuid; overrides are expected to apply the descriptors.
		/// </summary>
		protected virtual void setAndSaveVisibleDescriptors(IEnumerable<CustomFieldDescriptor> descriptors)
		{
			RegistryGUIHelper.Get().SetViewParameters(ViewGuid, createViewParams());
		}

		/// <summary>
		/// Descriptors are applied only when the dialog closes with OK; cancelling leaves the
		/// columns unchanged.
		/// </summary>
		private void onSetColumns(object sender, EventArgs e)
		{
			var columnsSetupForm = new ColumnsSetupForm(getVisibleDescriptors());
			if (columnsSetupForm.ShowDialog() == DialogResult.OK)
				setAndSaveVisibleDescriptors(columnsSetupForm.ResultDescriptors);
		}

		/// <summary>
		/// Shortcuts act only while Ctrl is held. The key values are the Windows Forms codes for
		/// Delete (46), N (78) and F (70), so Ctrl+Delete removes, Ctrl+N creates and Ctrl+F
		/// searches.
		/// </summary>
		private void onMainListViewKeyUp(object sender, KeyEventArgs e)
		{
			if (!e.Control)
				return;

			switch (e.KeyValue)
			{
				case 46:
					DoRemove();
					break;
				case 78:
					DoCreate(typeof(T), null);
					// After a create started from the keyboard, the Load event is raised again on
					// this control.
					OnLoad(new EventArgs());
					break;
				case 70:
					DoSearch();
					break;
			}
		}

		/// <summary>
		/// Removal rights are checked only against the type of the first selected object, so a
		/// mixed selection is judged by that one type.
		/// </summary>
		protected void DoRemove()
		{
			if ((ObjectsListView == null) || (ObjectsListView.SelectedItems.Count == 0)) return;
			List<StorageObject> objectsToRemove =
				ObjectsListView.SelectedItems.Cast<IStorageObjectViewItem>().Select(li => li.GetObject()).ToList();

			if (!CoreSingleton.Get().Rights.GetRights(objectsToRemove.First().GetType()).CanRemove)
			{
				MessageBox.Show(Resources.GUILogicRightRemoveRestrict, Resources.GUILogicIncorrectOperationCaption,
				                MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			var warningString = string.Empty;
			// Any stops at the first object that cannot be removed, so warningString holds that
			// object's message, and the whole removal is refused if even one object fails.
			if (objectsToRemove.Any(o => !canObjectBeRemoved(o, out warningString)))
			{
				MessageBox.Show(warningString, Resources.GUILogicIncorrectOperationCaption,
				                MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			ProcessRemoveItems(objectsToRemove);
		}

		/// <summary>
		/// Default hook that allows every object; overrides can refuse an object and supply the
		/// text to show.
		/// </summary>
		virtual protected bool canObjectBeRemoved(StorageObject obj, out string warningString)
		{
			warningString = string.Empty;
			return true;
		}



		protected void DoSearch()
		{
			SearchFormBase<T> searchFormBase = GetSearchForm();
			T foundObject;
			if (null != searchFormBase && searchFormBase.DoSearch(out foundObject))
			{
				Navigate(foundObject, null);
			}
		}

		private void onSearchMenuClick(object sender, EventArgs e)
		{
			DoSearch();
		}


		/// <summary>
		/// Rights are checked against objType, not against the type of the object the form returns.
		/// The result is sent only if the form exists, is not already disposed and closes with OK.
		/// </summary>
		protected void DoCreate(Type objType, StorageObject parent = null, object exData = null)
		{
			if (!CoreSingleton.Get().Rights.GetRights(objType).CanСreate)
			{
				MessageBox.Show(Resources.GUILogicRightCreateRestrict, Resources.GUILogicIncorrectOperationCaption,
				                MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			ModifyFormBase creationForm = GetCreationForm(parent, exData);
			if (null != creationForm && !creationForm.IsDisposed && (creationForm.ShowDialog() == DialogResult.OK))
			{
				ProcessCreateItem(creationForm.GetResult(), creationForm.GetExtentionResult());
			}
		}

		private void onCreateMenuClick(object sender, EventArgs e)
		{
			DoCreate(typeof(T), null);
		}

		protected void BeginModifyObject(StorageObject obj, object exData = null)
		{
			BeginModifyObjects(new List<StorageObject> { obj }, exData);
		}

		/// <summary>
		/// Rights are checked against the first object's type only. The edited objects are
		/// recorded, and the external flag is reset, before the dialog opens. While the modal
		/// dialog runs, removeItem and createOrUpdateItem can set flags on _externalModifyFlag for
		/// these objects.
		/// </summary>
		protected void BeginModifyObjects(List<StorageObject> objs, object exData = null)
		{
			if (!CoreSingleton.Get().Rights.GetRights(objs.First().GetType()).CanModify)
			{
				MessageBox.Show(Resources.GUILogicRightModifyRestrict, Resources.GUILogicIncorrectOperationCaption,
				                MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			_currentlyModifiedObjects.Clear();
			_currentlyModifiedObjects.AddRange(objs);

			_externalModifyFlag = ExternalModifyFlags.None;
			ModifyFormBase modifyForm = GetModifyForm(objs, exData);
			if (!modifyForm.IsDisposed && DialogResult.OK == modifyForm.ShowDialog())
			{
				// If one of the edited objects was deleted elsewhere while the dialog was open,
				// the edit is dropped without asking.
				if (_externalModifyFlag.HasFlag(ExternalModifyFlags.Removed))
				{
					MessageBox.Show(Resources.GUILogicObjectExternalRemoved, Resources.GUILogicActionDecline, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}

				// Any other flag, which here means Modifyed, lets the user choose whether to
				// overwrite the other change; anything but Yes drops the edit.
				if (((int)_externalModifyFlag != 0) && (DialogResult.Yes != MessageBox.Show(Resources.GUILogicObjectExternalModified, Resources.GUILogicSystemWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)))
				{
					return;
				}
				
				if (modifyForm.MultiModify)
				{
					ProcessUpdateItems(modifyForm.GetResults());
				}
				else
				{
					ProcessUpdateItem(modifyForm.GetResult(), modifyForm.GetExtentionResult());
				}
			}
		}

		/// <summary>
		/// Double-click edits only when exactly one item is selected; multiple selections are
		/// ignored.
		/// </summary>
		private void onItemDoubleClick(object sender, EventArgs e)
		{
			if ((ObjectsListView != null) && (ObjectsListView.SelectedItems.Count == 1))
			{		
				BeginModifyObject((ObjectsListView.SelectedItems[0] as IStorageObjectViewItem).GetObject() as T);
			}
		}

		private void onColumnClick(object sender, ColumnClickEventArgs e)
		{
			if ((ObjectsListView != null) && (_mainListItemsSorter != null))
			{
				ObjectsListView.ChangeSortByColumnIndex(_mainListItemsSorter, e.Column);
			}
		}

		private void onSortChanged(object sender, EventArgs e)
		{
			if ((ObjectsListView != null) && (_mainListItemsSorter != null))
			{
				ObjectsListView.ChangeSortByColumnIndex(_mainListItemsSorter, (sender as ChangeSortMenuItem).SortColumnIndex);
			}
		}

		protected virtual void updateMenuVisibility()
		{
			if (ObjectsListView == null) return;
			_setColumnsMenuItem.SetVisibility(ObjectsListView.View == View.Details);
		}


		/// <summary>
		/// The remove item shows when at least one item is selected, and fast search shows when
		/// none is. The properties panel receives an object only for a single selection; for zero
		/// or several it receives null.
		/// </summary>
		private void onSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			if (ObjectsListView == null) return;
			bool selectionNone = ObjectsListView.SelectedItems.Count == 0;
			bool selectionMultiple = ObjectsListView.SelectedItems.Count > 1;
			
			bool viewTypeDetails = ObjectsListView.View == View.Details;

			_removeMenuItem.SetVisibility(!selectionNone);
			_fastSearchMenuItem.SetVisibility(selectionNone);
			_setColumnsMenuItem.SetVisibility(viewTypeDetails);

			// Example: with 2 items selected, selectionNone is false and selectionMultiple is
			// true, so null is passed.
			var selectedSingleObject = ((selectionNone == false) && (selectionMultiple == false) ? (ObjectsListView.SelectedItems[0] as IStorageObjectViewItem).GetObject() : null);
			UpdateObjectViewProperties(selectedSingleObject);
		}

		#endregion
		#region Internal params

		internal virtual void UpdateVolatileData()
		{
			// Unlike updateViewGUIParameters, this stores the parameters even before the control's
			// handle exists.
			VolatileGUIParametersHelper.Get().SetViewGUIParameters(ViewGuid, createViewParams(), true);
		}

		protected virtual ViewGUIParamsBase createViewParams()
		{
			return new ViewGUIParamsBase(Size, getParamControls());
		}


		/// <summary>
		/// Drawing and layout are suspended while the view mode changes, then resumed in reverse
		/// order. Column widths are refitted for List and Details but not for LargeIcon.
		/// </summary>
		private void onChangeView(object sender, EventArgs e)
		{
			if (ObjectsListView == null) return;

			ObjectsListView.BeginUpdate();
			ObjectsListView.SuspendLayout();
			switch ((sender as ChangeViewMenuItem).View)
			{
				case ChangeViewMenuItem.ViewType.List:
					ObjectsListView.View = View.List;
					Utils.ResizeListColumsProperly(ObjectsListView, false);
					break;
				case ChangeViewMenuItem.ViewType.Table:
					ObjectsListView.View = View.Details;
					Utils.ResizeListColumsProperly(ObjectsListView, false);
					break;
				case ChangeViewMenuItem.ViewType.LargeIcons:
					ObjectsListView.View = View.LargeIcon;
					break;
			}
			_setColumnsMenuItem.Visible = ObjectsListView.View == View.Details;
			updateViewGUIParameters();
			ObjectsListView.ResumeLayout();
			ObjectsListView.EndUpdate();

		}


		/// <summary>
		/// Parameters are stored only after the window handle exists. This keeps splitter and
		/// column events that fire during construction from writing half-built layout values.
		/// </summary>
		protected void updateViewGUIParameters()
		{
			if (IsHandleCreated)
			{
				VolatileGUIParametersHelper.Get().SetViewGUIParameters(ViewGuid, createViewParams(), true);
			}
		}

		protected void onAnySplitterMoved(object sender, SplitterEventArgs e)
		{
			updateViewGUIParameters();
		}

		protected void onAnyListViewColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
		{
			updateViewGUIParameters();
		}

		#endregion
		#region Interal using

		/// <summary>
		/// Fast path: if the only selected item wraps obj, that item is returned as selected
		/// without scanning. Otherwise the method scans every item in order and stops at the first
		/// match. isSelected is true only when that match is also the sole selected item. item
		/// comes back null when the match cannot be cast to I, so the method then returns false.
		/// </summary>
		protected virtual bool TryFindInListView<I>(StorageObject obj, out I item, out bool isSelected) where I:class
		{
			if (ObjectsListView == null)
			{
				item = null;
				isSelected = false;
				return false;
			}

			if ((ObjectsListView.SelectedItems.Count == 1) &&
			    ((ObjectsListView.SelectedItems[0] as IStorageObjectViewItem).GetObject().Equals(obj)))
			{
				item = ObjectsListView.SelectedItems[0] as I;
				isSelected = true;
				return true;
			}

			item = null;
			isSelected = false;
			for (int i = 0; i < ObjectsListView.Items.Count; ++i)
			{
				if ((ObjectsListView.Items[i] as IStorageObjectViewItem).GetObject().Equals(obj))
				{
					item = ObjectsListView.Items[i] as I;
					isSelected = (ObjectsListView.SelectedItems.Count == 1) && (ObjectsListView.SelectedItems[0] == ObjectsListView.Items[i]);
					break;
				}
			}

			return (item != null);
		}

		internal virtual void UpdateCurrentlySelectedViewObjectProperties()
		{
			UpdateObjectViewProperties(GetCurrentlySelectedViewObject());
		}

		virtual protected void RemoveItemFromObjectsView(StorageObject obj)
		{
			if (ObjectsListView == null) return;
			bool isSelected;
			ListViewItem item;
			if (TryFindInListView(obj, out item, out isSelected))
			{
				ObjectsListView.Items.Remove(item);
			}
		}

		protected virtual void AddItemToObjectsView(StorageObject obj)
		{
			nativeAddItemToObjectsView(obj);
		}

		/// <summary>
		/// Runs on the UI thread through Invoke. A deletion of an object that is open in the modify
		/// dialog is remembered so BeginModifyObjects can refuse the pending edit.
		/// </summary>
		private void removeItem(StorageObject obj)
		{
			if (_currentlyModifiedObjects.Contains(obj))
				_externalModifyFlag |= ExternalModifyFlags.Removed;

			RemoveItemFromObjectsView(obj);
		}

		// Force ListViewItem add that removed
		protected void nativeAddItemToObjectsView(StorageObject obj)
		{
			if (ObjectsListView == null) return;
			var newItem = ObjectsListView.Items.Add(CreateListViewObjectItem(obj));
			if ((LastCreatedObjectGuid != Guid.Empty) && (obj.CoreGuid == LastCreatedObjectGuid))
			{
				LastCreatedObjectGuid = Guid.Empty;
				ObjectsListView.SelectedItems.Clear();
				newItem.Selected = true;
				newItem.EnsureVisible();
			}
		}

		/// <summary>
		/// Hook that runs before an existing item is refreshed. Returning true means the subclass
		/// handled the update itself, so the default refresh and properties update are skipped.
		/// </summary>
		virtual protected bool PreUpdateItem(IStorageObjectViewItem listItem, bool isItemSelectedSingle)
		{
			return false;
		}
		/// <summary>
		/// Serves both create and update notifications. An object the list lacks is added, and one
		/// it has is refreshed in place. The properties panel is refreshed only when the item is
		/// the single selection.
		/// </summary>
		private void createOrUpdateItem(StorageObject obj)
		{
			if (_currentlyModifiedObjects.Contains(obj))
				_externalModifyFlag |= ExternalModifyFlags.Modifyed;
			bool isSelected;
			IStorageObjectViewItem item;
			if (!TryFindInListView(obj, out item, out isSelected))
			{
				AddItemToObjectsView(obj);
			}
			else
			{
				if (!PreUpdateItem(item, isSelected))
				{
					item.Update(obj);
					if (isSelected)
					{
						UpdateObjectViewProperties(item.GetObject());
					}
				}
			}
		}

        /// <summary>
        /// Returns true for a null or empty list and also when the root is locked. Returns false if
        /// the user cancels, and otherwise returns the wait controller's result. The two entries of
        /// warningMessages replace the default texts for one object (Item1) and for several
        /// (Item2).
        /// </summary>
        protected bool ProcessRemoveItems(List<StorageObject> objectsToRemove, Tuple<string, string> warningMessages = null)
		{
			if (null == objectsToRemove || objectsToRemove.Count == 0) return true;

			if (rootInstance.CurrentLockStatus)
			{
				MessageBox.Show(Resources.GUILogicLocked, Resources.GUILogicActionDecline, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return true;
			}

			if (MessageBox.Show(objectsToRemove.Count > 1 
                                   ? ( warningMessages == null ? Resources.GUIAsyncLogicObjectsRemoveQuestion : warningMessages.Item2) 
                                   : ( warningMessages == null ? Resources.GUIAsyncLogicObjectRemoveQuestion : warningMessages.Item1),
                                Resources.GUILogicSystemWarning, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
			{
				// Delete messages for every linked core type of every object are sent first, as
				// one batch, before the objects' own delete messages. Example: two objects with
				// one linked type each give two linked deletes, then two main deletes.
				CoreSingleton.Get().Send
					(
						objectsToRemove.SelectMany(o => o.LinkedCoreTypes.Select(t => CoreMessageHelper.GetDeleteObjectMessage(t, o.CoreId))).ToList()
					);
				CoreSingleton.Get().Send
					(
						objectsToRemove.Select(obj => CoreMessageHelper.GetDeleteObjectMessage(obj.CoreType, obj.CoreId)).ToList()
					);
				return _waitController.WaitObjects(Resources.GUIAsyncLogicObjectsRemoveError, Resources.GUIAsyncLogicObjectsRemoveWating, objectsToRemove.ToArray());
			}
			return false;
		}

		/// <summary>
		/// Extension values override or extend the object's own database parameters. Keys in the
		/// skip list are never taken from the extension set, so the object's values for those keys
		/// are kept.
		/// </summary>
		private Dictionary<string, Object> getAllParameters(StorageObject obj,
		                                                    Dictionary<string, Object> extentionParams)
		{
			var parameters = obj.GetDatabaseParams();
			if (null != extentionParams)
			{
				foreach (var keyValue in extentionParams)
				{
					var key = keyValue.Key;
					if (key == "guid" || key=="person_id" || key=="level_id" || key=="card" || key=="facility_code" || key=="temp_level_id")
					{
						continue;
					}
					parameters[keyValue.Key] = keyValue.Value;
				}
			}
			return parameters;
		}

        /// <summary>
        /// The guid is recorded before sending, so the item added when the core's notification
        /// arrives can be auto-selected. Linked-type updates use the id from the object returned by
        /// the wait, and they are sent only when that object is present in the results.
        /// </summary>
        protected bool ProcessCreateItem(StorageObject objectToCreate, Dictionary<string, Object> extentionParams = null)
		{
			if (rootInstance.CurrentLockStatus)
			{
				MessageBox.Show(Resources.GUILogicLocked, Resources.GUILogicActionDecline, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return true;
			}

			LastCreatedObjectGuid = objectToCreate.CoreGuid;
			CoreSingleton.Get().Send
				(
					CoreMessageHelper.GetCreateObjectMessage(objectToCreate.CoreType, objectToCreate.CoreId, getAllParameters(objectToCreate, extentionParams))
				);

			Dictionary<StorageObject, StorageObject> outObjects;
			if (!_waitController.WaitObjects(Resources.GUIAsyncLogicObjectCreationError, Resources.GUIAsyncLogicObjectCreationWating, out outObjects, objectToCreate))
				return false;

			if (outObjects.ContainsKey(objectToCreate))
				updateLinkedObject(objectToCreate, outObjects[objectToCreate].CoreId);
			
			return true;
		}

		/// <summary>
		/// One update per linked core type, sent only when that type has at least one parameter;
		/// types with null or empty parameters are skipped.
		/// </summary>
		private void updateLinkedObject(StorageObject obj, string id)
		{
			foreach (string linkedObjType in obj.LinkedCoreTypes)
			{
				var linkedParameters = obj.GetDatabaseLinkedParams(linkedObjType);
				if (linkedParameters != null && linkedParameters.Count > 0)
				{
					CoreSingleton.Get().Send
						(
							CoreMessageHelper.GetUpdateObjectMessage(linkedObjType, id, linkedParameters)
						);
				}
			}
		}

		/// <summary>
		/// The wait result is not checked, so linked-object updates are sent even if waiting for
		/// the main update failed.
		/// </summary>
		protected void ProcessUpdateItems(List<StorageObject> objectsToUpdate)
		{
			if (rootInstance.CurrentLockStatus)
			{
				MessageBox.Show(Resources.GUILogicLocked, Resources.GUILogicActionDecline, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			CoreSingleton.Get().Send
				(
					objectsToUpdate.Select
						(
							obj => CoreMessageHelper.GetUpdateObjectMessage(obj.CoreType, obj.CoreId, obj.GetDatabaseParams())
						).ToList()
				);
			_waitController.WaitObjects(Resources.GUIAsyncLogicObjectsUpdateError, Resources.GUIAsyncLogicObjectsUpdateWating, objectsToUpdate.ToArray());
			objectsToUpdate.ForEach(o => updateLinkedObject(o, o.CoreId));
		}

		/// <summary>
		/// Sends only the merged parameters of a single object. As with ProcessUpdateItems, linked
		/// updates follow whatever the wait returns.
		/// </summary>
		protected void ProcessUpdateItem(StorageObject objectToUpdate, Dictionary<string, Object> extentionParams = null)
		{
			if (rootInstance.CurrentLockStatus)
			{
				MessageBox.Show(Resources.GUILogicLocked, Resources.GUILogicActionDecline, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			CoreSingleton.Get().Send
					(
						CoreMessageHelper.GetUpdateObjectMessage(objectToUpdate.CoreType, objectToUpdate.CoreId, getAllParameters(objectToUpdate, extentionParams))
					);
			_waitController.WaitObjects(Resources.GUIAsyncLogicObjectUpdateError, Resources.GUIAsyncLogicObjectUpdateWating, objectToUpdate);
			updateLinkedObject(objectToUpdate, objectToUpdate.CoreId);
		}

		#endregion
		#region IStorageItemManager implementation

		/// <summary>
		/// The core calls these from outside the UI thread, so each change is run synchronously on
		/// the control's thread with Invoke, which needs a created handle.
		/// </summary>
		void IStorageItemManager.RemoveItem(StorageObject obj)
		{
			Invoke((Action<StorageObject>)removeItem, obj);
		}

		void IStorageItemManager.UpdateItem(StorageObject obj)
		{
			Invoke((Action<StorageObject>)createOrUpdateItem, obj);
		}

		void IStorageItemManager.CreateItem(StorageObject obj)
		{
			Invoke((Action<StorageObject>)createOrUpdateItem, obj);
		}

		/// <summary>
		/// Reports whether the handle exists, which is what the Invoke-based methods above need.
		/// </summary>
		bool IStorageItemManager.IsInitialized()
		{
			return IsHandleCreated;
		}

		#endregion

		#region Private data

		/// <summary>
		/// Collects Removed and Modifyed flags for objects in _currentlyModifiedObjects while a
		/// modify dialog is open; reset at the start of each BeginModifyObjects.
		/// </summary>
		private ExternalModifyFlags _externalModifyFlag;
		/// <summary>
		/// Objects of the most recent modify dialog. The list is not cleared when the dialog
		/// closes, so later notifications for those objects still set flags until the next edit
		/// begins.
		/// </summary>
		private List<StorageObject> _currentlyModifiedObjects;

		private ToolStripMenuItem _fastSearchMenuItem;
		private ToolStripMenuItem _removeMenuItem;
		private ToolStripMenuItem _setColumnsMenuItem;

		protected ToolStripMenuItem CreateMenuItem;
		protected ToolStripMenuItem ViewTypeMenuItem;
		protected ToolStripMenuItem SortMenuItem;

		private CustomListViewSorter _mainListItemsSorter;
		private readonly WaitController _waitController;
		protected readonly Root rootInstance;
		/// <summary>
		/// Key under which this view's layout parameters are stored and restored.
		/// </summary>
		internal readonly Guid ViewGuid;
		#endregion

		/// <summary>
		/// Abstract members each subclass provides. ObjectsListView may return null, which turns
		/// most base behaviour into no-ops.
		/// </summary>
		internal abstract void UpdateContent(Storage storage, object extraData);

		protected abstract ModifyFormBase GetCreationForm(StorageObject parent, object exData = null);
		protected abstract ModifyFormBase GetModifyForm(List<StorageObject> modifiableObjects, object exData = null);
		protected abstract SearchFormBase<T> GetSearchForm();

		protected abstract List<ParamsControl> getParamControls();

		/// The main ListView control
		protected abstract ListView ObjectsListView { get; }
		protected abstract void UpdateObjectViewProperties(StorageObject obj);

		protected abstract ListViewItem CreateListViewObjectItem(StorageObject obj);
		protected abstract StorageObject GetCurrentlySelectedViewObject();
	}
}

/*
 * Shows persons in a list view whose variable columns are restored from saved GUI parameters and
 * can be changed and saved again. Once a search controller is set, CheckSinglePerson decides
 * whether each person belongs in the list: new objects are added only on a true result, and
 * updated items are removed on a false one. A null result leaves the list unchanged. UpdateContent
 * handles a ready-made list of persons, a department refresh, or falls back to the base view. A
 * context menu item, visible for a single selection, asks to navigate to the selected person's
 * department.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

using QuadeDor.StorageObjects;
using QuadeDor.Objects;

namespace QuadeDor.GUI
{
    class PersonSearchView : PersonView
    {
        List<CustomFieldDescriptor> _visibleDescriptors;
        IPersonSearchController _searchController;
        ToolStripMenuItem _navigateToDepMenuItem;

        internal PersonSearchView(Root root, Guid viewGuid, WaitController waitController)
            : base(root, viewGuid, waitController, false, false)
        {
            _navigateToDepMenuItem = new ToolStripMenuItem(account_manager_run.Properties.Resources.GUIPersonViewMenuNavigateDep, account_manager_run.Properties.Resources.misc_go_department, onMenuNavigateToDepartment) { Visible = false };
            // Inserting at position 4 requires the base context menu to already hold at least four
            // items.
            ObjectsListView.ContextMenuStrip.Items.Insert(4, _navigateToDepMenuItem);

            _visibleDescriptors = new List<CustomFieldDescriptor>();
            
            ViewGUIParamsBase viewGUIParams;
            // The saved columns are looked up by both control type and list view name; if none are
            // found, no variable columns are shown.
            if (VolatileGUIParametersHelper.Get().TryGetViewGUIParameters<ViewGUIParamsBase>(ViewGuid, out viewGUIParams))
            {
                ParamsVariableColumnsListView controls = viewGUIParams.Controls.FirstOrDefault(c => c is ParamsVariableColumnsListView &&
                                                                                                     c.Name == ObjectsListView.Name) as ParamsVariableColumnsListView;
                if (controls != null)
                    _visibleDescriptors = new List<CustomFieldDescriptor>((controls as ParamsVariableColumnsListView).VisibleDescriptors);
            }
            

            updateColumnsAndSortDelegates(_visibleDescriptors);
            updateMenuVisibility();
        }

        protected override void applyMainListViewParams(ViewGUIParamsBase guiParams)
        {
            ParamsListView.Setup(ObjectsListView, guiParams.Controls);
        }

        protected override List<ParamsControl> getParamControls()
        {
            List<ParamsControl> result = getParamControlsWithoutMainListView();
            // The main list view is saved as a variable-columns control carrying the current
            // visible descriptors, which is the entry the constructor looks for.
            result.Add(new ParamsVariableColumnsListView(ObjectsListView, _visibleDescriptors));
            return result;
        }

        protected override bool PreUpdateItem(IStorageObjectViewItem listItem, bool isItemSelectedSingle)
        {
            if (_searchController != null)
            {
                bool? searchResult = _searchController.CheckSinglePerson(listItem.GetObject() as Person);
                // A null result means the controller has no answer, so the item is kept and false
                // lets the normal update continue.
                if (searchResult != null && searchResult.Value == false)
                {
                    _searchController.BreakNotificationText();
                    ObjectsListView.Items.Remove(listItem as PersonListItem);
                    // True reports that the item was handled by removing it.
                    return true;
                }
            }
            return false;
        }

        internal void SetSearchController(IPersonSearchController controller)
        {
            _searchController = controller;
        }

        protected override void AddItemToObjectsView(StorageObject obj)
        {
            // Without a search controller nothing is added, and a null or false result also skips
            // the object.
            if (_searchController != null)
            {
                bool? searchResult = _searchController.CheckSinglePerson(obj as Person);
                if (searchResult != null && searchResult.Value == true)
                {
                    _searchController.BreakNotificationText();
                    nativeAddItemToObjectsView(obj);
                }

            }
        }

        protected override ListViewItem CreateListViewObjectItem(StorageObject obj)
        {
            // Assumes the object is a Person, since its TypeIndex and Fields are read directly.
            Person person = obj as Person;
            return new PersonListItem(person, getPersonProperties(person.TypeIndex, person.Fields,
                                                                _visibleDescriptors, personListItemDataCreator));
        }

        protected override void updateMenuVisibility()
        {
            // The navigate item is visible only when exactly one row is selected.
            bool panelVisible = ObjectsListView.SelectedItems.Count == 1;
            if (_navigateToDepMenuItem != null)
                _navigateToDepMenuItem.Visible = panelVisible;

            base.updateMenuVisibility();
        }

        internal override void UpdateContent(Storage storage, object extraData)
        {
            if (extraData is List<Person>)
            {
                // Replaces the whole list with the given persons, building each row from the
                // current visible descriptors while redraw is suspended.
                ObjectsListView.BeginUpdate();
                ObjectsListView.Items.Clear();
                ObjectsListView.Items.AddRange(
                                    (extraData as List<Person>).Select(p => new PersonListItem(p, getPersonProperties(p.TypeIndex,
                                                                p.Fields, _visibleDescriptors,
                                                                personListItemDataCreator))).ToArray());
                prepareMainListViewToUpdate();
                ObjectsListView.EndUpdate();
                return;
            }
            else if (extraData is Tuple<Department, int>)
            {
                // A department update refreshes only the items owned by that department, using the
                // visible descriptors.
                Tuple<Department, int> depData = extraData as Tuple<Department, int>;

                if (ObjectsListView.Items.Count > 0)
                {
                    foreach (PersonListItem listItem in ObjectsListView.Items)
                    {
                        // Only items whose owner is the given department are rebuilt; the others
                        // keep their cells.
                        if (listItem.StorageObject.Owner == depData.Item1)
                        {
                            listItem.UpdateEx(getPersonProperties(listItem.StorageObject.TypeIndex, listItem.StorageObject.Fields,
                                                                _visibleDescriptors, personListItemDataCreator));
                        }
                    }
                }

                ObjectsListView.EndUpdate();
                return;
            }

            base.UpdateContent(storage, extraData);
        }

        void onMenuNavigateToDepartment(object sender, EventArgs e)
        {
            if (ObjectsListView.SelectedItems.Count == 1)
            {
                // Uses the single selected person as the navigation source; the check above guards
                // the [0] index.
                RaiseNavigateRequest(NavigationPoint.ToPersonDepartment, (ObjectsListView.SelectedItems[0] as PersonListItem).StorageObject, null);
            }
        }

        protected override IEnumerable<CustomFieldDescriptor> getVisibleDescriptors()
        {
            return _visibleDescriptors;
        }

        protected override void setAndSaveVisibleDescriptors(IEnumerable<CustomFieldDescriptor> descriptors)
        {
            // The field is replaced first, so getVisibleDescriptors and getParamControls already
            // return the new set when the parameters are saved.
            _visibleDescriptors = new List<CustomFieldDescriptor>(descriptors);
            VolatileGUIParametersHelper.Get().SetViewGUIParameters(ViewGuid, createViewParams(), true);
                      

            ObjectsListView.BeginUpdate();
            updateColumnsAndSortDelegates(descriptors);
            // Existing rows are rebuilt with the new descriptors so their cells match the new
            // columns.
            foreach (PersonListItem item in ObjectsListView.Items)
            {
                item.UpdateEx(getPersonProperties(item.StorageObject.TypeIndex, item.StorageObject.Fields,
                                                  descriptors, personListItemDataCreator));
            }
            prepareMainListViewToUpdate();
            ObjectsListView.EndUpdate();
        }
    }
}

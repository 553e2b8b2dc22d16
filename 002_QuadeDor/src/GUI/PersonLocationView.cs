/*
 * Person list filtered by location: it shows the persons with visible owners in one selected
 * region, or in any region of one selected area, and keeps the list current as persons move.
 * UpdateContent picks the mode from the type of its extra data and rebuilds the list. After that,
 * each region-change event adds or removes a single item instead of rebuilding. The two selection
 * fields hold the mode, and the setup methods leave at most one of them set.
 */
using QuadeDor.Objects;
using QuadeDor.StorageObjects;
using System;
using System.Linq;
using System.Windows.Forms;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Contains persons by selected Zone.
    /// </summary>
    internal class PersonLocationView : PersonSearchView
    {
        /// <summary>
        /// The region mode sets this field and the area mode clears it. When both fields are null,
        /// no location filter is active and events are ignored here.
        /// </summary>
        private CoreRegion _selectedRegion;
        private CoreArea _selectedArea;

        internal PersonLocationView(Root root, WaitController waitController) :
            base(root, Utils.VIEW_LOC_PERSONS_GUID, waitController)
        {
            _selectedRegion = null;
            _selectedArea = null;
        }

        /// <summary>
        /// The base handler runs first; this override only adjusts the list while a region or area
        /// is selected.
        /// </summary>
        protected override void onPersonRegionChanged(object sender, PersonRegionChangedArgs e)
        {
            base.onPersonRegionChanged(sender, e);

            if (_selectedRegion == null && _selectedArea == null)
                return;

            // Invoke marshals the update onto the list view's UI thread before any item is
            // touched.
            Invoke(new Action(() =>
            {
                bool isWhere, isWhence;
                // In region mode, a move counts only for the exact region. In area mode, it counts
                // when the source or target region belongs to the area; for example, a move from
                // R1 to R2, both in area A, makes both flags true.
                if (_selectedRegion != null)
                {
                    isWhere = e.Where == _selectedRegion;
                    isWhence = e.Whence == _selectedRegion;
                }
                else
                {
                    isWhere = e.Where != null && e.Where.Owner == _selectedArea;
                    isWhence = e.Whence != null && e.Whence.Owner == _selectedArea;
                }

                if (isWhere || isWhence)
                {
                    PersonListItem item;
                    bool isLeft;
                    bool isItemFound = TryFindInListView<PersonListItem>(e.Person,
                        out item, out isLeft);

                    // Entering the selection is checked before leaving it. For the R1-to-R2 move
                    // inside A, the item is already listed, so nothing changes. A person is added
                    // only when not yet listed and only when the owner is visible to the user.
                    if (isWhere)
                    {
                        if (!isItemFound && e.Person.Owner != null && e.Person.Owner.IsVisibleForUser)
                            ObjectsListView.Items.Add(CreateListViewObjectItem(e.Person));
                    }
                    else if (isWhence)
                    {
                        // Reached only when the target region is outside the selection, so a
                        // listed person who leaves it is removed.
                        if (e.Whence != e.Where && isItemFound)
                            ObjectsListView.Items.Remove(item);
                    }
                }
            }));
        }

        /// <summary>
        /// Rebuilds the list for one region and marks the given person's item as selected, if a
        /// person is given.
        /// </summary>
        private void setupRegionAndPerson(Storage storage, CoreRegion region, Person person)
        {
            // BeginUpdate and EndUpdate hold back repainting while the list is cleared and
            // refilled.
            ObjectsListView.BeginUpdate();
            ObjectsListView.Items.Clear();

            _selectedRegion = region;
            _selectedArea = null;

            // Persons with no owner, or with an owner hidden from the user, are left out, which
            // matches the filter in the event handler.
            var persons = storage
                                .Persons
                                .Where(p => p.Owner != null && p.Owner.IsVisibleForUser && p.Location == region)
                                .ToList();

            // Every item's columns come from the same cropped standard field descriptors; only the
            // item for the given person is marked selected.
            ObjectsListView
                .Items
                .AddRange(
                    persons.Select(
                        p => new PersonListItem(p,
                                                getPersonProperties(p.TypeIndex, p.Fields,
                                                    CoreUtils.GetCroppedStdPersonFieldDescriptors(
                            ), personListItemDataCreator)) { Selected = person != null && p == person }).
                            ToArray());

            prepareMainListViewToUpdate();

            ObjectsListView.EndUpdate();

            // Runs after the list is filled and receives the same person, which may be null.
            UpdateObjectViewProperties(person);
        }

        private void setupAreaAndPerson(Storage storage, CoreArea area, Person person)
        {
            ObjectsListView.BeginUpdate();
            ObjectsListView.Items.Clear();

            _selectedArea = area;
            _selectedRegion = null;

            // Location is checked for null before its Owner is read, so persons without a location
            // never match an area.
            var persons = storage
                                .Persons
                                .Where(p => p.Owner != null && p.Owner.IsVisibleForUser && p.Location != null && p.Location.Owner == area)
                                .ToList();

            ObjectsListView
                .Items
                .AddRange(
                    persons.Select(
                        p => new PersonListItem(p,
                                                getPersonProperties(p.TypeIndex, p.Fields,
                                                    CoreUtils.GetCroppedStdPersonFieldDescriptors(
                            ), personListItemDataCreator)) { Selected = person != null && p == person }).
                            ToArray());

            prepareMainListViewToUpdate();

            ObjectsListView.EndUpdate();

            UpdateObjectViewProperties(person);
        }

        /// <summary>
        /// This view offers no creation form.
        /// </summary>
        protected override ModifyFormBase GetCreationForm(StorageObjects.StorageObject parent,
            object exData = null)
        {
            return null;
        }

        /// <summary>
        /// The extra data decides the mode. A pair of region and person shows that region and
        /// selects the person; an area or a region shows its persons with nothing selected; any
        /// other value goes to the base view.
        /// </summary>
        internal override void UpdateContent(Storage storage, object extraData)
        {
            if (extraData is Tuple<StorageObject, Person>)
            {
                var data = extraData as Tuple<StorageObject, Person>;
                setupRegionAndPerson(storage, data.Item1 as CoreRegion, data.Item2);

                // Relies on the rebuild having selected the person's item. The first selected item
                // is focused and scrolled into view, and then the list takes input focus.
                int foundInd = ObjectsListView.SelectedIndices[0];
                ObjectsListView.Items[foundInd].Focused = true;
                ObjectsListView.EnsureVisible(foundInd);
                ObjectsListView.Select();
            }
            else if (extraData is CoreArea)
                setupAreaAndPerson(storage, extraData as CoreArea, null);
            else if (extraData is CoreRegion)
                setupRegionAndPerson(storage, extraData as CoreRegion, null);
            else
                base.UpdateContent(storage, extraData);
        }
    }
}

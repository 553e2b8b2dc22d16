/*
 * A Windows Forms user control for viewing and editing a server licence: controller and client
 * limits in NumericUpDown boxes, miscellaneous options and supported devices in checkbox list
 * views, and trial, expiry and dongle data held by the embedded GlobalLicenceSettingsUC. An owner
 * adds template names, fills KnownDevices, loads a licence with PopulateWithLicence or the Tick
 * methods, and reads the edits back through the Value properties and the GetTicked methods. Each
 * ValueChanged and ItemChecked handler does the same three steps in order: raise
 * CopyToCustomTemplate if the selected template is not the last one, write the change into
 * CustomLicenceTemplate when it is set, then raise LicenceOptionsChanged. DisplayMode turns the
 * control into a read-only view.
 */
namespace Rennovio.Cams.Core
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// A contorl </summary>
    
    public  class ServerLicenceOptions : UserControl
    {
        /// <summary>
        /// Raised from the combo box's SelectedIndexChanged handler with the new index; a cleared
        /// selection (-1) is not reported.
        /// </summary>
        public event TemplateSelectionChanged TemplateChanged;
        /// <summary>
        /// Raised as the last step of every edit handler, after CustomLicenceTemplate has been
        /// updated, so subscribers see the template already changed.
        /// </summary>
        public event LicenceOptionsChangedHandler LicenceOptionsChanged;
        /// <summary>
        /// Raised with the currently selected index when the user edits a value while a template
        /// other than the custom one is selected, before the edit is written into
        /// CustomLicenceTemplate.
        /// </summary>
        public event CopyToCustomTemplateHandler CopyToCustomTemplate;
        /// <summary>
        /// Holds no state of its own; reads and writes go straight to the embedded GlobalSettings
        /// control, as do the other licence date, dongle and password properties below.
        /// </summary>
        public bool Trial
        {
            get
            {
                return GlobalSettings.IsTrial;
            }
            set
            {
                GlobalSettings.IsTrial = value;
            }
        }
        public DateTime TrialExpiryDate
        {
            get
            {
                return GlobalSettings.TrialExpiry;
            }
            set
            {
                GlobalSettings.TrialExpiry = value;
            }
        }
        /// <summary>
        /// Write-only: the value is pushed into GlobalSettings and cannot be read back through this
        /// control.
        /// </summary>
        public Guid ServerGuid
        {
            set
            {
                GlobalSettings.ServerGuid = value;
            }
        }

        public DateTime MaintenanceContractExpiry
        {
            get
            {
                return GlobalSettings.MaintanceContractExpiry;
            }
            set
            {
                GlobalSettings.MaintanceContractExpiry = value;
            }
        }

        public long DongleId
        {
            get
            {
                return GlobalSettings.DongleId;
            }
            set
            {
                GlobalSettings.DongleId = value;
            }
        }
        public bool ResetPassword
        {
            get
            {
                return GlobalSettings.ResetPassword;
            }
            set
            {
                GlobalSettings.ResetPassword = value;
            }
        }
        /// <summary>
        /// Read-only here; the expiry is kept and reset inside GlobalSettings.
        /// </summary>
        public DateTime ResetPasswordExpiry
        {
            get
            {
                return GlobalSettings.ResetPasswordExpiry;
            }
        }

        /// <summary>
        /// The NumericUpDown Value setter throws ArgumentOutOfRangeException outside
        /// Minimum..Maximum; the catch turns that into the box's Maximum (255), so a byte argument
        /// never reaches the caller as an exception.
        /// </summary>
        public byte MaxControllersValue
        {
            get
            {
                return (byte)MaxControllers.Value;
            }
            set
            {

                try
                {
                    MaxControllers.Value = (decimal)value;
                }
                catch (ArgumentOutOfRangeException)
                {
                    MaxControllers.Value = MaxControllers.Maximum;
                }
            }
        }
        /// <summary>
        /// Unlike the byte properties, an int can exceed the box's Maximum of 255; the catch then
        /// stores 255 instead, e.g. setting 300 reads back as 255.
        /// </summary>
        public int MaxAuraControllersValue
        {
            get
            {

                return (int)MaxAuraControllers.Value;
            }
            set
            {

                try
                {
                    MaxAuraControllers.Value = (decimal)value;
                }
                catch (ArgumentOutOfRangeException)
                {

                    MaxAuraControllers.Value = MaxAuraControllers.Maximum;
                }
            }
        }
        /// <summary>
        /// Same clamping as MaxAuraControllersValue: a value above 255 is stored as 255.
        /// </summary>
        public int MaxLeakDetectionControllersValue
        {
            get
            {

                return (int)MaxLeakDetectionControllers.Value;
            }
            set
            {

                try
                {
                    MaxLeakDetectionControllers.Value = (decimal)value;
                }
                catch (ArgumentOutOfRangeException)
                {

                    MaxLeakDetectionControllers.Value = MaxLeakDetectionControllers.Maximum;
                }
            }
        }

        /// <summary>
        /// Same clamping as MaxAuraControllersValue: a value above 255 is stored as 255.
        /// </summary>
        public int MaxThirdPartyControllersValue
        {
            get
            {

                return (int)MaxThirdPartyControllers.Value;
            }
            set
            {

                try
                {
                    MaxThirdPartyControllers.Value = (decimal)value;
                }
                catch (ArgumentOutOfRangeException)
                {

                    MaxThirdPartyControllers.Value = MaxThirdPartyControllers.Maximum;
                }
            }
        }

        /// <summary>
        /// Byte-typed like MaxControllersValue, so the range matches the box's Maximum of 255.
        /// </summary>
        public byte MaxCamsClientsValue
        {
            get
            {
                return (byte)MaxCamsClients.Value;
            }
            set
            {

                try
                {
                    MaxCamsClients.Value = (decimal)value;
                }
                catch (ArgumentOutOfRangeException)
                {
                    MaxCamsClients.Value = MaxCamsClients.Maximum;
                }
            }
        }

        public byte MaxSimultaneousCamsClientsValue
        {
            get
            {
                return (byte)MaxSimultaneousCamsClients.Value;
            }
            set
            {

                try
                {
                    MaxSimultaneousCamsClients.Value = (decimal)value;
                }
                catch (ArgumentOutOfRangeException)
                {
                    MaxSimultaneousCamsClients.Value = MaxSimultaneousCamsClients.Maximum;
                }

            }
        }

        public byte MaxSdkClientsValue
        {
            get
            {
                return (byte)MaxSdkClients.Value;
            }
            set
            {

                try
                {
                    MaxSdkClients.Value = (decimal)value;
                }
                catch (ArgumentOutOfRangeException)
                {
                    MaxSdkClients.Value = MaxSdkClients.Maximum;
                }
            }
        }

        public byte MaxSimultaneousSdkClientsValue
        {
            get
            {
                return (byte)MaxSimultaneousSdkClients.Value;
            }
            set
            {

                try
                {
                    MaxSimultaneousSdkClients.Value = (decimal)value;
                }
                catch (ArgumentOutOfRangeException)
                {
                    MaxSimultaneousSdkClients.Value = MaxSimultaneousSdkClients.Maximum;
                }
            }
        }

        /// <summary>
        /// MobileClients is the one box with a Maximum of 999 and no Minimum set in
        /// InitializeComponent; the uint cast in the getter relies on that non-negative range.
        /// </summary>
        public uint MobileClientsValue
        {
            get
            {
                return (uint)MobileClients.Value;
            }
            set
            {

                try
                {
                    MobileClients.Value = (decimal)value;
                }
                catch (ArgumentOutOfRangeException)
                {
                    MobileClients.Value = MobileClients.Minimum;

                }
            }
        }
        /// <summary>
        /// When null, edits still update the controls and raise the events, but nothing is
        /// recorded; the owner assigns the template that the edit handlers write into.
        /// </summary>
        public ServerLicenceTemplate CustomLicenceTemplate
        {
            get;
            set;
        }
        /// <summary>
        /// ComboBox.SelectedIndex throws ArgumentOutOfRangeException below -1 or at or beyond
        /// Items.Count; the empty catch leaves the current selection unchanged in that case, while
        /// -1 clears it.
        /// </summary>
        public int SelectedTemplate
        {
            get
            {
                return TemplateComboBox.SelectedIndex;
            }
            set
            {

                try
                {
                    TemplateComboBox.SelectedIndex =  value;
                }
                catch (ArgumentOutOfRangeException)
                {

                }
            }
        }
        /// <summary>
        /// Treats the last combo entry as the custom template, so AddTemplate must add it last.
        /// With three entries, index 2 gives true; with no entries both sides are -1, so it also
        /// gives true.
        /// </summary>
        public bool CustomTemplateSelected
        {
            get
            {
                return SelectedTemplate == TemplateComboBox.Items.Count - 1;
            }
        }

        /// <summary>
        /// Parallel to MiscellaneousListView.Items by index, one flag per item added through the
        /// four-argument AddMiscellaneousOption; the ItemCheck handler reads it to block ticking
        /// greyed-out options.
        /// </summary>
        List<bool> miscellaneousOptionsThatAreDisabled = new List<bool>();

        /// <summary>
        /// List of miscellaneous options
        /// </summary>
        public Dictionary<string, MiscellaneousListViewEntry> KnownMiscOptions =
            new Dictionary<string, MiscellaneousListViewEntry>();
        /// <summary>
        /// Catalogue of devices keyed by id, filled by the owner; AddAllDevicesAndSelectAsNeeded,
        /// AddSupportedDevices and DisplayAllKnownDevices build their rows from it, and Reset
        /// empties it.
        /// </summary>
        public Dictionary<Guid, SupportedDeviceListViewEntry> KnownDevices =
            new Dictionary<Guid, SupportedDeviceListViewEntry>();

        /// <summary>
        /// Creates a new instance of <see cref="ServerLicenceOptions"/>.
        /// </summary>
        public ServerLicenceOptions()
        {
            // Must run first: it creates GlobalSettings and the list views that the next two calls
            // use.
            InitializeComponent();
            GlobalSettings.ResetDates();
            PopulateMiscList();
        }
        /// <summary>
        /// Fills KnownMiscOptions with four entries, whose keys are the names PopulateWithLicence
        /// looks up through the one-argument AddMiscellaneousOption.
        /// </summary>
        void PopulateMiscList()
        {
            // Dictionary.Add throws on a duplicate key, so clearing first lets Reset call this
            // again safely.
            KnownMiscOptions.Clear();

            KnownMiscOptions.Add("SupportLocators",
                                 new MiscellaneousListViewEntry("SupportLocators", "Support locators",
                                                                "Supports locator to get alarm locations."));
            KnownMiscOptions.Add("Redundancy",
                                 new MiscellaneousListViewEntry("Redundancy", "Redundancy", "Database redundancy."));
            KnownMiscOptions.Add("AllowNonLicenceDatabaseRestorations",
                                 new MiscellaneousListViewEntry("AllowNonLicenceDatabaseRestorations",
                                                                "Allow non licence database restorations",
                                                                "Allow non licence database restorations."));
            KnownMiscOptions.Add("Reporting",
                                 new MiscellaneousListViewEntry("Reporting",
                                                                "Generate reports",
                                                                "Generate reports."));
        }

        /// <summary>
        /// Resets the controlto it's initial state
        /// </summary>
        public void Reset()
        {
            // Clears the device catalogue and both device list views, then restores dates and the
            // miscellaneous catalogue; MiscellaneousListView rows, the template list and the
            // numeric boxes are left as they are, and KnownDevices must be refilled before devices
            // can be listed again.
            KnownMiscOptions.Clear();
            KnownDevices.Clear();
            DevicesListView.Items.Clear();
            IntegrationsListView.Items.Clear();
            GlobalSettings.ResetDates();
            PopulateMiscList();
        }

        /// <summary>
        /// Gets a list of the ticked miscellaneous options
        /// </summary>
        /// <param name="options"></param>
        public void GetTickedMiscellaneousOption(List<string> options)
        {
            // Appends to the caller's list without clearing it, adding each checked item's Tag in
            // list order.
            foreach (ListViewItem item in MiscellaneousListView.Items)
            {
                if(item.Checked)
                {
                    options.Add((string)item.Tag);
                }
            }
        }
        /// <summary>
        /// Gets a list of the ticked devices.
        /// </summary>
        /// <param name="selectedDevices"></param>
        public void GetTickedDeviceIds(List<Guid> selectedDevices)
        {
            // Appends ids from both list views, devices first then integrations; the caller's list
            // is not cleared, so repeated calls accumulate entries.
            foreach(ListViewItem item in DevicesListView.Items)
            {
                if (item.Checked)
                {
                    selectedDevices.Add((Guid)item.Tag);
                }
            }

            foreach (ListViewItem item in IntegrationsListView.Items)
            {
                if (item.Checked)
                {
                    selectedDevices.Add((Guid)item.Tag);
                }
            }
        }
        public void SelectCustomTemplate()
        {
            // Selecting the last entry raises SelectedIndexChanged and so TemplateChanged; on an
            // empty combo Count - 1 is -1, which just clears the selection.
            TemplateComboBox.SelectedIndex = TemplateComboBox.Items.Count - 1;

        }

        /// <summary>
        /// Tick the devices.
        /// </summary>
        /// <param name="deviceIds"></param>
        public void TickDevices(IList<Guid> deviceIds)
        {

            // BeginUpdate/EndUpdate suspend repainting while every row's Checked is rewritten.
            DevicesListView.BeginUpdate();
            foreach (ListViewItem item in DevicesListView.Items)
            {
                var deviceId = (Guid)item.Tag;

                // Each row is ticked exactly when its Tag id is in the list, so ids not present
                // untick rows; setting Checked can raise ItemChecked and run
                // DevicesListView_ItemChecked, which may change CustomLicenceTemplate.
                item.Checked = deviceIds.Contains(deviceId);
            }

            DevicesListView.EndUpdate();

            IntegrationsListView.BeginUpdate();
            foreach (ListViewItem item in IntegrationsListView.Items)
            {
                var deviceId = (Guid)item.Tag;
                // Same rule for integration rows, which go through the same ItemChecked handler.
                item.Checked = deviceIds.Contains(deviceId);
            }

            IntegrationsListView.EndUpdate();
        }

        /// <summary>
        /// Adds a row whose Tag is the option name, the value that GetTickedMiscellaneousOption and
        /// the ItemChecked handler read back.
        /// </summary>
        public void AddMiscellaneousOption(string name, string displayname, string description, bool greyedOut)
        {
            var item = new ListViewItem(displayname);
            item.Tag = name;

            if(greyedOut)
            {
                item.ForeColor = Color.Gray;
            }

            // Recorded at the same index the row is about to take, keeping the list aligned with
            // MiscellaneousListView.Items for the ItemCheck handler.
            miscellaneousOptionsThatAreDisabled.Add(greyedOut);

            MiscellaneousListView.Items.Add(item);
        }

        /// <summary>
        /// Rows whose Tag name is missing from the dictionary are unticked; present names take
        /// their mapped value, e.g. {"Redundancy": true} ticks only that row.
        /// </summary>
        public void TickMiscellaneous(Dictionary<string, bool> miscOptions)
        {
            MiscellaneousListView.BeginUpdate();
            foreach (ListViewItem item in MiscellaneousListView.Items)
            {
                var miscOption = (string)item.Tag;

                if (miscOptions.ContainsKey(miscOption))
                {
                    item.Checked = miscOptions[miscOption];
                }
                else
                {
                    item.Checked = false;
                }

            }
            MiscellaneousListView.EndUpdate();
        }

        /// <summary>
        /// Each key is matched against control names anywhere in the control tree, so keys must be
        /// names such as "MaxCamsClients"; unknown names and non-NumericUpDown matches are skipped.
        /// </summary>
        public void SetIntegerValues(Dictionary<string, int> intValues)
        {
            foreach(var intValue in intValues)
            {
                var controlArray = Controls.Find(intValue.Key, true);

                if (controlArray.Length == 0) continue;

                var control = controlArray[0] as NumericUpDown;

                if (control == null) continue;

                // Not clamped like the Value properties, so an out-of-range number lets the
                // NumericUpDown's ArgumentOutOfRangeException propagate; a successful set raises
                // that box's ValueChanged handler.
                control.Value = intValue.Value;

            }
        }

        public void AddTemplate(string templateName)
        {

            // The custom template is treated as the last entry, so it has to be the final one
            // added.
            TemplateComboBox.Items.Add(templateName);
        }

        public void DisplayMode()
        {
            // Hands the current dongle id to GlobalSettings so it can switch to its own display
            // state.
            GlobalSettings.DisplayMode(DongleId);
            ConfigurationGroupBox.Visible = false;
            TemplateComboBox.Enabled = false;
            MaxControllers.Enabled = false;
            MaxAuraControllers.Enabled = false;
            MaxThirdPartyControllers.Enabled = false;
            MaxCamsClients.Enabled = false;
            MaxSimultaneousCamsClients.Enabled = false;
            MaxSdkClients.Enabled = false;
            MaxSimultaneousSdkClients.Enabled = false;
            MobileClients.Enabled = false;
            MaxLeakDetectionControllers.Enabled = false;


            // Checkboxes are removed but the lists stay enabled, so rows can still be scrolled and
            // read while nothing can be ticked.
            MiscellaneousListView.CheckBoxes = false;
            MiscellaneousListView.Enabled = true;
            DevicesListView.CheckBoxes = false;
            DevicesListView.Enabled = true;
            IntegrationsListView.CheckBoxes = false;
            IntegrationsListView.Enabled = true;
        }
        /// <summary>
        /// Keys absent from KnownMiscOptions add nothing. The row shows the display name with the
        /// description as a sub-item, sets no Tag and adds no entry to
        /// miscellaneousOptionsThatAreDisabled.
        /// </summary>
        public void AddMiscellaneousOption(string key)
        {
            if (KnownMiscOptions.ContainsKey(key))
            {
                var miscListViewEntry = KnownMiscOptions[key];
                ListViewItem item = new ListViewItem(miscListViewEntry.DisplayOption);
                ListViewItem.ListViewSubItem sub = new ListViewItem.ListViewSubItem();
                sub.Text = miscListViewEntry.DisplayDescription;
                item.SubItems.Add(sub);

                MiscellaneousListView.Items.Add(item);
            }
        }
        /// <summary>
        /// Adds all known devices and sets the checkbox to ticked if in the list
        /// </summary>
        /// <param name="supportedDeviceIds"></param>
        /// <param name="forDisplay">If true the check boxes are meaningless and should not be displayed</param>
        void AddAllDevicesAndSelectAsNeeded(List<Guid> supportedDeviceIds, bool forDisplay)
        {
            // Both lists are rebuilt from KnownDevices; each device goes to one of them according
            // to its Integration flag.
            DevicesListView.BeginUpdate();
            DevicesListView.Items.Clear();
            DevicesListView.CheckBoxes = !forDisplay;

            IntegrationsListView.BeginUpdate();
            IntegrationsListView.Items.Clear();
            IntegrationsListView.CheckBoxes = !forDisplay;

            foreach (var deviceEntry in KnownDevices.Values)
            {
                // For display, only supported devices are listed and checkboxes are hidden, since
                // a tick would carry no meaning.
                if(forDisplay)
                {
                    if (supportedDeviceIds.Contains(deviceEntry.DeviceId))
                    {
                        AddDevice(deviceEntry);
                    }
                    continue;
                }
                // For editing, every known device is listed and pre-ticked when its id is
                // supported.
                if(supportedDeviceIds.Contains(deviceEntry.DeviceId))
                {
                    AddDevice(deviceEntry, true);
                }
                else
                {
                    AddDevice(deviceEntry);
                }
            }
            IntegrationsListView.EndUpdate();
            DevicesListView.EndUpdate();
        }
        /// <summary>
        /// Sets the list of supported device ids.
        /// </summary>
        /// <param name="supportedDeviceIds">List of supported devices.</param>
        public void AddSupportedDevices(List<Guid> supportedDeviceIds)
        {
            // Lists exactly the given ids instead of the whole catalogue, without changing whether
            // checkboxes are shown.
            DevicesListView.BeginUpdate();
            //make sure the listview is empty
            DevicesListView.Items.Clear();

            IntegrationsListView.BeginUpdate();
            IntegrationsListView.Items.Clear();

            foreach(var deviceId in supportedDeviceIds)
            {
                if(KnownDevices.ContainsKey(deviceId))
                {
                    AddDevice(KnownDevices[deviceId]);
                }
                else
                {
                    // An id missing from KnownDevices still gets a row: its id text as name,
                    // "Unknown" as description, and Integration false, so it lands in the devices
                    // list.
                    AddDevice(new SupportedDeviceListViewEntry(deviceId, deviceId.ToString(), "Unknown", false));
                }
            }
            IntegrationsListView.EndUpdate();
            DevicesListView.EndUpdate();
        }

        /// <summary>
        /// The Tag holds the device id as a Guid, which GetTickedDeviceIds, TickDevices and
        /// DevicesListView_ItemChecked cast back.
        /// </summary>
        public void AddDevice(SupportedDeviceListViewEntry listViewEntry)
        {
            ListViewItem item = new ListViewItem(listViewEntry.Name);
            item.Tag = listViewEntry.DeviceId;
            item.SubItems.Add(listViewEntry.Description);

            if (listViewEntry.Integration)
            {
                IntegrationsListView.Items.Add(item);
            }
            else
            {
                DevicesListView.Items.Add(item);
            }

        }
        public void AddDevice(SupportedDeviceListViewEntry listViewEntry, bool checkedBox)
        {
            ListViewItem item = new ListViewItem(listViewEntry.Name);
            // Checked is set before the row is added, so it appears already ticked.
            item.Checked = checkedBox;
            item.Tag = listViewEntry.DeviceId;
            item.SubItems.Add(listViewEntry.Description);
            if (listViewEntry.Integration)
            {
                IntegrationsListView.Items.Add(item);
            }
            else
            {
                DevicesListView.Items.Add(item);
            }

        }
        public void DisplayAllKnownDevices()
        {
            DevicesListView.BeginUpdate();
            DevicesListView.Items.Clear();
            IntegrationsListView.BeginUpdate();
            IntegrationsListView.Items.Clear();

            // Rows are added unticked, in dictionary enumeration order.
            foreach (var deviceEntry in KnownDevices)
            {
                AddDevice(deviceEntry.Value);
            }
            IntegrationsListView.EndUpdate();
            DevicesListView.EndUpdate();
        }
        public void SetTrialValues(ServerLicenceInfo serverLicenceInfo)
        {
            GlobalSettings.IsTrial = serverLicenceInfo.IsTrial;
            // Only a trial copies its expiry; for a non-trial licence the previous TrialExpiry
            // stays in GlobalSettings.
            if (serverLicenceInfo.IsTrial)
            {
                GlobalSettings.TrialExpiry = serverLicenceInfo.TrialExpiry;
            }
        }

        void TemplateComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null)
            {
                return;
            }
            // -1 means the selection was cleared, for example by SelectedTemplate = -1, and is not
            // passed on.
            if (comboBox.SelectedIndex == -1)
            {
                return;
            }

            if (TemplateChanged == null)
            {
                return;
            }

            TemplateChanged(comboBox.SelectedIndex);
        }

        void MaxControllers_ValueChanged_1(object sender, EventArgs e)
        {
            // The copy request comes before the write, so whatever the subscriber does to
            // CustomLicenceTemplate happens first and the edited value is applied on top.
            if (!CustomTemplateSelected && CopyToCustomTemplate != null)
            {
                CopyToCustomTemplate(SelectedTemplate);
            }
            if (CustomLicenceTemplate != null)
            {
                // The key matches the control's name, the same names SetIntegerValues looks up.
                // This handler also runs for programmatic changes such as PopulateWithLicence and
                // SetIntegerValues.
                CustomLicenceTemplate.InsertModifyIntegerOption("MaxControllers",
                                                                Convert.ToInt32(MaxControllers.Value,
                                                                DatabaseCulture.Culture.NumberFormat));
            }
            if (LicenceOptionsChanged != null)
            {
                LicenceOptionsChanged();
            }
        }

        void MaxCamsClients_ValueChanged(object sender, EventArgs e)
        {
            if (!CustomTemplateSelected && CopyToCustomTemplate != null)
            {
                CopyToCustomTemplate(SelectedTemplate);
            }
            if (CustomLicenceTemplate != null)
            {
                CustomLicenceTemplate.InsertModifyIntegerOption("MaxCamsClients",
                                                                Convert.ToInt32(MaxCamsClients.Value,
                                                                DatabaseCulture.Culture.NumberFormat));
            }
            if (LicenceOptionsChanged != null)
            {
                LicenceOptionsChanged();
            }
        }


        /// <summary>
        /// Same three steps as the other limit handlers, keyed "MaxSdkClients".
        /// </summary>
        void MaxSdkClients_ValueChanged(object sender, EventArgs e)
        {
            if (!CustomTemplateSelected && CopyToCustomTemplate != null)
            {
                CopyToCustomTemplate(SelectedTemplate);
            }
            if (CustomLicenceTemplate != null)
            {
                CustomLicenceTemplate.InsertModifyIntegerOption("MaxSdkClients",
                                                                Convert.ToInt32(MaxSdkClients.Value,
                                                                DatabaseCulture.Culture.NumberFormat));
            }
            if (LicenceOptionsChanged != null)
            {
                LicenceOptionsChanged();
            }
        }

        /// <summary>
        /// Wired to both DevicesListView and IntegrationsListView, so device and integration ids
        /// share one supported-device set in the template.
        /// </summary>
        void DevicesListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (!CustomTemplateSelected && CopyToCustomTemplate != null)
            {
                CopyToCustomTemplate(SelectedTemplate);
            }
            if (CustomLicenceTemplate != null)
            {
                // The row's state after the change decides whether its id is inserted into or
                // removed from the template.
                if (e.Item.Checked)
                {
                    CustomLicenceTemplate.InsertSupportedDevice((Guid)e.Item.Tag);
                }
                else
                {
                    CustomLicenceTemplate.RemoveSupportedDevice((Guid)e.Item.Tag);
                }
            }
            if (LicenceOptionsChanged != null)
            {
                LicenceOptionsChanged();
            }
        }

        void MiscellaneousListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (!CustomTemplateSelected && CopyToCustomTemplate != null)
            {
                CopyToCustomTemplate(SelectedTemplate);
            }
            if (CustomLicenceTemplate != null)
            {
                // Stores the option under its Tag name with the row's new checked state, so
                // unticking records false.
                CustomLicenceTemplate.InsertModifyBoolOption((string)e.Item.Tag, e.Item.Checked);
            }
            if (LicenceOptionsChanged != null)
            {
                LicenceOptionsChanged();
            }
        }
        /// <summary>
        /// ItemCheck fires before the state changes; setting NewValue back to CurrentValue cancels
        /// a tick on a greyed-out option, while unticking is still allowed.
        /// </summary>
        void MiscellaneousListView_ItemCheck_1(object sender, ItemCheckEventArgs e)
        {
            try
            {
                // Rows added by the one-argument AddMiscellaneousOption have no flag here, so the
                // index can be out of range; the catch then lets the change through unchanged.
                if (miscellaneousOptionsThatAreDisabled[e.Index] &&
                    e.NewValue == CheckState.Checked)
                {
                    e.NewValue = e.CurrentValue;
                }
            }
            catch (Exception)
            {
            }
        }

        public void PopulateWithLicence(ServerLicenceInfo licence, bool forDisplay)
        {
            GlobalSettings.IsTrial = licence.IsTrial;
            GlobalSettings.TrialExpiry = licence.TrialExpiry;
            GlobalSettings.MaintenanceContractExpiry = licence.MaintenanceContractExpiry;

            // These assignments go straight to the boxes without clamping, so an out-of-range
            // licence value throws, and each change raises the box's ValueChanged handler.
            MaxControllers.Value = licence.MaxControllers;
            MaxAuraControllers.Value = licence.MaxAuraControllers;
            MaxLeakDetectionControllers.Value = licence.MaxLeakDetectionControllers;
            MaxThirdPartyControllers.Value = licence.MaxThirdPartyControllers;
            MaxCamsClients.Value = licence.MaxCamsClients;
            MaxSimultaneousCamsClients.Value = licence.MaxSimultaneousCamsClients;
            MaxSdkClients.Value = licence.MaxSdkClients;
            MaxSimultaneousSdkClients.Value = licence.MaxSimultaneousSdkClients;
            MobileClients.Value = licence.MobileClients;
            GlobalSettings.ServerGuid = licence.RegInfo.Id;
            // A licence whose dongle id equals CamsId.NotSet leaves the dongle id already held in
            // GlobalSettings.
            if (licence.RegInfo.DongleId != CamsId.NotSet)
            {
                GlobalSettings.DongleId = licence.RegInfo.DongleId;
            }
            if (forDisplay)
            {
                // Don't show the current selection.
                this.MiscellaneousListView.Items.Clear();
            }
            // Without forDisplay the existing rows stay and these entries are appended after them.
            if (licence.Redundancy)
            {
                this.AddMiscellaneousOption("Redundancy");
            }
            if (licence.SupportLocators)
            {
                this.AddMiscellaneousOption("SupportLocators");
            }
            if (licence.AllowNonLicenceDatabaseRestorations)
            {
                this.AddMiscellaneousOption("AllowNonLicenceDatabaseRestorations");
            }
            if (licence.Reporting)
            {
                this.AddMiscellaneousOption("Reporting");
            }

            // Builds the device rows first, then TickDevices applies the supported ids again to
            // the checkbox state.
            AddAllDevicesAndSelectAsNeeded(licence.SupportedDeviceIds, forDisplay);
            TickDevices(licence.SupportedDeviceIds);
        }

        /// <summary>
        /// Same three steps as the other limit handlers, keyed "MaxSimultaneousCamsClients".
        /// </summary>
        void MaxSimultansousCamsClientsUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (!CustomTemplateSelected && CopyToCustomTemplate != null)
            {
                CopyToCustomTemplate(SelectedTemplate);
            }
            if (CustomLicenceTemplate != null)
            {
                CustomLicenceTemplate.InsertModifyIntegerOption("MaxSimultaneousCamsClients",
                                                                Convert.ToInt32(MaxSimultaneousCamsClients.Value,
                                                                DatabaseCulture.Culture.NumberFormat));
            }
            if (LicenceOptionsChanged != null)
            {
                LicenceOptionsChanged();
            }
        }

        void MaxSimultaneousSdkClients_ValueChanged(object sender, EventArgs e)
        {
            if (!CustomTemplateSelected && CopyToCustomTemplate != null)
            {
                CopyToCustomTemplate(SelectedTemplate);
            }
            if (CustomLicenceTemplate != null)
            {
                CustomLicenceTemplate.InsertModifyIntegerOption("MaxSimultaneousSdkClients",
                                                                Convert.ToInt32(MaxSimultaneousSdkClients.Value,
                                                                DatabaseCulture.Culture.NumberFormat));
            }
            if (LicenceOptionsChanged != null)
            {
                LicenceOptionsChanged();
            }
        }

        void DevicesListView_SizeChanged(object sender, EventArgs e)
        {
            // Make sure the Last column will always fill out the remaining space.
            // SIC - Triggers Resize Event
            DescriptionColumnHeader.Width = -2;
        }

        void IntegrationsListView_SizeChanged(object sender, EventArgs e)
        {
                       // Make sure the Last column will always fill out the remaining space.
            // SIC - Triggers Resize Event
            IntegrationDescriptionColumnHeader.Width = -2;
        }

        /// <summary>
        /// Same three steps as the other limit handlers, keyed "MaxLeakDetectionControllers".
        /// </summary>
        void MaxLeakDetectionControllers_ValueChanged(object sender, EventArgs e)
        {
            if (!CustomTemplateSelected && CopyToCustomTemplate != null)
            {
                CopyToCustomTemplate(SelectedTemplate);
            }
            if (CustomLicenceTemplate != null)
            {
                CustomLicenceTemplate.InsertModifyIntegerOption("MaxLeakDetectionControllers",
                                                                Convert.ToInt32(MaxLeakDetectionControllers.Value,
                                                                DatabaseCulture.Culture.NumberFormat));
            }
            if (LicenceOptionsChanged != null)
            {
                LicenceOptionsChanged();
            }
        }

        void MaxAuraControllers_ValueChanged(object sender, EventArgs e)
        {
            if (!CustomTemplateSelected && CopyToCustomTemplate != null)
            {
                CopyToCustomTemplate(SelectedTemplate);
            }
            if (CustomLicenceTemplate != null)
            {
                CustomLicenceTemplate.InsertModifyIntegerOption("MaxAuraControllers",
                                                                Convert.ToInt32(MaxAuraControllers.Value,
                                                                DatabaseCulture.Culture.NumberFormat));
            }
            if (LicenceOptionsChanged != null)
            {
                LicenceOptionsChanged();
            }
        }


        void MaxThirdPartyControllers_ValueChanged(object sender, EventArgs e)
        {
            if (!CustomTemplateSelected && CopyToCustomTemplate != null)
            {
                CopyToCustomTemplate(SelectedTemplate);
            }
            if (CustomLicenceTemplate != null)
            {
                CustomLicenceTemplate.InsertModifyIntegerOption("MaxThirdPartyControllers",
                                                                Convert.ToInt32(MaxThirdPartyControllers.Value,
                                                                DatabaseCulture.Culture.NumberFormat));
            }
            if (LicenceOptionsChanged != null)
            {
                LicenceOptionsChanged();
            }
        }


        /// <summary>
        /// Same three steps as the other limit handlers, keyed "MobileClients".
        /// </summary>
        void MobileClients_ValueChanged(object sender, EventArgs e)
        {
            if (!CustomTemplateSelected && CopyToCustomTemplate != null)
            {
                CopyToCustomTemplate(SelectedTemplate);
            }
            if (CustomLicenceTemplate != null)
            {
                CustomLicenceTemplate.InsertModifyIntegerOption("MobileClients",
                                                                Convert.ToInt32(MobileClients.Value,
                                                                DatabaseCulture.Culture.NumberFormat));
            }
            if (LicenceOptionsChanged != null)
            {
                LicenceOptionsChanged();
            }
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only on the explicit Dispose path, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.GlobalSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.ConfigurationGroupBox = new System.Windows.Forms.GroupBox();
            this.ConfigurationLabel = new System.Windows.Forms.Label();
            this.TemplateComboBox = new System.Windows.Forms.ComboBox();
            this.ConnectivityGroupBox = new System.Windows.Forms.GroupBox();
            this.MaxAuraControllers = new System.Windows.Forms.NumericUpDown();
            this.MaxThirdPartyControllers = new System.Windows.Forms.NumericUpDown();
            this.MaxThirdPartyControllersLabel = new System.Windows.Forms.Label();
            this.MaxAuraControllersLabel = new System.Windows.Forms.Label();
            this.MobileClients = new System.Windows.Forms.NumericUpDown();
            this.MobileClientLabel = new System.Windows.Forms.Label();
            this.MaxSimultaneousSdkClientLabel = new System.Windows.Forms.Label();
            this.MaxSimultaneousSdkClients = new System.Windows.Forms.NumericUpDown();
            this.MaxSimultaneousCamsClients = new System.Windows.Forms.NumericUpDown();
            this.MaxSimultaneousCamsClientLabel = new System.Windows.Forms.Label();
            this.MaxSdkClients = new System.Windows.Forms.NumericUpDown();
            this.MaxCamsClients = new System.Windows.Forms.NumericUpDown();
            this.MaxControllers = new System.Windows.Forms.NumericUpDown();
            this.SdkClientsLabel = new System.Windows.Forms.Label();
            this.CamsClientsLabel = new System.Windows.Forms.Label();
            this.FossControllersLabel = new System.Windows.Forms.Label();
            this.MiscellaneousGroupBox = new System.Windows.Forms.GroupBox();
            this.MiscellaneousListView = new System.Windows.Forms.ListView();
            this.OptionColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.SupportedDevicesGroupBox = new System.Windows.Forms.GroupBox();
            this.DevicesListView = new System.Windows.Forms.ListView();
            this.NameColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.DescriptionColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.ServerLicenceTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.SupportedIntegrationsGroupBox = new System.Windows.Forms.GroupBox();
            this.IntegrationsListView = new System.Windows.Forms.ListView();
            this.IntegrationNameColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.IntegrationDescriptionColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.LeakDetectionLabel = new System.Windows.Forms.Label();
            this.MaxLeakDetectionControllers = new System.Windows.Forms.NumericUpDown();
            this.GlobalSettings = new Rennovio.Cams.Core.GlobalLicenceSettingsUC();
            this.GlobalSettingsGroupBox.SuspendLayout();
            this.ConfigurationGroupBox.SuspendLayout();
            this.ConnectivityGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxAuraControllers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxThirdPartyControllers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MobileClients)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxSimultaneousSdkClients)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxSimultaneousCamsClients)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxSdkClients)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxCamsClients)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxControllers)).BeginInit();
            this.MiscellaneousGroupBox.SuspendLayout();
            this.SupportedDevicesGroupBox.SuspendLayout();
            this.ServerLicenceTableLayoutPanel.SuspendLayout();
            this.SupportedIntegrationsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxLeakDetectionControllers)).BeginInit();
            this.SuspendLayout();
            // 
            // GlobalSettingsGroupBox
            // 
            this.GlobalSettingsGroupBox.AutoSize = true;
            this.GlobalSettingsGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.GlobalSettingsGroupBox.Controls.Add(this.GlobalSettings);
            this.GlobalSettingsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GlobalSettingsGroupBox.Location = new System.Drawing.Point(0, 0);
            this.GlobalSettingsGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.GlobalSettingsGroupBox.Name = "GlobalSettingsGroupBox";
            this.GlobalSettingsGroupBox.Padding = new System.Windows.Forms.Padding(1);
            this.GlobalSettingsGroupBox.Size = new System.Drawing.Size(522, 54);
            this.GlobalSettingsGroupBox.TabIndex = 25;
            this.GlobalSettingsGroupBox.TabStop = false;
            this.GlobalSettingsGroupBox.Text = "Global Licence Settings";
            // 
            // ConfigurationGroupBox
            // 
            this.ConfigurationGroupBox.AutoSize = true;
            this.ConfigurationGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ConfigurationGroupBox.Controls.Add(this.ConfigurationLabel);
            this.ConfigurationGroupBox.Controls.Add(this.TemplateComboBox);
            this.ConfigurationGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConfigurationGroupBox.Location = new System.Drawing.Point(0, 54);
            this.ConfigurationGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.ConfigurationGroupBox.Name = "ConfigurationGroupBox";
            this.ConfigurationGroupBox.Padding = new System.Windows.Forms.Padding(0);
            this.ConfigurationGroupBox.Size = new System.Drawing.Size(522, 53);
            this.ConfigurationGroupBox.TabIndex = 24;
            this.ConfigurationGroupBox.TabStop = false;
            this.ConfigurationGroupBox.Text = "Configuration";
            // 
            // ConfigurationLabel
            // 
            this.ConfigurationLabel.Location = new System.Drawing.Point(6, 19);
            this.ConfigurationLabel.Name = "ConfigurationLabel";
            this.ConfigurationLabel.Size = new System.Drawing.Size(72, 13);
            this.ConfigurationLabel.TabIndex = 15;
            this.ConfigurationLabel.Text = "Configuration";
            // 
            // TemplateComboBox
            // 
            this.TemplateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TemplateComboBox.FormattingEnabled = true;
            this.TemplateComboBox.Location = new System.Drawing.Point(99, 16);
            this.TemplateComboBox.Name = "TemplateComboBox";
            this.TemplateComboBox.Size = new System.Drawing.Size(235, 21);
            this.TemplateComboBox.TabIndex = 11;
            this.TemplateComboBox.SelectedIndexChanged += new System.EventHandler(this.TemplateComboBox_SelectedIndexChanged);
            // 
            // ConnectivityGroupBox
            // 
            this.ConnectivityGroupBox.AutoSize = true;
            this.ConnectivityGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ConnectivityGroupBox.Controls.Add(this.MaxLeakDetectionControllers);
            this.ConnectivityGroupBox.Controls.Add(this.LeakDetectionLabel);
            this.ConnectivityGroupBox.Controls.Add(this.MaxAuraControllers);
            this.ConnectivityGroupBox.Controls.Add(this.MaxThirdPartyControllers);
            this.ConnectivityGroupBox.Controls.Add(this.MaxThirdPartyControllersLabel);
            this.ConnectivityGroupBox.Controls.Add(this.MaxAuraControllersLabel);
            this.ConnectivityGroupBox.Controls.Add(this.MobileClients);
            this.ConnectivityGroupBox.Controls.Add(this.MobileClientLabel);
            this.ConnectivityGroupBox.Controls.Add(this.MaxSimultaneousSdkClientLabel);
            this.ConnectivityGroupBox.Controls.Add(this.MaxSimultaneousSdkClients);
            this.ConnectivityGroupBox.Controls.Add(this.MaxSimultaneousCamsClients);
            this.ConnectivityGroupBox.Controls.Add(this.MaxSimultaneousCamsClientLabel);
            this.ConnectivityGroupBox.Controls.Add(this.MaxSdkClients);
            this.ConnectivityGroupBox.Controls.Add(this.MaxCamsClients);
            this.ConnectivityGroupBox.Controls.Add(this.MaxControllers);
            this.ConnectivityGroupBox.Controls.Add(this.SdkClientsLabel);
            this.ConnectivityGroupBox.Controls.Add(this.CamsClientsLabel);
            this.ConnectivityGroupBox.Controls.Add(this.FossControllersLabel);
            this.ConnectivityGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ConnectivityGroupBox.Location = new System.Drawing.Point(0, 107);
            this.ConnectivityGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.ConnectivityGroupBox.Name = "ConnectivityGroupBox";
            this.ConnectivityGroupBox.Padding = new System.Windows.Forms.Padding(0);
            this.ConnectivityGroupBox.Size = new System.Drawing.Size(522, 107);
            this.ConnectivityGroupBox.TabIndex = 22;
            this.ConnectivityGroupBox.TabStop = false;
            this.ConnectivityGroupBox.Text = "Connectivity";
            // 
            // MaxAuraControllers
            // 
            this.MaxAuraControllers.Location = new System.Drawing.Point(302, 19);
            this.MaxAuraControllers.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.MaxAuraControllers.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.MaxAuraControllers.Name = "MaxAuraControllers";
            this.MaxAuraControllers.Size = new System.Drawing.Size(41, 20);
            this.MaxAuraControllers.TabIndex = 21;
            this.MaxAuraControllers.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxAuraControllers.ValueChanged += new System.EventHandler(this.MaxAuraControllers_ValueChanged);
            // 
            // MaxThirdPartyControllers
            // 
            this.MaxThirdPartyControllers.Location = new System.Drawing.Point(477, 19);
            this.MaxThirdPartyControllers.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.MaxThirdPartyControllers.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.MaxThirdPartyControllers.Name = "MaxThirdPartyControllers";
            this.MaxThirdPartyControllers.Size = new System.Drawing.Size(41, 20);
            this.MaxThirdPartyControllers.TabIndex = 22;
            this.MaxThirdPartyControllers.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxThirdPartyControllers.ValueChanged += new System.EventHandler(this.MaxThirdPartyControllers_ValueChanged);
            // 
            // MaxThirdPartyControllersLabel
            // 
            this.MaxThirdPartyControllersLabel.AutoSize = true;
            this.MaxThirdPartyControllersLabel.Location = new System.Drawing.Point(363, 21);
            this.MaxThirdPartyControllersLabel.Name = "MaxThirdPartyControllersLabel";
            this.MaxThirdPartyControllersLabel.Size = new System.Drawing.Size(108, 13);
            this.MaxThirdPartyControllersLabel.TabIndex = 22;
            this.MaxThirdPartyControllersLabel.Text = "Third-party controllers";
            // 
            // MaxAuraControllersLabel
            // 
            this.MaxAuraControllersLabel.AutoSize = true;
            this.MaxAuraControllersLabel.Location = new System.Drawing.Point(160, 21);
            this.MaxAuraControllersLabel.Name = "MaxAuraControllersLabel";
            this.MaxAuraControllersLabel.Size = new System.Drawing.Size(80, 13);
            this.MaxAuraControllersLabel.TabIndex = 21;
            this.MaxAuraControllersLabel.Text = "Aura controllers";
            // 
            // MobileClients
            // 
            this.MobileClients.Location = new System.Drawing.Point(477, 45);
            this.MobileClients.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.MobileClients.Name = "MobileClients";
            this.MobileClients.Size = new System.Drawing.Size(41, 20);
            this.MobileClients.TabIndex = 20;
            this.MobileClients.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MobileClients.ValueChanged += new System.EventHandler(this.MobileClients_ValueChanged);
            // 
            // MobileClientLabel
            // 
            this.MobileClientLabel.AutoSize = true;
            this.MobileClientLabel.Location = new System.Drawing.Point(363, 47);
            this.MobileClientLabel.Name = "MobileClientLabel";
            this.MobileClientLabel.Size = new System.Drawing.Size(71, 13);
            this.MobileClientLabel.TabIndex = 19;
            this.MobileClientLabel.Text = "Mobile clients";
            // 
            // MaxSimultaneousSdkClientLabel
            // 
            this.MaxSimultaneousSdkClientLabel.AutoSize = true;
            this.MaxSimultaneousSdkClientLabel.Location = new System.Drawing.Point(160, 73);
            this.MaxSimultaneousSdkClientLabel.Name = "MaxSimultaneousSdkClientLabel";
            this.MaxSimultaneousSdkClientLabel.Size = new System.Drawing.Size(128, 13);
            this.MaxSimultaneousSdkClientLabel.TabIndex = 18;
            this.MaxSimultaneousSdkClientLabel.Text = "Simultaneous SDK clients";
            // 
            // MaxSimultaneousSdkClients
            // 
            this.MaxSimultaneousSdkClients.Location = new System.Drawing.Point(302, 71);
            this.MaxSimultaneousSdkClients.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.MaxSimultaneousSdkClients.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.MaxSimultaneousSdkClients.Name = "MaxSimultaneousSdkClients";
            this.MaxSimultaneousSdkClients.Size = new System.Drawing.Size(41, 20);
            this.MaxSimultaneousSdkClients.TabIndex = 16;
            this.MaxSimultaneousSdkClients.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxSimultaneousSdkClients.ValueChanged += new System.EventHandler(this.MaxSimultaneousSdkClients_ValueChanged);
            // 
            // MaxSimultaneousCamsClients
            // 
            this.MaxSimultaneousCamsClients.Location = new System.Drawing.Point(302, 45);
            this.MaxSimultaneousCamsClients.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.MaxSimultaneousCamsClients.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.MaxSimultaneousCamsClients.Name = "MaxSimultaneousCamsClients";
            this.MaxSimultaneousCamsClients.Size = new System.Drawing.Size(41, 20);
            this.MaxSimultaneousCamsClients.TabIndex = 14;
            this.MaxSimultaneousCamsClients.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxSimultaneousCamsClients.ValueChanged += new System.EventHandler(this.MaxSimultansousCamsClientsUpDown_ValueChanged);
            // 
            // MaxSimultaneousCamsClientLabel
            // 
            this.MaxSimultaneousCamsClientLabel.AutoSize = true;
            this.MaxSimultaneousCamsClientLabel.Location = new System.Drawing.Point(160, 47);
            this.MaxSimultaneousCamsClientLabel.Name = "MaxSimultaneousCamsClientLabel";
            this.MaxSimultaneousCamsClientLabel.Size = new System.Drawing.Size(136, 13);
            this.MaxSimultaneousCamsClientLabel.TabIndex = 15;
            this.MaxSimultaneousCamsClientLabel.Text = "Simultaneous CAMS clients";
            // 
            // MaxSdkClients
            // 
            this.MaxSdkClients.Location = new System.Drawing.Point(99, 71);
            this.MaxSdkClients.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.MaxSdkClients.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.MaxSdkClients.Name = "MaxSdkClients";
            this.MaxSdkClients.Size = new System.Drawing.Size(41, 20);
            this.MaxSdkClients.TabIndex = 15;
            this.MaxSdkClients.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxSdkClients.ValueChanged += new System.EventHandler(this.MaxSdkClients_ValueChanged);
            // 
            // MaxCamsClients
            // 
            this.MaxCamsClients.Location = new System.Drawing.Point(99, 45);
            this.MaxCamsClients.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.MaxCamsClients.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.MaxCamsClients.Name = "MaxCamsClients";
            this.MaxCamsClients.Size = new System.Drawing.Size(41, 20);
            this.MaxCamsClients.TabIndex = 13;
            this.MaxCamsClients.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxCamsClients.ValueChanged += new System.EventHandler(this.MaxCamsClients_ValueChanged);
            // 
            // MaxControllers
            // 
            this.MaxControllers.Location = new System.Drawing.Point(99, 19);
            this.MaxControllers.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.MaxControllers.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.MaxControllers.Name = "MaxControllers";
            this.MaxControllers.Size = new System.Drawing.Size(41, 20);
            this.MaxControllers.TabIndex = 12;
            this.MaxControllers.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxControllers.ValueChanged += new System.EventHandler(this.MaxControllers_ValueChanged_1);
            // 
            // SdkClientsLabel
            // 
            this.SdkClientsLabel.AutoSize = true;
            this.SdkClientsLabel.Location = new System.Drawing.Point(6, 73);
            this.SdkClientsLabel.Name = "SdkClientsLabel";
            this.SdkClientsLabel.Size = new System.Drawing.Size(62, 13);
            this.SdkClientsLabel.TabIndex = 11;
            this.SdkClientsLabel.Text = "SDK clients";
            // 
            // CamsClientsLabel
            // 
            this.CamsClientsLabel.AutoSize = true;
            this.CamsClientsLabel.Location = new System.Drawing.Point(8, 47);
            this.CamsClientsLabel.Name = "CamsClientsLabel";
            this.CamsClientsLabel.Size = new System.Drawing.Size(70, 13);
            this.CamsClientsLabel.TabIndex = 1;
            this.CamsClientsLabel.Text = "CAMS clients";
            // 
            // FossControllersLabel
            // 
            this.FossControllersLabel.AutoSize = true;
            this.FossControllersLabel.Location = new System.Drawing.Point(6, 21);
            this.FossControllersLabel.Name = "FossControllersLabel";
            this.FossControllersLabel.Size = new System.Drawing.Size(86, 13);
            this.FossControllersLabel.TabIndex = 0;
            this.FossControllersLabel.Text = "FOSS controllers";
            // 
            // MiscellaneousGroupBox
            // 
            this.MiscellaneousGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.MiscellaneousGroupBox.Controls.Add(this.MiscellaneousListView);
            this.MiscellaneousGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MiscellaneousGroupBox.Location = new System.Drawing.Point(0, 214);
            this.MiscellaneousGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.MiscellaneousGroupBox.Name = "MiscellaneousGroupBox";
            this.MiscellaneousGroupBox.Size = new System.Drawing.Size(522, 120);
            this.MiscellaneousGroupBox.TabIndex = 23;
            this.MiscellaneousGroupBox.TabStop = false;
            this.MiscellaneousGroupBox.Text = "Miscellaneous";
            // 
            // MiscellaneousListView
            // 
            this.MiscellaneousListView.CheckBoxes = true;
            this.MiscellaneousListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.OptionColumnHeader});
            this.MiscellaneousListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MiscellaneousListView.Location = new System.Drawing.Point(3, 16);
            this.MiscellaneousListView.Name = "MiscellaneousListView";
            this.MiscellaneousListView.Size = new System.Drawing.Size(516, 101);
            this.MiscellaneousListView.TabIndex = 17;
            this.MiscellaneousListView.UseCompatibleStateImageBehavior = false;
            this.MiscellaneousListView.View = System.Windows.Forms.View.Details;
            this.MiscellaneousListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.MiscellaneousListView_ItemCheck_1);
            this.MiscellaneousListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.MiscellaneousListView_ItemChecked);
            // 
            // OptionColumnHeader
            // 
            this.OptionColumnHeader.Text = "Option";
            this.OptionColumnHeader.Width = 179;
            // 
            // SupportedDevicesGroupBox
            // 
            this.SupportedDevicesGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SupportedDevicesGroupBox.Controls.Add(this.DevicesListView);
            this.SupportedDevicesGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SupportedDevicesGroupBox.Location = new System.Drawing.Point(0, 334);
            this.SupportedDevicesGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.SupportedDevicesGroupBox.Name = "SupportedDevicesGroupBox";
            this.SupportedDevicesGroupBox.Size = new System.Drawing.Size(522, 140);
            this.SupportedDevicesGroupBox.TabIndex = 26;
            this.SupportedDevicesGroupBox.TabStop = false;
            this.SupportedDevicesGroupBox.Text = "Supported Devices";
            // 
            // DevicesListView
            // 
            this.DevicesListView.CheckBoxes = true;
            this.DevicesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameColumnHeader,
            this.DescriptionColumnHeader});
            this.DevicesListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DevicesListView.Location = new System.Drawing.Point(3, 16);
            this.DevicesListView.Name = "DevicesListView";
            this.DevicesListView.Size = new System.Drawing.Size(516, 121);
            this.DevicesListView.TabIndex = 18;
            this.DevicesListView.UseCompatibleStateImageBehavior = false;
            this.DevicesListView.View = System.Windows.Forms.View.Details;
            this.DevicesListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.DevicesListView_ItemChecked);
            this.DevicesListView.SizeChanged += new System.EventHandler(this.DevicesListView_SizeChanged);
            // 
            // NameColumnHeader
            // 
            this.NameColumnHeader.Text = "Device name";
            this.NameColumnHeader.Width = 129;
            // 
            // DescriptionColumnHeader
            // 
            this.DescriptionColumnHeader.Text = "Device description";
            this.DescriptionColumnHeader.Width = 218;
            // 
            // ServerLicenceTableLayoutPanel
            // 
            this.ServerLicenceTableLayoutPanel.AutoSize = true;
            this.ServerLicenceTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ServerLicenceTableLayoutPanel.ColumnCount = 1;
            this.ServerLicenceTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.ServerLicenceTableLayoutPanel.Controls.Add(this.SupportedIntegrationsGroupBox, 0, 5);
            this.ServerLicenceTableLayoutPanel.Controls.Add(this.GlobalSettingsGroupBox, 0, 0);
            this.ServerLicenceTableLayoutPanel.Controls.Add(this.SupportedDevicesGroupBox, 0, 4);
            this.ServerLicenceTableLayoutPanel.Controls.Add(this.ConfigurationGroupBox, 0, 1);
            this.ServerLicenceTableLayoutPanel.Controls.Add(this.ConnectivityGroupBox, 0, 2);
            this.ServerLicenceTableLayoutPanel.Controls.Add(this.MiscellaneousGroupBox, 0, 3);
            this.ServerLicenceTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ServerLicenceTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.ServerLicenceTableLayoutPanel.Name = "ServerLicenceTableLayoutPanel";
            this.ServerLicenceTableLayoutPanel.RowCount = 6;
            this.ServerLicenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ServerLicenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ServerLicenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ServerLicenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ServerLicenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ServerLicenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ServerLicenceTableLayoutPanel.Size = new System.Drawing.Size(522, 611);
            this.ServerLicenceTableLayoutPanel.TabIndex = 27;
            // 
            // SupportedIntegrationsGroupBox
            // 
            this.SupportedIntegrationsGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SupportedIntegrationsGroupBox.Controls.Add(this.IntegrationsListView);
            this.SupportedIntegrationsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SupportedIntegrationsGroupBox.Location = new System.Drawing.Point(0, 474);
            this.SupportedIntegrationsGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.SupportedIntegrationsGroupBox.Name = "SupportedIntegrationsGroupBox";
            this.SupportedIntegrationsGroupBox.Size = new System.Drawing.Size(522, 137);
            this.SupportedIntegrationsGroupBox.TabIndex = 27;
            this.SupportedIntegrationsGroupBox.TabStop = false;
            this.SupportedIntegrationsGroupBox.Text = "Supported Integrations";
            // 
            // IntegrationsListView
            // 
            this.IntegrationsListView.CheckBoxes = true;
            this.IntegrationsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.IntegrationNameColumnHeader,
            this.IntegrationDescriptionColumnHeader});
            this.IntegrationsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.IntegrationsListView.Location = new System.Drawing.Point(3, 16);
            this.IntegrationsListView.Name = "IntegrationsListView";
            this.IntegrationsListView.Size = new System.Drawing.Size(516, 118);
            this.IntegrationsListView.TabIndex = 18;
            this.IntegrationsListView.UseCompatibleStateImageBehavior = false;
            this.IntegrationsListView.View = System.Windows.Forms.View.Details;
            this.IntegrationsListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.DevicesListView_ItemChecked);
            this.IntegrationsListView.SizeChanged += new System.EventHandler(this.IntegrationsListView_SizeChanged);
            // 
            // IntegrationNameColumnHeader
            // 
            this.IntegrationNameColumnHeader.Text = "Integration name";
            this.IntegrationNameColumnHeader.Width = 129;
            // 
            // IntegrationDescriptionColumnHeader
            // 
            this.IntegrationDescriptionColumnHeader.Text = "Integration description";
            this.IntegrationDescriptionColumnHeader.Width = 267;
            // 
            // LeakDetectionLabel
            // 
            this.LeakDetectionLabel.AutoSize = true;
            this.LeakDetectionLabel.Location = new System.Drawing.Point(363, 73);
            this.LeakDetectionLabel.Name = "LeakDetectionLabel";
            this.LeakDetectionLabel.Size = new System.Drawing.Size(78, 13);
            this.LeakDetectionLabel.TabIndex = 23;
            this.LeakDetectionLabel.Text = "Leak detection";
            // 
            // MaxLeakDetectionControllers
            // 
            this.MaxLeakDetectionControllers.Location = new System.Drawing.Point(477, 71);
            this.MaxLeakDetectionControllers.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.MaxLeakDetectionControllers.Name = "MaxLeakDetectionControllers";
            this.MaxLeakDetectionControllers.Size = new System.Drawing.Size(41, 20);
            this.MaxLeakDetectionControllers.TabIndex = 24;
            this.MaxLeakDetectionControllers.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxLeakDetectionControllers.ValueChanged += new System.EventHandler(this.MaxLeakDetectionControllers_ValueChanged);
            // 
            // GlobalSettings
            // 
            this.GlobalSettings.AutoSize = true;
            this.GlobalSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.GlobalSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GlobalSettings.DongleId = ((long)(-1));
            this.GlobalSettings.IsTrial = false;
            this.GlobalSettings.Location = new System.Drawing.Point(1, 14);
            this.GlobalSettings.MaintanceContractExpiry = new System.DateTime(2013, 2, 25, 16, 21, 14, 745);
            this.GlobalSettings.MaintenanceContractExpiry = new System.DateTime(2013, 2, 25, 16, 21, 14, 745);
            this.GlobalSettings.Name = "GlobalSettings";
            this.GlobalSettings.ResetPassword = false;
            this.GlobalSettings.Size = new System.Drawing.Size(520, 39);
            this.GlobalSettings.TabIndex = 0;
            this.GlobalSettings.TrialExpiry = new System.DateTime(2013, 2, 25, 16, 21, 14, 745);
            // 
            // ServerLicenceOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.ServerLicenceTableLayoutPanel);
            this.Name = "ServerLicenceOptions";
            this.Size = new System.Drawing.Size(522, 611);
            this.GlobalSettingsGroupBox.ResumeLayout(false);
            this.GlobalSettingsGroupBox.PerformLayout();
            this.ConfigurationGroupBox.ResumeLayout(false);
            this.ConnectivityGroupBox.ResumeLayout(false);
            this.ConnectivityGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxAuraControllers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxThirdPartyControllers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MobileClients)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxSimultaneousSdkClients)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxSimultaneousCamsClients)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxSdkClients)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxCamsClients)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.MaxControllers)).EndInit();
            this.MiscellaneousGroupBox.ResumeLayout(false);
            this.SupportedDevicesGroupBox.ResumeLayout(false);
            this.ServerLicenceTableLayoutPanel.ResumeLayout(false);
            this.ServerLicenceTableLayoutPanel.PerformLayout();
            this.SupportedIntegrationsGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.MaxLeakDetectionControllers)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox ConnectivityGroupBox;
        private System.Windows.Forms.NumericUpDown MaxSdkClients;
        private System.Windows.Forms.NumericUpDown MaxCamsClients;
        private System.Windows.Forms.NumericUpDown MaxControllers;
        private System.Windows.Forms.Label SdkClientsLabel;
        private System.Windows.Forms.Label CamsClientsLabel;
        private System.Windows.Forms.Label FossControllersLabel;
        private System.Windows.Forms.GroupBox ConfigurationGroupBox;
        private System.Windows.Forms.Label ConfigurationLabel;
        /// <summary>
        /// Holds the template names added by AddTemplate; its last entry counts as the custom
        /// template.
        /// </summary>
        private System.Windows.Forms.ComboBox TemplateComboBox;
        private System.Windows.Forms.ListView DevicesListView;
        private System.Windows.Forms.ColumnHeader NameColumnHeader;
        private System.Windows.Forms.ColumnHeader DescriptionColumnHeader;
        private System.Windows.Forms.GroupBox MiscellaneousGroupBox;
        /// <summary>
        /// Row indices line up with miscellaneousOptionsThatAreDisabled for rows added by the
        /// four-argument AddMiscellaneousOption.
        /// </summary>
        private System.Windows.Forms.ListView MiscellaneousListView;
        private System.Windows.Forms.ColumnHeader OptionColumnHeader;
        private System.Windows.Forms.GroupBox GlobalSettingsGroupBox;
        private System.Windows.Forms.GroupBox SupportedDevicesGroupBox;
        private System.Windows.Forms.TableLayoutPanel ServerLicenceTableLayoutPanel;
        private System.Windows.Forms.NumericUpDown MaxSimultaneousCamsClients;
        private System.Windows.Forms.Label MaxSimultaneousCamsClientLabel;
        private System.Windows.Forms.Label MaxSimultaneousSdkClientLabel;
        private System.Windows.Forms.NumericUpDown MaxSimultaneousSdkClients;
        private System.Windows.Forms.GroupBox SupportedIntegrationsGroupBox;
        private System.Windows.Forms.ListView IntegrationsListView;
        private System.Windows.Forms.ColumnHeader IntegrationNameColumnHeader;
        private System.Windows.Forms.ColumnHeader IntegrationDescriptionColumnHeader;
        private System.Windows.Forms.NumericUpDown MobileClients;
        private System.Windows.Forms.Label MobileClientLabel;
        private System.Windows.Forms.NumericUpDown MaxThirdPartyControllers;
        private System.Windows.Forms.NumericUpDown MaxAuraControllers;
        private System.Windows.Forms.Label MaxThirdPartyControllersLabel;
        private System.Windows.Forms.Label MaxAuraControllersLabel;
        /// <summary>
        /// Embedded control that actually stores trial, expiry, dongle, server id and
        /// password-reset state for the forwarding properties above.
        /// </summary>
        private GlobalLicenceSettingsUC GlobalSettings;
        private System.Windows.Forms.NumericUpDown MaxLeakDetectionControllers;
        private System.Windows.Forms.Label LeakDetectionLabel;
    }
}

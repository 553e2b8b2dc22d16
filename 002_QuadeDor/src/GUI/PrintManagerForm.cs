/*
 * Shows a dialog that prints cards for a list of persons, using a front template, an optional back
 * template, a chosen printer and a rotation angle. The constructor restores the last angle,
 * forced-duplex flag, printer and cached driver settings from RegistryGUIHelper, and only then
 * attaches event handlers; OnLoad reloads the last template files, and OnClosed writes the state
 * back. Template text is handed to a shared PrintPreviewForm, which both checks that a template
 * loads and later renders the bitmaps that PrintDucumentEx prints. After each print job, one
 * message per printed person is sent through CoreSingleton. checkPrintButtonsState recomputes
 * which buttons are enabled after any change to templates, selection, duplex or printed state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuadeDor.GUI
{

    using QuadeDor.StorageObjects;

    using Properties = QuadeDor.account_manager_run.Properties;

    /// <summary>
    /// Print management form.
    /// </summary>
    internal class PrintManagerForm : AM.GUI.Theme.ColorizedForm
    {
        /// <summary>
        /// Currently selected person for printing.
        /// </summary>
        private Person selectedPerson
        {
            // Returns a person only when exactly one row is selected, and null otherwise. The cast
            // relies on every list item being a PrintTemplateListItem, which is what Adapt adds.
            get
            {
                if (_personsList.SelectedItems.Count == 1)
                {
                    return (_personsList.SelectedItems[0] as PrintTemplateListItem).Person;
                }

                return null;
            }
        }

        /// <summary>
        /// Printing should be duplex.
        /// </summary>
        private bool duplexMode
        {
            get
            {
                // Duplex applies when the checkbox forces it or when the printer settings ask for
                // horizontal or vertical duplex; Simplex and Default count as one-sided unless
                // forced. This reads _selectedSettings, which the constructor sets in every path.
                return _forcedDuplexCheck.Checked ||
                    _selectedSettings.Duplex == System.Drawing.Printing.Duplex.Horizontal ||
                    _selectedSettings.Duplex == System.Drawing.Printing.Duplex.Vertical;
            }
        }

        /// <summary>
        /// Selected front template name.
        /// </summary>
        private string _selectedFrontTemplate;

        /// <summary>
        /// Selected back template name.
        /// </summary>
        private string _selectedBackTemplate;

        /// <summary>
        /// Preview form.
        /// </summary>
        private PrintPreviewForm _previewForm;

        /// <summary>
        /// Current printer settings.
        /// </summary>
        private System.Drawing.Printing.PrinterSettings _selectedSettings;

        /// <summary>
        /// Actual printer-specific settings saving mode.
        /// </summary>
        private SaveSpecModes _savePrinterSpecific;

        /// <summary>
        /// Instatiate newable.
        /// </summary>
        internal PrintManagerForm()
        {
            // Controls must exist before any of the setup below touches them.
            InitializeComponent();
            _savePrinterSpecific = SaveSpecModes.DoNotChange;
            _previewForm = new PrintPreviewForm();
            _selectedSettings = null;
            // The combo holds boxed ints, which later code casts back with (int). The registry
            // index picks one of the four values, for example index 2 gives 180.
            new List<int> { 0, 90, 180, 270 }.ForEach(x => _angleRotateCombo.Items.Add(x));
            _angleRotateCombo.SelectedIndex = RegistryGUIHelper.Get().GetCmbIndexRotateAngle();
            _forcedDuplexCheck.Checked = RegistryGUIHelper.Get().GetForcedDuplex();
            // Layout is suspended because the label text may be set twice: first to the default
            // text and then to the cached text.
            _settingsInfoLabel.SuspendLayout();
            _settingsInfoLabel.Text = Properties.Resources.GUIPrintSettingsDefault;
            var lastUsedPrinter = RegistryGUIHelper.Get().GetLastUsedPrinter();
            // Every installed printer name is added. Only the first name equal to the saved
            // printer gets a new PrinterSettings and becomes the selected index.
            foreach (string p in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                var idx = _printerCombo.Items.Add(p);
                if (_selectedSettings == null && !string.IsNullOrWhiteSpace(lastUsedPrinter) && p == lastUsedPrinter)
                {
                    _selectedSettings = new System.Drawing.Printing.PrinterSettings();
                    _selectedSettings.PrinterName = lastUsedPrinter;
                    _printerCombo.SelectedIndex = idx;
                    // Tries to apply the driver-specific data cached in the registry. On failure
                    // the mode becomes Clear, so OnClosed erases that cache.
                    if (PrinterSettingsExtension.TrySetSettingsData(
                        _selectedSettings,
                        RegistryGUIHelper.Get().GetLastUsedDriverSpecific()))
                    {
                        _settingsInfoLabel.Text = Properties.Resources.GUIPrintSettingsCached;
                    }
                    else { _savePrinterSpecific = SaveSpecModes.Clear; }
                }
            }

            // If no saved printer matched, default settings are used, the cache is scheduled for
            // clearing, and the first listed printer is chosen. With no printers installed the
            // combo stays at -1 and the settings keep their default printer name.
            if (_printerCombo.SelectedIndex == -1)
            {
                _selectedSettings = new System.Drawing.Printing.PrinterSettings();
                _savePrinterSpecific = SaveSpecModes.Clear;
                if (_printerCombo.Items.Count > 0)
                {
                    _selectedSettings.PrinterName = _printerCombo.Items[0] as string;
                    _printerCombo.SelectedIndex = 0;
                }
            }

            _settingsInfoLabel.ResumeLayout();
            // Handlers are attached after the initial SelectedIndex changes. Attaching them
            // earlier would run onPrinterChanged during setup, which would reset the mode to Clear
            // and the label to default.
            _printButton.Click += onPrint;
            _printAllButton.Click += onPrintAll;
            _printerCombo.SelectedIndexChanged += onPrinterChanged;
            _angleRotateCombo.SelectedIndexChanged += onAngleRotateChanged;
            _backTemplateBrowseButton.Click += onBackTemplateBrowse;
            _personsList.MouseUp += onPersonsListMouseUp;
            _personsList.MouseDoubleClick += onPersonsDoubleClick;
            _frontTemplateBrowseButton.Click += onFrontTemplateBrowse;
            _forcedDuplexCheck.CheckedChanged += onForcedDuplexChanged;
            _printerSettingsBrowseButton.Click += onPrinterSettingsBrowse;
        }

        /// <summary>
        /// Adapt assigned list view with persons array.
        /// </summary>
        /// <param name="persons">Persons to adapt.</param>
        internal void Adapt(IEnumerable<Person> persons)
        {
            // Count() walks the whole sequence. An empty sequence is refused, so the list always
            // has at least one row.
            if (persons.Count() == 0)
            {
                throw new InvalidOperationException("No persons to print!");
            }

            // BeginUpdate and EndUpdate batch the additions into a single repaint.
            _personsList.BeginUpdate();
            _personsList.Items.AddRange(persons.Select(p => new PrintTemplateListItem(p)).ToArray());
            _personsList.EndUpdate();
            checkPrintButtonsState();
        }

        /// <summary>
        /// Direct print action for persons given.
        /// </summary>
        /// <param name="persons">Persons to print.</param>
        private void printPersons(List<Person> persons)
        {
            // Bitmaps come from the preview form, using the templates it last loaded plus the
            // current angle and duplex flag, and are printed with the current settings. The angle
            // cast expects a selected item in the rotation combo.
            new PrintDucumentEx(
                _previewForm.GetAsBitmaps(
                    persons,
                    (int)_angleRotateCombo.SelectedItem,
                    duplexMode),
                _selectedSettings).
                Print();

            // Runs only after Print returns; if printing throws, no messages are sent. Each
            // message carries "PASS_PRINTED" and four params: GetPersonFIO, the person's CoreId,
            // the machine name and the logged-in user id.
            var root = CoreSingleton.Get().Root;
            foreach (var p in persons)
            {
                var msg = new DRAREREX.Misc.Msg(
                    root.CoreType,
                    root.CoreId,
                    "PASS_PRINTED");
                        msg.SetParam(
                            "param0",
                            p.GetPersonFIO());
                        msg.SetParam(
                            "param1",
                            p.CoreId);
                        msg.SetParam(
                            "param2",
                            Environment.MachineName);
                        msg.SetParam(
                            "param3",
                            root.LoggedUserId);
                        CoreSingleton.Get().Send(msg);
            }
        }

        /// <summary>
        /// Template management.
        /// </summary>
        /// <param name="isBack">Back template management mode.</param>
        /// <param name="forceBrowse">Force browse dialog.</param>
        private void manageTemplate(
            bool isBack,
            bool forceBrowse)
        {
            // With forceBrowse, cancelling the dialog leaves both the label and the stored
            // template unchanged. Without it, the path last saved in the registry for that side is
            // used.
            string templatePath;
            if (forceBrowse)
            {
                var dlg = new OpenFileDialog();
                dlg.Filter = "Obvetix Editor files|*.axt";
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                templatePath = dlg.FileName;
                // The chosen path is saved before the file is read, so the registry keeps it even
                // if loading fails below.
                RegistryGUIHelper.Get().SetLastPrintTemplate(isBack, templatePath);
            }
            else
            {
                templatePath = RegistryGUIHelper.Get().GetLastPrintTemplate(isBack);
            }

            var combo = isBack ? _backTemplateCombo : _frontTemplateCombo;
            // An empty path clears the stored template text for that side and shows the not-set
            // caption.
            if (string.IsNullOrWhiteSpace(templatePath))
            {
                combo.Text = Properties.Resources.GUIPrintCardTemplateNotSet;
                if (isBack)
                {
                    _selectedBackTemplate = string.Empty;
                }
                else
                {
                    _selectedFrontTemplate = string.Empty;
                }

                return;
            }

            // Falls back to 0 degrees when no angle is selected yet, such as a call made before
            // the combo has an index.
            var angle = _angleRotateCombo.SelectedItem == null ? 0 : (int)_angleRotateCombo.SelectedItem;
            // The invalid caption is shown first. It is replaced with the file name only when
            // Setup returns true, so an exception or a false result leaves this caption and the
            // previous template text.
            combo.Text = Properties.Resources.GUIPrintCardTemplateInvalid;
            try
            {
                // The file holds Base64 text, and the decoded bytes are read as UTF-8 to give the
                // template text that is stored. Bad Base64 throws FormatException, which the catch
                // below swallows.
                var templateData = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(System.IO.File.ReadAllText(templatePath)));
                // Attempt try load drawing object
                if (isBack)
                {
                    // A new back template is checked together with the current front template. The
                    // front field therefore has to be loaded before this runs, which is why OnLoad
                    // loads the front first.
                    if (_previewForm.Setup(
                        _selectedFrontTemplate,
                        templateData,
                        angle,
                        selectedPerson,
                        duplexMode,
                        false))
                    {
                        combo.Text = System.IO.Path.GetFileName(templatePath);
                        _selectedBackTemplate = templateData;
                    }
                }
                else
                {
                    // A new front template is checked together with the current back template,
                    // which may still be empty.
                    if (_previewForm.Setup(
                        templateData,
                        _selectedBackTemplate,
                        angle,
                        selectedPerson,
                        duplexMode,
                        false))
                    {
                        combo.Text = System.IO.Path.GetFileName(templatePath);
                        _selectedFrontTemplate = templateData;
                    }
                }
            }
            // Template file access denied or drawing object load failed: ignore
            catch (Exception) { }
        }

        /// <summary>
        /// Override close action for saving settings before closed.
        /// </summary>
        /// <param name="e">Arguments provided.</param>
        protected override void OnClosed(EventArgs e)
        {
            // The saved values are the combo index (not the angle), the forced-duplex flag and the
            // printer name, or an empty string when no printer is selected.
            RegistryGUIHelper.Get().SetCmbIndexRotateAngle(_angleRotateCombo.SelectedIndex);
            RegistryGUIHelper.Get().SetForcedDuplex(_forcedDuplexCheck.Checked);
            RegistryGUIHelper.Get().SetLastUsedPrinter(
                _printerCombo.SelectedItem == null ? string.Empty : _printerCombo.SelectedItem as string);
            // Clear erases the cached driver data. Save writes the serialized current settings,
            // and Save with null settings is also treated as clear. DoNotChange leaves the
            // registry entry untouched.
            if (_savePrinterSpecific == SaveSpecModes.Clear ||
                (_savePrinterSpecific == SaveSpecModes.Save && _selectedSettings == null))
            {
                RegistryGUIHelper.Get().SetLastUsedDriverSpecific(null);
            }
            else
                if (_savePrinterSpecific == SaveSpecModes.Save)
            {
                RegistryGUIHelper.Get().SetLastUsedDriverSpecific(
                    PrinterSettingsExtension.GetSettingsData(_selectedSettings));
            }
        }

        /// <summary>
        /// Perform print all action.
        /// </summary>
        private void onPrintAll(object sender, EventArgs e)
        {
            // Every unprinted row with a person is marked printed before printing starts, so those
            // rows stay marked even if the print call throws.
            var persons = new List<Person>();
            foreach (var i in _personsList.Items)
            {
                var item = i as PrintTemplateListItem;
                if (!item.Printed && item.Person != null)
                {
                    persons.Add(item.Person);
                    item.MarkPrinted();
                }
            }

            // When nothing is left to print, no job is sent and the buttons are not recomputed.
            if (persons.Count > 0)
            {
                printPersons(persons);
                checkPrintButtonsState();
            }
        }

        /// <summary>
        /// Printer selection changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void onPrinterChanged(object sender, EventArgs e)
        {
            // The same PrinterSettings object is reused under the new name. Any cached driver data
            // belonged to the previous printer, so it is scheduled for clearing and the label goes
            // back to default.
            _savePrinterSpecific = SaveSpecModes.Clear;
            _selectedSettings.PrinterName = _printerCombo.SelectedItem as string;
            _settingsInfoLabel.Text = Properties.Resources.GUIPrintSettingsDefault;
        }

        /// <summary>
        /// Printer settings browse requested.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void onPrinterSettingsBrowse(object sender, EventArgs e)
        {
            // The dialog works on the _selectedSettings object itself. Only OK switches the mode
            // to Save, so the edited settings are written to the registry at close.
            var dlg = new PrintDialog();
            dlg.PrinterSettings = _selectedSettings;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                _savePrinterSpecific = SaveSpecModes.Save;
            }
        }

        /// <summary>
        /// Check buttons avaliability on form conditions.
        /// </summary>
        private void checkPrintButtonsState()
        {
            bool singleSelectPrintable = false;
            bool anyPrintable = false;
            bool templatesSelected = false;
            // With no printer selected, the template browse buttons are disabled and all three
            // flags stay false, which disables printing and rotation.
            if (!(_printerCombo.SelectedItem is string))
            {
                _frontTemplateBrowseButton.Enabled = false;
                _backTemplateBrowseButton.Enabled = false;
            }
            else
            {
                // Templates count as selected when a front template exists and, in duplex mode, a
                // back template exists too.
                if (!string.IsNullOrWhiteSpace(_selectedFrontTemplate) &&
                    (!duplexMode || !string.IsNullOrWhiteSpace(_selectedBackTemplate)))
                {
                    templatesSelected = true;
                    // anyPrintable is set at the first unprinted row. The loop stops at the
                    // selected unprinted row, since both flags are then final. For example, with
                    // rows [printed, unprinted, selected unprinted], anyPrintable is set at row 1
                    // and the loop breaks at row 2.
                    foreach (PrintTemplateListItem i in _personsList.Items)
                    {
                        if (!i.Printed)
                        {
                            if (!anyPrintable)
                            {
                                anyPrintable = true;
                            }

                            if (i.Selected && !singleSelectPrintable)
                            {
                                singleSelectPrintable = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (singleSelectPrintable)
            {
                _printButton.Enabled = true;
            }
            else
            {
                _printButton.Enabled = false;
            }

            if (anyPrintable)
            {
                _printAllButton.Enabled = true;
            }
            else
            {
                _printAllButton.Enabled = false;
            }

            // Rotation can only be changed while usable templates are loaded.
            _angleRotateCombo.Enabled = templatesSelected;
        }

        /// <summary>
        /// Custom form load event.
        /// </summary>
        /// <param name="e">Arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises the Load event first. The front template is loaded before the
            // back one because the back check passes the front template text to Setup.
            base.OnLoad(e);
            manageTemplate(false, false);
            manageTemplate(true, false);
            checkPrintButtonsState();
        }

        /// <summary>
        /// Custom front template browse event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void onFrontTemplateBrowse(object sender, EventArgs e)
        {
            // Browsing replaces the front template and then recomputes the buttons, since a front
            // template is required for printing.
            manageTemplate(false, true);
            checkPrintButtonsState();
        }

        /// <summary>
        /// Custom back template browse event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void onBackTemplateBrowse(object sender, EventArgs e)
        {
            // The buttons are recomputed because in duplex mode printing also depends on the back
            // template.
            manageTemplate(true, true);
            checkPrintButtonsState();
        }

        /// <summary>
        /// Custom angle select combo box selection changed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void onAngleRotateChanged(object sender, EventArgs e)
        {
            // A new angle redraws the open preview without a forced refresh.
            updatePreview(false);
        }

        /// <summary>
        /// Custom forced duplex select checkbox check state changed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void onForcedDuplexChanged(object sender, EventArgs e)
        {
            // Toggling forced duplex changes whether a back template is required, so the buttons
            // are recomputed after the preview is refreshed.
            updatePreview(true);
            checkPrintButtonsState();
        }

        /// <summary>
        /// Custom print action event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments.</param>
        private void onPrint(object sender, EventArgs e)
        {
            // Prints only the single selected row, and skips it if it is already marked printed.
            // The row is marked before printing.
            if (_personsList.SelectedItems.Count != 1)
            {
                return;
            }

            var item = _personsList.SelectedItems[0] as PrintTemplateListItem;
            if (item.Printed)
            {
                return;
            }

            item.MarkPrinted();
            printPersons(new List<Person> { item.Person });
            // Selection moves to the next unprinted row after the printed one, wrapping around to
            // the start. For example, with five rows, printing row 3 while rows 1 and 4 are
            // unprinted selects row 4.
            for (int i = item.Index + 1; i < _personsList.Items.Count; i++)
            {
                var testItem = _personsList.Items[i] as PrintTemplateListItem;
                if (!testItem.Printed)
                {
                    testItem.Selected = true;
                    return;
                }
            }

            for (int i = 0; i < item.Index; i++)
            {
                var testItem = _personsList.Items[i] as PrintTemplateListItem;
                if (!testItem.Printed)
                {
                    testItem.Selected = true;
                    return;
                }
            }

            // Reached only when no unprinted row remains anywhere, so the buttons are recomputed.
            checkPrintButtonsState();
        }

        /// <summary>
        /// Update preview form.
        /// </summary>
        /// <param name="resfresh">Refresh preview.</param>
        private void updatePreview(bool resfresh)
        {
            // The preview is rebuilt only while it is visible and exactly one row is selected. Its
            // duplex flag also requires a back template to be present.
            if (_previewForm.Visible)
            {
                if (_personsList.SelectedItems.Count == 1)
                {
                    _previewForm.Setup(
                            _selectedFrontTemplate,
                            _selectedBackTemplate,
                            (int)_angleRotateCombo.SelectedItem,
                            selectedPerson,
                            !string.IsNullOrWhiteSpace(_selectedBackTemplate) && duplexMode,
                            resfresh);
                }
            }
        }

        /// <summary>
        /// Mouse-up is the hook for selection changes, keeping the preview and buttons in step with
        /// the clicked row.
        /// </summary>
        private void onPersonsListMouseUp(object sender, MouseEventArgs e)
        {
            updatePreview(false);
            checkPrintButtonsState();
        }

        /// <summary>
        /// Double-clicking shows the hidden preview with a forced refresh, or redraws an already
        /// visible one without forcing.
        /// </summary>
        private void onPersonsDoubleClick(object sender, MouseEventArgs e)
        {
            /// Change preview show state
            if (!_previewForm.Visible)
            {
                // The position is computed only before the preview's first display, while its
                // handle does not exist yet; later displays keep the previous location.
                if (!_previewForm.IsHandleCreated)
                {
                    var screen = Screen.FromControl(this);
                    int layoutX;
                    // If this form's center is in the right half of its screen, the preview goes
                    // to the left of the form, otherwise to the right. For example, on a screen at
                    // X 0 and width 1920, a form at X 1200 with width 395 has its center at 1397,
                    // which is at least 960, so layoutX = 1200 − preview width.
                    if (Location.X + Size.Width / 2 - screen.Bounds.X >= screen.Bounds.Width / 2)
                    {
                        layoutX = Location.X - _previewForm.Width;
                    }
                    else
                    {
                        layoutX = Location.X + Width;
                    }

                    _previewForm.Location = new System.Drawing.Point(layoutX, Location.Y);
                }

                _previewForm.Visible = true;
                updatePreview(true);
            }
            else { updatePreview(false); }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The preview is finished and disposed along with this form. Setting the field to null
            // stops a second close from disposing it again.
            if (_previewForm != null)
            {
                _previewForm.FinalClosing();
                _previewForm.Dispose();
                _previewForm = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer-created component container, if any, before the base disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code, automatically generated by designer

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _frontTemplateCombo;
        private System.Windows.Forms.Button _frontTemplateBrowseButton;
        private System.Windows.Forms.ComboBox _printerCombo;
        private System.Windows.Forms.Button _printerSettingsBrowseButton;
        private System.Windows.Forms.Button _printButton;
        private System.Windows.Forms.Button _printAllButton;
        private System.Windows.Forms.ComboBox _angleRotateCombo;
        private System.Windows.Forms.Button _backTemplateBrowseButton;
        private System.Windows.Forms.Label _backTemplateCombo;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label _printerLabel;
        private System.Windows.Forms.Label _frontTemplateLabel;
        private System.Windows.Forms.Label _backTemplateLabel;
        private System.Windows.Forms.Label _rotateLabel;
        private System.Windows.Forms.ListView _personsList;
        private System.Windows.Forms.ColumnHeader FIOColumn;
        private System.Windows.Forms.ColumnHeader stateColumn;
        private System.Windows.Forms.Label _settingsInfoLabel;
        private System.Windows.Forms.CheckBox _forcedDuplexCheck;

        /// <summary>
        /// Builds the controls inside a five-column TableLayoutPanel. The two template "combo"
        /// fields are bordered Labels that show a file name or status caption, and the persons list
        /// allows only one selected row.
        /// </summary>
        private void InitializeComponent()
        {
            _frontTemplateCombo = new System.Windows.Forms.Label();
            _frontTemplateBrowseButton = new AM.GUI.Theme.ColorizedButton();
            _printerCombo = new System.Windows.Forms.ComboBox();
            _printerSettingsBrowseButton = new AM.GUI.Theme.ColorizedButton();
            _printButton = new AM.GUI.Theme.ColorizedButton();
            _printAllButton = new AM.GUI.Theme.ColorizedButton();
            _angleRotateCombo = new System.Windows.Forms.ComboBox();
            _backTemplateBrowseButton = new AM.GUI.Theme.ColorizedButton();
            _backTemplateCombo = new System.Windows.Forms.Label();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            _printerLabel = new System.Windows.Forms.Label();
            _frontTemplateLabel = new System.Windows.Forms.Label();
            _backTemplateLabel = new System.Windows.Forms.Label();
            _rotateLabel = new System.Windows.Forms.Label();
            _personsList = new AM.GUI.Theme.ColorizedListView();
            FIOColumn = new System.Windows.Forms.ColumnHeader();
            stateColumn = new System.Windows.Forms.ColumnHeader();
            _settingsInfoLabel = new System.Windows.Forms.Label();
            _forcedDuplexCheck = new System.Windows.Forms.CheckBox();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // _frontTemplateCombo
            // 
            _frontTemplateCombo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tableLayoutPanel1.SetColumnSpan(_frontTemplateCombo, 3);
            _frontTemplateCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            _frontTemplateCombo.Location = new System.Drawing.Point(132, 49);
            _frontTemplateCombo.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            _frontTemplateCombo.Name = "_frontTemplateCombo";
            _frontTemplateCombo.Size = new System.Drawing.Size(239, 22);
            _frontTemplateCombo.TabIndex = 1;
            _frontTemplateCombo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _frontTemplateBrowseButton
            // 
            _frontTemplateBrowseButton.Dock = System.Windows.Forms.DockStyle.Fill;
            _frontTemplateBrowseButton.Location = new System.Drawing.Point(371, 48);
            _frontTemplateBrowseButton.Margin = new System.Windows.Forms.Padding(0);
            _frontTemplateBrowseButton.Name = "_frontTemplateBrowseButton";
            _frontTemplateBrowseButton.Size = new System.Drawing.Size(24, 24);
            _frontTemplateBrowseButton.TabIndex = 2;
            _frontTemplateBrowseButton.Text = "...";
            _frontTemplateBrowseButton.UseVisualStyleBackColor = true;
            // 
            // _printerCombo
            // 
            tableLayoutPanel1.SetColumnSpan(_printerCombo, 3);
            _printerCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            _printerCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _printerCombo.FormattingEnabled = true;
            _printerCombo.Location = new System.Drawing.Point(132, 2);
            _printerCombo.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            _printerCombo.Name = "_printerCombo";
            _printerCombo.Size = new System.Drawing.Size(239, 21);
            _printerCombo.TabIndex = 7;
            // 
            // _printerSettingsBrowseButton
            // 
            _printerSettingsBrowseButton.Dock = System.Windows.Forms.DockStyle.Fill;
            _printerSettingsBrowseButton.Location = new System.Drawing.Point(371, 0);
            _printerSettingsBrowseButton.Margin = new System.Windows.Forms.Padding(0);
            _printerSettingsBrowseButton.Name = "_printerSettingsBrowseButton";
            _printerSettingsBrowseButton.Size = new System.Drawing.Size(24, 24);
            _printerSettingsBrowseButton.TabIndex = 8;
            _printerSettingsBrowseButton.Text = "...";
            _printerSettingsBrowseButton.UseVisualStyleBackColor = true;
            // 
            // _printButton
            // 
            _printButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            tableLayoutPanel1.SetColumnSpan(_printButton, 2);
            _printButton.Dock = System.Windows.Forms.DockStyle.Fill;
            _printButton.Image = Properties.Resources.print_image;
            _printButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _printButton.Location = new System.Drawing.Point(275, 381);
            _printButton.Margin = new System.Windows.Forms.Padding(0);
            _printButton.Name = "_printButton";
            _printButton.Size = new System.Drawing.Size(120, 24);
            _printButton.TabIndex = 9;
            _printButton.Text = Properties.Resources.GUIPrintButtonCaption;
            _printButton.UseVisualStyleBackColor = true;
            // 
            // _printAllButton
            // 
            _printAllButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            _printAllButton.Dock = System.Windows.Forms.DockStyle.Fill;
            _printAllButton.Image = Properties.Resources.print_image;
            _printAllButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            _printAllButton.Location = new System.Drawing.Point(155, 381);
            _printAllButton.Margin = new System.Windows.Forms.Padding(0);
            _printAllButton.Name = "_printAllButton";
            _printAllButton.Size = new System.Drawing.Size(120, 24);
            _printAllButton.TabIndex = 12;
            _printAllButton.Text = Properties.Resources.GUIPrintAllButtonCaption;
            _printAllButton.UseVisualStyleBackColor = true;
            // 
            // _angleRotateCombo
            // 
            _angleRotateCombo.AllowDrop = true;
            tableLayoutPanel1.SetColumnSpan(_angleRotateCombo, 3);
            _angleRotateCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            _angleRotateCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _angleRotateCombo.FormattingEnabled = true;
            _angleRotateCombo.Location = new System.Drawing.Point(132, 98);
            _angleRotateCombo.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            _angleRotateCombo.Name = "_angleRotateCombo";
            _angleRotateCombo.Size = new System.Drawing.Size(239, 21);
            _angleRotateCombo.TabIndex = 14;
            // 
            // _backTemplateBrowseButton
            // 
            _backTemplateBrowseButton.Dock = System.Windows.Forms.DockStyle.Fill;
            _backTemplateBrowseButton.Location = new System.Drawing.Point(371, 72);
            _backTemplateBrowseButton.Margin = new System.Windows.Forms.Padding(0);
            _backTemplateBrowseButton.Name = "_backTemplateBrowseButton";
            _backTemplateBrowseButton.Size = new System.Drawing.Size(24, 24);
            _backTemplateBrowseButton.TabIndex = 16;
            _backTemplateBrowseButton.Text = "...";
            _backTemplateBrowseButton.UseVisualStyleBackColor = true;
            // 
            // _backTemplateCombo
            // 
            _backTemplateCombo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tableLayoutPanel1.SetColumnSpan(_backTemplateCombo, 3);
            _backTemplateCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            _backTemplateCombo.Location = new System.Drawing.Point(132, 73);
            _backTemplateCombo.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            _backTemplateCombo.Name = "_backTemplateCombo";
            _backTemplateCombo.Size = new System.Drawing.Size(239, 22);
            _backTemplateCombo.TabIndex = 15;
            _backTemplateCombo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 5;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 132F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 96F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.Controls.Add(_printerLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(_angleRotateCombo, 1, 4);
            tableLayoutPanel1.Controls.Add(_backTemplateCombo, 1, 3);
            tableLayoutPanel1.Controls.Add(_backTemplateBrowseButton, 4, 3);
            tableLayoutPanel1.Controls.Add(_frontTemplateLabel, 0, 2);
            tableLayoutPanel1.Controls.Add(_backTemplateLabel, 0, 3);
            tableLayoutPanel1.Controls.Add(_rotateLabel, 0, 4);
            tableLayoutPanel1.Controls.Add(_printerSettingsBrowseButton, 4, 0);
            tableLayoutPanel1.Controls.Add(_frontTemplateBrowseButton, 4, 2);
            tableLayoutPanel1.Controls.Add(_printerCombo, 1, 0);
            tableLayoutPanel1.Controls.Add(_frontTemplateCombo, 1, 2);
            tableLayoutPanel1.Controls.Add(_personsList, 0, 5);
            tableLayoutPanel1.Controls.Add(_printButton, 3, 6);
            tableLayoutPanel1.Controls.Add(_printAllButton, 2, 6);
            tableLayoutPanel1.Controls.Add(_settingsInfoLabel, 1, 1);
            tableLayoutPanel1.Controls.Add(_forcedDuplexCheck, 0, 6);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 7;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new System.Drawing.Size(395, 405);
            tableLayoutPanel1.TabIndex = 17;
            // 
            // _printerLabel
            // 
            _printerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _printerLabel.Location = new System.Drawing.Point(0, 0);
            _printerLabel.Margin = new System.Windows.Forms.Padding(0);
            _printerLabel.Name = "_printerLabel";
            _printerLabel.Size = new System.Drawing.Size(132, 24);
            _printerLabel.TabIndex = 14;
            _printerLabel.Text = Properties.Resources.GUIPrintPrinter;
            _printerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _frontTemplateLabel
            // 
            _frontTemplateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _frontTemplateLabel.Location = new System.Drawing.Point(0, 48);
            _frontTemplateLabel.Margin = new System.Windows.Forms.Padding(0);
            _frontTemplateLabel.Name = "_frontTemplateLabel";
            _frontTemplateLabel.Size = new System.Drawing.Size(132, 24);
            _frontTemplateLabel.TabIndex = 15;
            _frontTemplateLabel.Text = Properties.Resources.GUIPrintFrontTemplate;
            _frontTemplateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _backTemplateLabel
            // 
            _backTemplateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _backTemplateLabel.Location = new System.Drawing.Point(0, 72);
            _backTemplateLabel.Margin = new System.Windows.Forms.Padding(0);
            _backTemplateLabel.Name = "_backTemplateLabel";
            _backTemplateLabel.Size = new System.Drawing.Size(132, 24);
            _backTemplateLabel.TabIndex = 16;
            _backTemplateLabel.Text = Properties.Resources.GUIPrintBackTemplate;
            _backTemplateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _rotateLabel
            // 
            _rotateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _rotateLabel.Location = new System.Drawing.Point(0, 96);
            _rotateLabel.Margin = new System.Windows.Forms.Padding(0);
            _rotateLabel.Name = "_rotateLabel";
            _rotateLabel.Size = new System.Drawing.Size(132, 24);
            _rotateLabel.TabIndex = 17;
            _rotateLabel.Text = Properties.Resources.GUIPrintTemplateRotateBy;
            _rotateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _personsList
            // 
            _personsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { FIOColumn, stateColumn });
            tableLayoutPanel1.SetColumnSpan(_personsList, 5);
            _personsList.Dock = System.Windows.Forms.DockStyle.Fill;
            _personsList.FullRowSelect = true;
            _personsList.GridLines = true;
            _personsList.HideSelection = false;
            _personsList.Location = new System.Drawing.Point(2, 122);
            _personsList.Margin = new System.Windows.Forms.Padding(2);
            _personsList.MultiSelect = false;
            _personsList.Name = "_personsList";
            _personsList.Size = new System.Drawing.Size(391, 257);
            _personsList.TabIndex = 18;
            _personsList.UseCompatibleStateImageBehavior = false;
            _personsList.View = System.Windows.Forms.View.Details;
            // 
            // FIOColumn
            // 
            FIOColumn.Text = Properties.Resources.GUIPersonViewMainColumnName;
            FIOColumn.Width = 245;
            // 
            // stateColumn
            // 
            stateColumn.Text = Properties.Resources.GUIPrintState;
            stateColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            stateColumn.Width = 121;
            // 
            // _settingsInfoLabel
            // 
            _settingsInfoLabel.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(_settingsInfoLabel, 4);
            _settingsInfoLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _settingsInfoLabel.Location = new System.Drawing.Point(135, 24);
            _settingsInfoLabel.Name = "_settingsInfoLabel";
            _settingsInfoLabel.Size = new System.Drawing.Size(257, 24);
            _settingsInfoLabel.TabIndex = 19;
            _settingsInfoLabel.Text = "?";
            _settingsInfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _forcedDuplexCheck
            // 
            _forcedDuplexCheck.AutoSize = true;
            tableLayoutPanel1.SetColumnSpan(_forcedDuplexCheck, 2);
            _forcedDuplexCheck.Dock = System.Windows.Forms.DockStyle.Fill;
            _forcedDuplexCheck.Location = new System.Drawing.Point(3, 384);
            _forcedDuplexCheck.Name = "_forcedDuplexCheck";
            _forcedDuplexCheck.Size = new System.Drawing.Size(149, 18);
            _forcedDuplexCheck.TabIndex = 20;
            _forcedDuplexCheck.Text = Properties.Resources.GUIPrintForcedDuplex;
            _forcedDuplexCheck.UseVisualStyleBackColor = true;
            // 
            // PrintManagerForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(395, 405);
            Controls.Add(tableLayoutPanel1);
            Icon = Properties.Resources.printer;
            Name = "PrintManagerForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = Properties.Resources.GUIPrintManagerFormCaption;
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}

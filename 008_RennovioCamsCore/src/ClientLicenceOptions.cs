/*
 * A Windows Forms user control for viewing and editing a client licence. It covers the trial flag
 * and expiry, the maintenance expiry, the permission level, the local-only flag and the server
 * connection limit, and it shows the client ID, dongle ID and super-client marker as read-only.
 * Apart from the dongle ID, every value lives in its control, and the properties read and write
 * those controls directly. Callers fill the control through PopulateWithLicence or the setters,
 * read it back through the getters, and can call DisplayMode to lock it for viewing. Two event
 * handlers keep dependent controls in step: the permission choice drives the local-only box, and
 * the trial box shows or hides the expiry picker.
 */
using System;
using System.Windows.Forms;

namespace Rennovio.Cams.Core
{
    public class ClientLicenceOptions : UserControl
    {
        /// <summary>
        /// Holds designer components; Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private CheckBox LocalOnlyCheckBox;
        private Label ControlLabel;
        private ComboBox ControlComboBox;
        private GroupBox ClientSettingsGroupBox;
        private GroupBox GlobalLicenceOptionsGroupBox;
        private CheckBox TrialCheckBox;
        private DateTimePicker MaintenanceExpiryDateTimePicker;
        private Label MaintenanceExpiryLabel;
        private DateTimePicker TrialExpiryDateTime;
        private Label TrialExpiryDateLabel;
        private TableLayoutPanel GlobalTableLayoutPanel;
        private Panel MaintenanceExpiryPanel;
        private Panel TrialExpiryPanel;
        private Panel TrialSummaryPanel;
        private Label TrialSummaryLabel;
        private TableLayoutPanel ClientLicenceTableLayoutPanel;
        private Label label1;
        private NumericUpDown MaxServerConnectionsNumericUpDown;
        private Panel IdPanel;
        private Label ClientIdValueLabel;
        private Label ClientIdLabel;
        private Panel DonglePanel;
        private Label DongleIdLabel;
        private Label DongleIdValueLabel;
        private Panel TrialPanel;
        private Panel SuperClientPanel;
        private Label SuperClientLabel;

        #region Properties

        public bool IsTrial
        {
            get
            {
                return TrialCheckBox.Checked;
            }
            set
            {
                TrialCheckBox.Checked = value;
            }
        }

        public DateTime MaintenanceContractExpiry
        {
            get
            {
                return MaintenanceExpiryDateTimePicker.Value;
            }
            set
            {
                MaintenanceExpiryDateTimePicker.Value = value;
            }
        }

        public DateTime TrialExpiryDate
        {
            get
            {
                return TrialExpiryDateTime.Value;
            }
            set
            {
                TrialExpiryDateTime.Value = value;
            }
        }

        public bool LocalConnection
        {
            get
            {
                return LocalOnlyCheckBox.Checked;
            }
            set
            {
                LocalOnlyCheckBox.Checked = value;
            }
        }

        /// <summary>
        /// The designer limits the spinner to 1 through 10, so the getter's Convert.ToByte always
        /// fits. The setter throws for a byte outside that range.
        /// </summary>
        public byte MaxServerConnections
        {
            get
            {
                return Convert.ToByte(MaxServerConnectionsNumericUpDown.Value);
            }
            set
            {
                MaxServerConnectionsNumericUpDown.Value = value;
            }
        }

        /// <summary>
        /// The getter parses the selected combo text back to the enum, so it needs an item to be
        /// selected. The setter assumes the enum values run 1, 2, 3… in the same order as
        /// Enum.GetNames, which sorts by value; for example, a value of 1 selects index 0.
        /// </summary>
        public ClientPermission Permission
        {
            get
            {
                return (ClientPermission)Enum.Parse(typeof(ClientPermission), ControlComboBox.SelectedItem as string);
            }
            set
            {
                ControlComboBox.SelectedIndex = (int)value - 1;
            }
        }

        /// <summary>
        /// Write-only: the GUID is shown only as upper-case text.
        /// </summary>
        public Guid ClientId
        {
            set
            {
                ClientIdValueLabel.Text = value.ToString().ToUpperInvariant();
            }
        }

        /// <summary>
        /// Kept as a field because the label only holds formatted text; DisplayMode compares it
        /// with CamsId.NotSet to decide whether to show the dongle row.
        /// </summary>
        private long dongleId = CamsId.NotSet;

        public long DongleId
        {
            get
            {
                return dongleId;
            }
            set
            {
                dongleId = value;
                DongleIdValueLabel.Text = dongleId.ToString(DatabaseCulture.Culture);
            }
        }

        public bool SuperClient
        {
            set
            {
                SuperClientPanel.Visible = value;
            }
        }

        #endregion Properties

        #region Data members

        /// <summary>
        /// Offsets from the current UTC time that ResetDates uses for the trial and maintenance
        /// pickers.
        /// </summary>
        private int DefaultTrialDays = 30;
        private int DefaultMaintenanceYears = 2;

        #endregion Data members

        public ClientLicenceOptions()
        {
            InitializeComponent();
            string[] permissionNames = Enum.GetNames(typeof(ClientPermission));

            ControlComboBox.BeginUpdate();
            for (int i = 0; i < permissionNames.Length; ++i)
            {
                ControlComboBox.Items.Add(permissionNames[i]);
            }
            // Selects the third name in enum value order. This raises SelectedIndexChanged, which
            // sets the local-only box to match.
            ControlComboBox.SelectedIndex = 2;
            ControlComboBox.EndUpdate();
            ResetDates();
        }

        /// <summary>
        /// Clearing the trial box raises CheckedChanged, which hides the trial expiry row.
        /// Permission and server count keep their current values.
        /// </summary>
        public void Reset()
        {
            TrialCheckBox.Checked = false;
            LocalOnlyCheckBox.Checked = false;
            SuperClient = false;
            ResetDates();
        }

        /// <summary>
        /// Call this after populating. The summary text is built from the picker values at this
        /// moment, and a later change to IsTrial would re-show the trial expiry row through
        /// CheckedChanged.
        /// </summary>
        public void DisplayMode()
        {
            EnableFields(false);
            if (TrialCheckBox.Checked)
            {
                TrialSummaryLabel.Text = "Trial Licence. Expires " + TrialExpiryDateTime.Value.ToShortDateString();
                TrialSummaryPanel.Visible = true;
            }
            else
            {
                TrialSummaryLabel.Text = "Permanent licence";
                TrialSummaryPanel.Visible = true;
            }
            IdPanel.Visible = true;

            //don't display active trial details when opened in display mode, since they can not be edited
            TrialExpiryPanel.Visible = false;
            TrialPanel.Visible = false;

            // The dongle row stays in whatever visibility state it already had unless an ID has
            // been set.
            if (DongleId != CamsId.NotSet)
            {
                DonglePanel.Visible = true;
            }
        }

        /// <summary>
        /// Trial forces local-only on, while Viewer and Full clear it. Any other permission leaves
        /// the box unchanged, and the box stays editable afterwards.
        /// </summary>
        private void ControlComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox == null)
            {
                return;
            }
            // Index -1 means the selection was cleared, so there is no text to parse.
            if (comboBox.SelectedIndex == -1)
            {
                return;
            }

            ClientPermission selected = (ClientPermission)Enum.Parse(typeof(ClientPermission), ControlComboBox.SelectedItem as string);
            switch (selected)
            {
                case ClientPermission.Trial: LocalOnlyCheckBox.Checked = true; break;
                case ClientPermission.Viewer: LocalOnlyCheckBox.Checked = false; break;
                case ClientPermission.Full: LocalOnlyCheckBox.Checked = false; break;
            }
        }

        #region Populate dialog data from structures

        /// <summary>
        /// The order matters: setting Permission fires SelectedIndexChanged, which overwrites the
        /// local-only box. Assigning licence.IsLocal afterwards keeps the stored value.
        /// </summary>
        public void PopulateWithLicence(ClientLicenceInfo licence)
        {
            TrialCheckBox.Checked = licence.IsTrial;
            MaintenanceExpiryDateTimePicker.Value = licence.MaintenanceContractExpiry;
            Permission = licence.Permission;
            LocalOnlyCheckBox.Checked = licence.IsLocal;
            TrialExpiryDateTime.Value = licence.TrialExpiry;
            MaxServerConnectionsNumericUpDown.Value = licence.MaxServers;
            ClientId = licence.RegInfo.Id;

            // Only a licence with a dongle can show the super-client marker; otherwise the dongle
            // label reads -1 and the marker is hidden.
            if (licence.RegInfo.DongleId != CamsId.NotSet)
            {
                DongleId = licence.RegInfo.DongleId;
                SuperClient = licence.RegInfo.SuperClient;
            }
            else
            {
                DongleId = -1;
                SuperClient = false;
            }
        }

        #endregion

        #region Form event handlers

        /// <summary>
        /// Only the trial expiry row reacts; the trial expiry picker keeps its value while hidden.
        /// </summary>
        private void TrialCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null)
            {
                return;
            }
            TrialExpiryPanel.Visible = checkBox.Checked;
        }

        #endregion Form event handlers

        #region Utilities

        /// <summary>
        /// Only the editable inputs are switched; panel visibility is left as it is.
        /// </summary>
        public void EnableFields(bool enable)
        {
            TrialCheckBox.Enabled = enable;
            TrialExpiryDateTime.Enabled = enable;
            MaintenanceExpiryDateTimePicker.Enabled = enable;
            ControlComboBox.Enabled = enable;
            LocalOnlyCheckBox.Enabled = enable;
            MaxServerConnectionsNumericUpDown.Enabled = enable;
        }

        private void ResetDates()
        {
            // For example, when run at noon UTC on day D, the trial expiry becomes noon on D+30
            // and the maintenance expiry the same day two years later.
            TrialExpiryDateTime.Value = DateTime.UtcNow.AddDays(DefaultTrialDays);
            MaintenanceExpiryDateTimePicker.Value = DateTime.UtcNow.AddYears(DefaultMaintenanceYears);
        }

        #endregion Utilities

        #region Dispose

        /// <summary>
        /// Frees the designer container before the base control disposes its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.LocalOnlyCheckBox = new System.Windows.Forms.CheckBox();
            this.ControlLabel = new System.Windows.Forms.Label();
            this.ControlComboBox = new System.Windows.Forms.ComboBox();
            this.ClientSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.MaxServerConnectionsNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.GlobalLicenceOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.GlobalTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.TrialPanel = new System.Windows.Forms.Panel();
            this.TrialCheckBox = new System.Windows.Forms.CheckBox();
            this.TrialSummaryPanel = new System.Windows.Forms.Panel();
            this.TrialSummaryLabel = new System.Windows.Forms.Label();
            this.MaintenanceExpiryPanel = new System.Windows.Forms.Panel();
            this.MaintenanceExpiryDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.MaintenanceExpiryLabel = new System.Windows.Forms.Label();
            this.TrialExpiryPanel = new System.Windows.Forms.Panel();
            this.TrialExpiryDateLabel = new System.Windows.Forms.Label();
            this.TrialExpiryDateTime = new System.Windows.Forms.DateTimePicker();
            this.IdPanel = new System.Windows.Forms.Panel();
            this.ClientIdValueLabel = new System.Windows.Forms.Label();
            this.ClientIdLabel = new System.Windows.Forms.Label();
            this.DonglePanel = new System.Windows.Forms.Panel();
            this.DongleIdValueLabel = new System.Windows.Forms.Label();
            this.DongleIdLabel = new System.Windows.Forms.Label();
            this.SuperClientPanel = new System.Windows.Forms.Panel();
            this.SuperClientLabel = new System.Windows.Forms.Label();
            this.ClientLicenceTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ClientSettingsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxServerConnectionsNumericUpDown)).BeginInit();
            this.GlobalLicenceOptionsGroupBox.SuspendLayout();
            this.GlobalTableLayoutPanel.SuspendLayout();
            this.TrialPanel.SuspendLayout();
            this.TrialSummaryPanel.SuspendLayout();
            this.MaintenanceExpiryPanel.SuspendLayout();
            this.TrialExpiryPanel.SuspendLayout();
            this.IdPanel.SuspendLayout();
            this.DonglePanel.SuspendLayout();
            this.SuperClientPanel.SuspendLayout();
            this.ClientLicenceTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // LocalOnlyCheckBox
            // 
            this.LocalOnlyCheckBox.AutoSize = true;
            this.LocalOnlyCheckBox.Location = new System.Drawing.Point(9, 45);
            this.LocalOnlyCheckBox.Name = "LocalOnlyCheckBox";
            this.LocalOnlyCheckBox.Size = new System.Drawing.Size(133, 17);
            this.LocalOnlyCheckBox.TabIndex = 7;
            this.LocalOnlyCheckBox.Text = "Local Connection Only";
            this.LocalOnlyCheckBox.UseVisualStyleBackColor = true;
            // 
            // ControlLabel
            // 
            this.ControlLabel.AutoSize = true;
            this.ControlLabel.Location = new System.Drawing.Point(3, 22);
            this.ControlLabel.Name = "ControlLabel";
            this.ControlLabel.Size = new System.Drawing.Size(43, 13);
            this.ControlLabel.TabIndex = 14;
            this.ControlLabel.Text = "Control:";
            // 
            // ControlComboBox
            // 
            this.ControlComboBox.FormattingEnabled = true;
            this.ControlComboBox.Location = new System.Drawing.Point(55, 18);
            this.ControlComboBox.Name = "ControlComboBox";
            this.ControlComboBox.Size = new System.Drawing.Size(83, 21);
            this.ControlComboBox.TabIndex = 13;
            this.ControlComboBox.SelectedIndexChanged += new System.EventHandler(this.ControlComboBox_SelectedIndexChanged);
            // 
            // ClientSettingsGroupBox
            // 
            this.ClientSettingsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ClientSettingsGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSettingsGroupBox.Controls.Add(this.label1);
            this.ClientSettingsGroupBox.Controls.Add(this.MaxServerConnectionsNumericUpDown);
            this.ClientSettingsGroupBox.Controls.Add(this.LocalOnlyCheckBox);
            this.ClientSettingsGroupBox.Controls.Add(this.ControlLabel);
            this.ClientSettingsGroupBox.Controls.Add(this.ControlComboBox);
            this.ClientSettingsGroupBox.Location = new System.Drawing.Point(0, 148);
            this.ClientSettingsGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.ClientSettingsGroupBox.Name = "ClientSettingsGroupBox";
            this.ClientSettingsGroupBox.Padding = new System.Windows.Forms.Padding(0);
            this.ClientSettingsGroupBox.Size = new System.Drawing.Size(238, 92);
            this.ClientSettingsGroupBox.TabIndex = 16;
            this.ClientSettingsGroupBox.TabStop = false;
            this.ClientSettingsGroupBox.Text = "Client settings";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 70);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(126, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "Max Server Connections:";
            // 
            // MaxServerConnectionsNumericUpDown
            // 
            this.MaxServerConnectionsNumericUpDown.Location = new System.Drawing.Point(147, 68);
            this.MaxServerConnectionsNumericUpDown.Margin = new System.Windows.Forms.Padding(1);
            this.MaxServerConnectionsNumericUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.MaxServerConnectionsNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.MaxServerConnectionsNumericUpDown.Name = "MaxServerConnectionsNumericUpDown";
            this.MaxServerConnectionsNumericUpDown.Size = new System.Drawing.Size(40, 20);
            this.MaxServerConnectionsNumericUpDown.TabIndex = 15;
            this.MaxServerConnectionsNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // GlobalLicenceOptionsGroupBox
            // 
            this.GlobalLicenceOptionsGroupBox.AutoSize = true;
            this.GlobalLicenceOptionsGroupBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.GlobalLicenceOptionsGroupBox.Controls.Add(this.GlobalTableLayoutPanel);
            this.GlobalLicenceOptionsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GlobalLicenceOptionsGroupBox.Location = new System.Drawing.Point(0, 0);
            this.GlobalLicenceOptionsGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.GlobalLicenceOptionsGroupBox.Name = "GlobalLicenceOptionsGroupBox";
            this.GlobalLicenceOptionsGroupBox.Padding = new System.Windows.Forms.Padding(1);
            this.GlobalLicenceOptionsGroupBox.Size = new System.Drawing.Size(238, 148);
            this.GlobalLicenceOptionsGroupBox.TabIndex = 17;
            this.GlobalLicenceOptionsGroupBox.TabStop = false;
            this.GlobalLicenceOptionsGroupBox.Text = "Global Licence Options";
            // 
            // GlobalTableLayoutPanel
            // 
            this.GlobalTableLayoutPanel.AutoSize = true;
            this.GlobalTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.GlobalTableLayoutPanel.ColumnCount = 1;
            this.GlobalTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.GlobalTableLayoutPanel.Controls.Add(this.TrialPanel, 0, 1);
            this.GlobalTableLayoutPanel.Controls.Add(this.TrialSummaryPanel, 0, 0);
            this.GlobalTableLayoutPanel.Controls.Add(this.MaintenanceExpiryPanel, 0, 3);
            this.GlobalTableLayoutPanel.Controls.Add(this.TrialExpiryPanel, 0, 2);
            this.GlobalTableLayoutPanel.Controls.Add(this.IdPanel, 0, 4);
            this.GlobalTableLayoutPanel.Controls.Add(this.DonglePanel, 0, 5);
            this.GlobalTableLayoutPanel.Controls.Add(this.SuperClientPanel, 0, 6);
            this.GlobalTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GlobalTableLayoutPanel.Location = new System.Drawing.Point(1, 14);
            this.GlobalTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.GlobalTableLayoutPanel.Name = "GlobalTableLayoutPanel";
            this.GlobalTableLayoutPanel.RowCount = 7;
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.GlobalTableLayoutPanel.Size = new System.Drawing.Size(236, 133);
            this.GlobalTableLayoutPanel.TabIndex = 18;
            // 
            // TrialPanel
            // 
            this.TrialPanel.AutoSize = true;
            this.TrialPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TrialPanel.Controls.Add(this.TrialCheckBox);
            this.TrialPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TrialPanel.Location = new System.Drawing.Point(0, 16);
            this.TrialPanel.Margin = new System.Windows.Forms.Padding(0);
            this.TrialPanel.Name = "TrialPanel";
            this.TrialPanel.Size = new System.Drawing.Size(236, 20);
            this.TrialPanel.TabIndex = 17;
            // 
            // TrialCheckBox
            // 
            this.TrialCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TrialCheckBox.Location = new System.Drawing.Point(5, 0);
            this.TrialCheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.TrialCheckBox.Name = "TrialCheckBox";
            this.TrialCheckBox.Size = new System.Drawing.Size(120, 20);
            this.TrialCheckBox.TabIndex = 0;
            this.TrialCheckBox.Text = "Trial";
            this.TrialCheckBox.UseVisualStyleBackColor = true;
            this.TrialCheckBox.CheckedChanged += new System.EventHandler(this.TrialCheckBox_CheckedChanged);
            // 
            // TrialSummaryPanel
            // 
            this.TrialSummaryPanel.AutoSize = true;
            this.TrialSummaryPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TrialSummaryPanel.Controls.Add(this.TrialSummaryLabel);
            this.TrialSummaryPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TrialSummaryPanel.Location = new System.Drawing.Point(0, 0);
            this.TrialSummaryPanel.Margin = new System.Windows.Forms.Padding(0);
            this.TrialSummaryPanel.Name = "TrialSummaryPanel";
            this.TrialSummaryPanel.Size = new System.Drawing.Size(236, 16);
            this.TrialSummaryPanel.TabIndex = 19;
            this.TrialSummaryPanel.Visible = false;
            // 
            // TrialSummaryLabel
            // 
            this.TrialSummaryLabel.AutoSize = true;
            this.TrialSummaryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TrialSummaryLabel.ForeColor = System.Drawing.Color.Firebrick;
            this.TrialSummaryLabel.Location = new System.Drawing.Point(4, 0);
            this.TrialSummaryLabel.Margin = new System.Windows.Forms.Padding(0);
            this.TrialSummaryLabel.Name = "TrialSummaryLabel";
            this.TrialSummaryLabel.Size = new System.Drawing.Size(232, 16);
            this.TrialSummaryLabel.TabIndex = 0;
            this.TrialSummaryLabel.Text = "Trial licence. Expires 30/12/2009";
            // 
            // MaintenanceExpiryPanel
            // 
            this.MaintenanceExpiryPanel.AutoSize = true;
            this.MaintenanceExpiryPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.MaintenanceExpiryPanel.Controls.Add(this.MaintenanceExpiryDateTimePicker);
            this.MaintenanceExpiryPanel.Controls.Add(this.MaintenanceExpiryLabel);
            this.MaintenanceExpiryPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MaintenanceExpiryPanel.Location = new System.Drawing.Point(0, 56);
            this.MaintenanceExpiryPanel.Margin = new System.Windows.Forms.Padding(0);
            this.MaintenanceExpiryPanel.Name = "MaintenanceExpiryPanel";
            this.MaintenanceExpiryPanel.Size = new System.Drawing.Size(236, 20);
            this.MaintenanceExpiryPanel.TabIndex = 19;
            this.MaintenanceExpiryPanel.Visible = false;
            // 
            // MaintenanceExpiryDateTimePicker
            // 
            this.MaintenanceExpiryDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.MaintenanceExpiryDateTimePicker.Location = new System.Drawing.Point(111, 0);
            this.MaintenanceExpiryDateTimePicker.Margin = new System.Windows.Forms.Padding(0);
            this.MaintenanceExpiryDateTimePicker.Name = "MaintenanceExpiryDateTimePicker";
            this.MaintenanceExpiryDateTimePicker.Size = new System.Drawing.Size(95, 20);
            this.MaintenanceExpiryDateTimePicker.TabIndex = 5;
            // 
            // MaintenanceExpiryLabel
            // 
            this.MaintenanceExpiryLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaintenanceExpiryLabel.Location = new System.Drawing.Point(5, 4);
            this.MaintenanceExpiryLabel.Margin = new System.Windows.Forms.Padding(0);
            this.MaintenanceExpiryLabel.Name = "MaintenanceExpiryLabel";
            this.MaintenanceExpiryLabel.Size = new System.Drawing.Size(99, 15);
            this.MaintenanceExpiryLabel.TabIndex = 4;
            this.MaintenanceExpiryLabel.Text = "Maintenance expiry";
            // 
            // TrialExpiryPanel
            // 
            this.TrialExpiryPanel.AutoSize = true;
            this.TrialExpiryPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TrialExpiryPanel.Controls.Add(this.TrialExpiryDateLabel);
            this.TrialExpiryPanel.Controls.Add(this.TrialExpiryDateTime);
            this.TrialExpiryPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TrialExpiryPanel.Location = new System.Drawing.Point(0, 36);
            this.TrialExpiryPanel.Margin = new System.Windows.Forms.Padding(0);
            this.TrialExpiryPanel.Name = "TrialExpiryPanel";
            this.TrialExpiryPanel.Size = new System.Drawing.Size(236, 20);
            this.TrialExpiryPanel.TabIndex = 11;
            this.TrialExpiryPanel.Visible = false;
            // 
            // TrialExpiryDateLabel
            // 
            this.TrialExpiryDateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TrialExpiryDateLabel.Location = new System.Drawing.Point(5, 4);
            this.TrialExpiryDateLabel.Margin = new System.Windows.Forms.Padding(0);
            this.TrialExpiryDateLabel.Name = "TrialExpiryDateLabel";
            this.TrialExpiryDateLabel.Size = new System.Drawing.Size(99, 15);
            this.TrialExpiryDateLabel.TabIndex = 9;
            this.TrialExpiryDateLabel.Text = "Trial expiry";
            // 
            // TrialExpiryDateTime
            // 
            this.TrialExpiryDateTime.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.TrialExpiryDateTime.Location = new System.Drawing.Point(111, 0);
            this.TrialExpiryDateTime.Margin = new System.Windows.Forms.Padding(0);
            this.TrialExpiryDateTime.Name = "TrialExpiryDateTime";
            this.TrialExpiryDateTime.Size = new System.Drawing.Size(95, 20);
            this.TrialExpiryDateTime.TabIndex = 10;
            // 
            // IdPanel
            // 
            this.IdPanel.AutoSize = true;
            this.IdPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.IdPanel.Controls.Add(this.ClientIdValueLabel);
            this.IdPanel.Controls.Add(this.ClientIdLabel);
            this.IdPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.IdPanel.Location = new System.Drawing.Point(0, 76);
            this.IdPanel.Margin = new System.Windows.Forms.Padding(0);
            this.IdPanel.Name = "IdPanel";
            this.IdPanel.Size = new System.Drawing.Size(236, 19);
            this.IdPanel.TabIndex = 20;
            this.IdPanel.Visible = false;
            // 
            // ClientIdValueLabel
            // 
            this.ClientIdValueLabel.AutoSize = true;
            this.ClientIdValueLabel.Location = new System.Drawing.Point(77, 4);
            this.ClientIdValueLabel.Margin = new System.Windows.Forms.Padding(0);
            this.ClientIdValueLabel.Name = "ClientIdValueLabel";
            this.ClientIdValueLabel.Size = new System.Drawing.Size(43, 13);
            this.ClientIdValueLabel.TabIndex = 1;
            this.ClientIdValueLabel.Text = "000000";
            // 
            // ClientIdLabel
            // 
            this.ClientIdLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ClientIdLabel.Location = new System.Drawing.Point(5, 4);
            this.ClientIdLabel.Margin = new System.Windows.Forms.Padding(0);
            this.ClientIdLabel.Name = "ClientIdLabel";
            this.ClientIdLabel.Size = new System.Drawing.Size(50, 15);
            this.ClientIdLabel.TabIndex = 0;
            this.ClientIdLabel.Text = "Client ID";
            // 
            // DonglePanel
            // 
            this.DonglePanel.AutoSize = true;
            this.DonglePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DonglePanel.Controls.Add(this.DongleIdValueLabel);
            this.DonglePanel.Controls.Add(this.DongleIdLabel);
            this.DonglePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DonglePanel.Location = new System.Drawing.Point(0, 95);
            this.DonglePanel.Margin = new System.Windows.Forms.Padding(0);
            this.DonglePanel.Name = "DonglePanel";
            this.DonglePanel.Size = new System.Drawing.Size(236, 19);
            this.DonglePanel.TabIndex = 21;
            this.DonglePanel.Visible = false;
            // 
            // DongleIdValueLabel
            // 
            this.DongleIdValueLabel.AutoSize = true;
            this.DongleIdValueLabel.Location = new System.Drawing.Point(77, 4);
            this.DongleIdValueLabel.Margin = new System.Windows.Forms.Padding(0);
            this.DongleIdValueLabel.Name = "DongleIdValueLabel";
            this.DongleIdValueLabel.Size = new System.Drawing.Size(43, 13);
            this.DongleIdValueLabel.TabIndex = 2;
            this.DongleIdValueLabel.Text = "000000";
            // 
            // DongleIdLabel
            // 
            this.DongleIdLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DongleIdLabel.Location = new System.Drawing.Point(5, 4);
            this.DongleIdLabel.Margin = new System.Windows.Forms.Padding(0);
            this.DongleIdLabel.Name = "DongleIdLabel";
            this.DongleIdLabel.Size = new System.Drawing.Size(58, 15);
            this.DongleIdLabel.TabIndex = 2;
            this.DongleIdLabel.Text = "Dongle ID";
            // 
            // SuperClientPanel
            // 
            this.SuperClientPanel.AutoSize = true;
            this.SuperClientPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.SuperClientPanel.Controls.Add(this.SuperClientLabel);
            this.SuperClientPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SuperClientPanel.Location = new System.Drawing.Point(0, 114);
            this.SuperClientPanel.Margin = new System.Windows.Forms.Padding(0);
            this.SuperClientPanel.Name = "SuperClientPanel";
            this.SuperClientPanel.Size = new System.Drawing.Size(236, 19);
            this.SuperClientPanel.TabIndex = 22;
            this.SuperClientPanel.Visible = false;
            // 
            // SuperClientLabel
            // 
            this.SuperClientLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SuperClientLabel.Location = new System.Drawing.Point(5, 4);
            this.SuperClientLabel.Margin = new System.Windows.Forms.Padding(0);
            this.SuperClientLabel.Name = "SuperClientLabel";
            this.SuperClientLabel.Size = new System.Drawing.Size(99, 15);
            this.SuperClientLabel.TabIndex = 3;
            this.SuperClientLabel.Text = "Super Client";
            // 
            // ClientLicenceTableLayoutPanel
            // 
            this.ClientLicenceTableLayoutPanel.AutoSize = true;
            this.ClientLicenceTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientLicenceTableLayoutPanel.ColumnCount = 1;
            this.ClientLicenceTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.ClientLicenceTableLayoutPanel.Controls.Add(this.GlobalLicenceOptionsGroupBox, 0, 0);
            this.ClientLicenceTableLayoutPanel.Controls.Add(this.ClientSettingsGroupBox, 0, 1);
            this.ClientLicenceTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ClientLicenceTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.ClientLicenceTableLayoutPanel.Name = "ClientLicenceTableLayoutPanel";
            this.ClientLicenceTableLayoutPanel.RowCount = 2;
            this.ClientLicenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ClientLicenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.ClientLicenceTableLayoutPanel.Size = new System.Drawing.Size(238, 240);
            this.ClientLicenceTableLayoutPanel.TabIndex = 18;
            // 
            // ClientLicenceOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.ClientLicenceTableLayoutPanel);
            this.Name = "ClientLicenceOptions";
            this.Size = new System.Drawing.Size(238, 240);
            this.ClientSettingsGroupBox.ResumeLayout(false);
            this.ClientSettingsGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxServerConnectionsNumericUpDown)).EndInit();
            this.GlobalLicenceOptionsGroupBox.ResumeLayout(false);
            this.GlobalLicenceOptionsGroupBox.PerformLayout();
            this.GlobalTableLayoutPanel.ResumeLayout(false);
            this.GlobalTableLayoutPanel.PerformLayout();
            this.TrialPanel.ResumeLayout(false);
            this.TrialSummaryPanel.ResumeLayout(false);
            this.TrialSummaryPanel.PerformLayout();
            this.MaintenanceExpiryPanel.ResumeLayout(false);
            this.TrialExpiryPanel.ResumeLayout(false);
            this.IdPanel.ResumeLayout(false);
            this.IdPanel.PerformLayout();
            this.DonglePanel.ResumeLayout(false);
            this.DonglePanel.PerformLayout();
            this.SuperClientPanel.ResumeLayout(false);
            this.ClientLicenceTableLayoutPanel.ResumeLayout(false);
            this.ClientLicenceTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Component Designer generated code
    }
}

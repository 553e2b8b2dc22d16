/*
 * A Windows Forms user control that edits or shows licence settings: a trial flag with its expiry,
 * a maintenance contract expiry, an administrator password reset flag with its expiry, and
 * read-only server and dongle identifiers. The properties read and write the designer's checkboxes
 * and date pickers directly, so those controls hold the state; only the dongle id is also kept in
 * a field. ResetDates fills the pickers with default dates, and DisplayMode disables and hides the
 * editing controls in favour of a summary.
 */
namespace Rennovio.Cams.Core
{
    using System;
    using System.Windows.Forms;

    public partial class GlobalLicenceSettingsUC : UserControl
    {
        private const ushort DefaultTrialDays = 30;
        private const ushort DefaultMaintenanceYears = 2;
        private const ushort DefaultResetLifespan = 7;

        /// <summary>
        /// Kept alongside the label because the label only holds formatted text; it starts at
        /// CamsId.NotSet until DongleId is assigned.
        /// </summary>
        private long dongleId = CamsId.NotSet;

        public bool IsTrial
        {
            get { return this.TrialCheckBox.Checked; }
            set { this.TrialCheckBox.Checked = value; }
        }

        public DateTime TrialExpiry
        {
            get { return this.TrialExpiryDateTimePicker.Value; }
            set { this.TrialExpiryDateTimePicker.Value = value; }
        }

        /// <summary>
        /// Uses the same picker as MaintenanceContractExpiry, but this setter has no fallback, so
        /// an out-of-range date throws here.
        /// </summary>
        public DateTime MaintanceContractExpiry
        {
            get { return this.MaintenanceContractTimePicker.Value; }
            set { this.MaintenanceContractTimePicker.Value = value; }
        }

        public Boolean ResetPassword
        {
            get { return this.ResetAdminPasswordCheckBox.Checked; }
            set { this.ResetAdminPasswordCheckBox.Checked = value; }
        }

        /// <summary>
        /// Read-only; the value comes only from ResetDates or from the user's choice in the picker.
        /// </summary>
        public DateTime ResetPasswordExpiry
        {
            get
            {
                return this.ResetPasswordDateTimePicker.Value;
            }
        }

        public DateTime MaintenanceContractExpiry
        {
            get
            {
                return this.MaintenanceContractTimePicker.Value;
            }
            set
            {
                try
                {
                    this.MaintenanceContractTimePicker.Value = value;
                }
                catch (ArgumentOutOfRangeException)
                {
                    // reset the value
                    this.MaintenanceContractTimePicker.Value = DateTime.UtcNow;
                }
            }
        }

        public Guid ServerGuid
        {
            set
            {
                // Guid.ToString gives the hyphenated form, which is then upper-cased for display.
                this.ServerIdValueLabel.Text = value.ToString().ToUpperInvariant();
            }
        }

        public long DongleId
        {
            get
            {
                return this.dongleId;
            }

            set
            {
                this.dongleId = value;
                // Setting the id does not show DongleIdPanel; only DisplayMode does that.
                this.DongleIdValueLabel.Text = this.dongleId.ToString(DatabaseCulture.Culture);
            }
        }

        public GlobalLicenceSettingsUC()
        {
            this.InitializeComponent();
        }

        public void ResetDates()
        {
            // Trial and maintenance dates keep the current UTC time of day, but the reset expiry
            // is based on Today and so falls at local midnight. Called on day D, trial expiry is
            // D+30, maintenance is D plus 2 years, and reset is D+7.
            this.TrialExpiryDateTimePicker.Value = DateTime.UtcNow.AddDays(DefaultTrialDays);
            this.MaintenanceContractTimePicker.Value = DateTime.UtcNow.AddYears(DefaultMaintenanceYears);
            this.ResetPasswordDateTimePicker.Value = DateTime.Today.AddDays(DefaultResetLifespan);
        }

        /// <summary>
        /// The argument, not the dongleId field, decides whether the dongle row appears.
        /// </summary>
        public void DisplayMode(long dongleId)
        {
            this.TrialExpiryDateTimePicker.Enabled = false;
            this.MaintenanceContractTimePicker.Enabled = false;
            this.TrialCheckBox.Enabled = false;
            this.ResetAdminPasswordCheckBox.Enabled = false;

            // The summary reads the checkbox and picker as they are now, so IsTrial and
            // TrialExpiry must be set before this call.
            if (this.TrialCheckBox.Checked)
            {
                this.TrialSummaryLabel.Text = "Trial Licence. Expires " + this.TrialExpiryDateTimePicker.Value.ToShortDateString();
            }
            else
            {
                this.TrialSummaryLabel.Text = "Permanent licence";
            }

            this.TrialExpiryPanel.Visible = false;
            this.TrialSummaryPanel.Visible = true;
            this.TrialCheckBox.Visible = false;
            this.ResetAdminPasswordCheckBox.Visible = false;
            this.ServerIdPanel.Visible = true;

            if (dongleId != CamsId.NotSet)
            {
                this.DongleIdPanel.Visible = true;
            }
        }

        /// <summary>
        /// Wired in the designer; the expiry panel follows the checkbox, and a non-CheckBox sender
        /// is ignored.
        /// </summary>
        private void TrialCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox c = sender as CheckBox;

            if (c == null)
            {
                return;
            }

            this.TrialExpiryPanel.Visible = c.Checked;
        }

        private void ResetAdminPasswordCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox c = sender as CheckBox;

            if (c == null)
            {
                return;
            }

            this.ResetPasswordLifespanPanel.Visible = c.Checked;
        }
    }
}

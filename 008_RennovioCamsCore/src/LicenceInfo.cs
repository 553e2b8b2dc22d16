using System;
using System.Xml;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Abstract class for holding licence information. Should be derived into <see cref="ClientLicenceInfo"/>.
    /// </summary>
    public abstract class LicenceInfo
    {
        protected XmlDocument licenceDoc = new XmlDocument();

        #region Properties

        public abstract RegInfo RegInfo { get; set; }

        public bool IsTrial { get; set; }
        public DateTime TrialExpiry { get; set; }
        public DateTime MaintenanceContractExpiry { get; set; }

        public bool OverrideLicenceCheck { get; set; }
        public bool Locked { get; set; }
        public bool LockedWhenGracePeriodExpires { get; set; }

        public int LicenceVersion { get; set; }
        /// <summary>
        /// This property is only used for SDK licences. CAMS Certificate Application and other apps can set this property to keep track of which profile was used to build an SDK licence.
        /// </summary>
        public string SubType { get; set; }

        public string Region { get; set; }
        #endregion

        public LicenceInfo()
        {
            // New objects start with both dates set to the current UTC time, so an object marked
            // as a trial reads as expired almost at once unless TrialExpiry is set later.
            InitializeDates();
        }

        private void InitializeDates()
        {
            // Initialize all the dates in the object.
            TrialExpiry = DateTime.UtcNow;  // default expiry date
            MaintenanceContractExpiry = DateTime.UtcNow;    // default expiry date
        }

        #region Pure virtual functions, for Refactoring and DI support
        public abstract bool SerializeToXml(ref XmlDocument licenceDoc);

        public abstract bool SerializeToXmlString(ref string licenceString);

        public abstract bool SerializeToPlaintextBytes(out byte[] plaintext);
        #endregion

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("Global licence options:");
            sb.AppendLine(string.Format("Trial: {0}", IsTrial));
            // The trial expiry is printed only for trial licences, because it has no meaning
            // otherwise.
            if (IsTrial)
                sb.AppendLine(string.Format("Trial expiry: {0}", TrialExpiry.ToString()));
            sb.AppendLine(string.Format("Maintenance Contract Expiry: {0}", MaintenanceContractExpiry.ToString()));
            sb.AppendLine(string.Format("Override licence check: {0}", OverrideLicenceCheck));
            sb.AppendLine(string.Format("Locked: {0}", Locked));
            sb.AppendLine(string.Format("LockedWhenGracePeriodExpires: {0}", LockedWhenGracePeriodExpires));
            // The version is formatted with the database culture, the same way the "ver" attribute
            // is written and read.
            sb.AppendLine(string.Format("Licence version: {0}", LicenceVersion.ToString(DatabaseCulture.Culture)));
            return sb.ToString();
        }

        /// <summary>
        /// This value is worked out from the current UTC clock on every read. Only IsTrial and
        /// TrialExpiry affect it; the maintenance date and the lock flags never change the result.
        /// </summary>
        public LicenceLifetime LicenceLifetime
        {
            get
            {
                if (this.IsTrial)
                {
                    var expiryDate = TrialExpiry;
                    // The comparison is strict, so an expiry exactly equal to now still counts as
                    // an active trial.
                    if (expiryDate < DateTime.UtcNow)
                        return LicenceLifetime.ExpiredTrial;
                    else
                        return LicenceLifetime.ActiveTrial;
                }
                else
                {
                    //when this is a client licence we don't care about the maintenance contract expiry
                    return LicenceLifetime.Permanent;
                }
            }
        }
    }
}

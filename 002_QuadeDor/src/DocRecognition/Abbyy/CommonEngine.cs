/*
 * Base for the two SDK-backed engines: it supplies the fixed table of template names that both
 * accept and leaves Init and Recognize abstract. Subclasses read the table through the protected
 * static field and callers through Templates, and both see the same dictionary instance.
 */
using QuadeDor;
using QuadeDor.GUI;
using System.Collections.Generic;

namespace DocRecognition.Abbyy
{
    internal abstract class CommonEngine : IRecognitionEngine
    {
        /// <summary>
        /// The 26 keys are the template names handed to the SDK's Recognize, and each value is one
        /// project resource, DocRecTemplate0 through DocRecTemplate25. Because the field is static
        /// on this base, one dictionary serves both subclasses. They use only the keys, to decide
        /// whether a result becomes a UniversalDetails or null, so a template absent here never
        /// produces details.
        /// </summary>
        protected static readonly IReadOnlyDictionary<string, string> _localizedSchemes = new Dictionary<string, string>
        {
            { "Passport_RU", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate0 },
            { "ForeignPassport_RU", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate1 },
            { "ForeignPassport_MRZ", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate2 },
            { "DriverLicense_RU", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate3 },
            { "TaxpayerIdentificationNumber_RU", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate4 },
            { "SocialSecurityNumber_RU", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate5 },
            { "BirthCertificate_RU", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate6 },
            { "Visa_RU", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate7 },
            { "VehicleRegistration_RU", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate8 },
            { "ID_AZ", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate9 },
            { "ForeignPassport_AZ", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate10 },
            { "Passport_BY", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate11 },
            { "ForeignPassport_BY", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate12 },
            { "ID_KZ", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate13 },
            { "ID_KZ_BothSides", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate14 },
            { "ForeignPassport_KZ", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate15 },
            { "DriverLicense_KZ", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate16 },
            { "ID_KG", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate17 },
            { "DriverLicense_KG", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate18 },
            { "Passport_TJ", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate19 },
            { "ForeignPassport_TJ", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate20 },
            { "ID_TJ", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate21 },
            { "Passport_UZ", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate22 },
            { "ForeignPassport_UZ", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate23 },
            { "DriverLicense_UZ", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate24 },
            { "ForeignPassport_UA", QuadeDor.account_manager_run.Properties.Resources.DocRecTemplate25 }
        };
        /// <summary>
        /// Exposes the shared table through a read-only type, so callers cannot add entries through
        /// this property.
        /// </summary>
        public IReadOnlyDictionary<string, string> Templates { get { return _localizedSchemes; } }
        /// <summary>
        /// Both subclasses return a string made from the SDK's license serial, activation flag and
        /// remaining units.
        /// </summary>
        public abstract string Init();
        /// <summary>
        /// In both subclasses null means the SDK returned no data or the template is outside the
        /// table; the out list holds only non-image fields.
        /// </summary>
        public abstract DocumentDetails Recognize(string imagePath, string template, out List<RecognizedListViewItem> textListItems);
    }
}

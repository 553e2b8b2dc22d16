/*
 * Maps Suprema scanner statuses (UFS_STATUS) and matcher statuses (UFM_STATUS) to localized
 * messages from the project resources. Each GetString overload looks the code up in its own static
 * table. A code with no entry falls back to the UnknownErrorN template with the status filled in.
 * Both tables are built once, when the class is first used, so their texts come from the resource
 * culture in effect at that moment.
 */
using System.Collections.Generic;
using Suprema;

namespace QuadeDor.suprema_cr_run
{
    static class ErrorHelper
    {
        /// <summary>
        /// Returns the table entry when there is one. OK codes have entries too, so UFS_OK yields
        /// its own text rather than the fallback.
        /// </summary>
        public static string GetString(UFS_STATUS status)
        {
            string message = null;
            if (_ufsStatusDictionary.TryGetValue(status, out message))
                return message;
            // Fallback for codes without an entry: string.Format writes the enum's name if the
            // value is defined, otherwise its numeric value, into the UnknownErrorN text.
            return string.Format(Properties.Resources.UnknownErrorN, status);
        }

        public static string GetString(UFM_STATUS status)
        {
            string message = null;
            if (_ufmStatusDictionary.TryGetValue(status, out message))
                return message;
            return string.Format(Properties.Resources.UnknownErrorN, status);
        }

        /// <summary>
        /// Scanner-side codes. Any UFS_STATUS value missing here is reported through the
        /// unknown-error text instead of a specific message.
        /// </summary>
        private static Dictionary<UFS_STATUS, string> _ufsStatusDictionary = new Dictionary<UFS_STATUS, string>
        {
            { UFS_STATUS.UFS_ERR_EXTRACTION_FAILED, Properties.Resources.UFS_ERR_EXTRACTION_FAILED },
            { UFS_STATUS.UFS_ERR_NOT_GOOD_IMAGE, Properties.Resources.UFS_ERR_NOT_GOOD_IMAGE },
            { UFS_STATUS.UFS_ERR_FAKE_FINGER, Properties.Resources.UFS_ERR_FAKE_FINGER },
            { UFS_STATUS.UFS_ERR_CAPTURE_FAILED, Properties.Resources.UFS_ERR_CAPTURE_FAILED },
            { UFS_STATUS.UFS_ERR_CAPTURE_RUNNING, Properties.Resources.UFS_ERR_CAPTURE_RUNNING },
            { UFS_STATUS.UFS_ERR_LOAD_SCANNER_LIBRARY, Properties.Resources.UFS_ERR_LOAD_SCANNER_LIBRARY },
            { UFS_STATUS.UFS_ERR_DEVICE_NUMBER_EXCEED, Properties.Resources.UFS_ERR_DEVICE_NUMBER_EXCEED },
            { UFS_STATUS.UFS_ERR_NOT_INITIALIZED, Properties.Resources.UFS_ERR_NOT_INITIALIZED },
            { UFS_STATUS.UFS_ERR_ALREADY_INITIALIZED, Properties.Resources.UFS_ERR_ALREADY_INITIALIZED },
            { UFS_STATUS.UFS_ERR_INVALID_PARAMETERS, Properties.Resources.UFS_ERR_INVALID_PARAMETERS },
            { UFS_STATUS.UFS_ERR_NOT_SUPPORTED, Properties.Resources.UFS_ERR_NOT_SUPPORTED },
            { UFS_STATUS.UFS_ERR_LICENSE_EXPIRED, Properties.Resources.UFS_ERR_LICENSE_EXPIRED },
            { UFS_STATUS.UFS_ERR_LICENSE_NOT_MATCH, Properties.Resources.UFS_ERR_LICENSE_NOT_MATCH },
            { UFS_STATUS.UFS_ERR_NO_LICENSE, Properties.Resources.UFS_ERR_NO_LICENSE },
            { UFS_STATUS.UFS_ERROR, Properties.Resources.UFS_ERROR },
            { UFS_STATUS.UFS_OK, Properties.Resources.UFS_OK }
        };

        /// <summary>
        /// Matcher-side codes. The verification path uses them, and capture also uses
        /// UFM_ERR_NOT_SUPPORTED for an unhandled capture mode.
        /// </summary>
        private static Dictionary<UFM_STATUS, string> _ufmStatusDictionary = new Dictionary<UFM_STATUS, string>
        {
            { UFM_STATUS.UFM_ERR_TEMPLATE_TYPE, Properties.Resources.UFM_ERR_TEMPLATE_TYPE },
            { UFM_STATUS.UFM_ERR_MATCH_ABORTED, Properties.Resources.UFM_ERR_MATCH_ABORTED },
            { UFM_STATUS.UFM_ERR_MATCH_TIMEOUT, Properties.Resources.UFM_ERR_MATCH_TIMEOUT },
            { UFM_STATUS.UFM_ERR_INVALID_PARAMETERS, Properties.Resources.UFM_ERR_INVALID_PARAMETERS },
            { UFM_STATUS.UFM_ERR_NOT_SUPPORTED, Properties.Resources.UFM_ERR_NOT_SUPPORTED },
            { UFM_STATUS.UFM_ERR_LICENSE_EXPIRED, Properties.Resources.UFM_ERR_LICENSE_EXPIRED },
            { UFM_STATUS.UFM_ERR_LICENSE_NOT_MATCH, Properties.Resources.UFM_ERR_LICENSE_NOT_MATCH },
            { UFM_STATUS.UFM_ERR_NO_LICENSE, Properties.Resources.UFM_ERR_NO_LICENSE },
            { UFM_STATUS.UFM_ERROR, Properties.Resources.UFM_ERROR },
            { UFM_STATUS.UFM_OK, Properties.Resources.UFM_OK }
        };
    }
}

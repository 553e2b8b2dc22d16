/*
 * Maps a controller transaction to an event name used for notices. GetEventAction tests the rules
 * in a fixed order and returns the first that matches. A rule matches when the transaction code
 * equals its code exactly, with case counting, so "PE", "Pe" and "Pd" are different codes; a rule
 * also matches when the description contains its phrase. Transactions that match no rule fall back
 * to ALARM when flagged as alarms, and to NORMAL otherwise.
 */
namespace elrotor.run.Intellect.Notices
{
    static class Events
    {
        /// <summary>
        /// Classification results, distinct from the event names below; GetEventAction can return
        /// ALARM_MESSAGE and NORMAL_MESSAGE.
        /// </summary>
        internal const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";
        internal const string NORMAL_MESSAGE = "NORMAL";
        internal const string ALARM_MESSAGE = "ALARM";

        /// <summary>
        /// Names ending in an underscore mark lowercase letters in the transaction code, for
        /// example Pd gives EVENT_PD_ and Pe gives EVENT_PE_, so that they stay apart from PD and
        /// PE.
        /// </summary>
        internal const string EVENT_PD_ = "EVENT_PD_";
        internal const string EVENT_PE = "EVENT_PE";
        internal const string EVENT_PE_ = "EVENT_PE_";
        internal const string EVENT_PF = "EVENT_PF";
        internal const string EVENT_PG = "EVENT_PG";
        internal const string EVENT_PU = "EVENT_PU";
        internal const string EVENT_PV = "EVENT_PV";
        internal const string EVENT_S9 = "EVENT_S9";
        internal const string EVENT_SA = "EVENT_SA";
        internal const string EVENT_SB = "EVENT_SB";
        internal const string EVENT_UR = "EVENT_UR";
        internal const string EVENT_UW = "EVENT_UW";
        internal const string EVENT_VF_ = "EVENT_VF_";

        internal const string EVENT_H0 = "EVENT_H0";
        internal const string EVENT_H2 = "EVENT_H2";
        internal const string EVENT_H3 = "EVENT_H3";
        internal const string EVENT_VP_ = "EVENT_VP_";
        internal const string EVENT_VR_ = "EVENT_VR_";
        internal const string EVENT_VS_ = "EVENT_VS_";
        internal const string EVENT_RL = "EVENT_RL";

        /// <summary>
        /// Because || short-circuits, a matching code skips the description test. When the code
        /// does not match, TransactionDescription is dereferenced, so a null description there
        /// throws NullReferenceException. Contains uses ordinal, case-sensitive matching, so "door
        /// open" in lowercase matches no rule.
        /// </summary>
        internal static string GetEventAction(Utils.TransactionData eventData)
        {
            // ACCESS_IN
            if (eventData.TransactionCode == "P0" || eventData.TransactionDescription.Contains("Valid Entry Access"))
            {
                // The ACCESS_IN and ACCESS_OUT1 results are string literals rather than constants
                // of this class, so a change to them here is not reflected anywhere else.
                return "ACCESS_IN";
            }

            // ACCESS_OUT1
            if (eventData.TransactionCode == "Pi" || eventData.TransactionDescription.Contains("Valid Exit Access"))
            {
                return "ACCESS_OUT1";
            }

            // EVENT_H0
            if (eventData.TransactionCode == "H0" || eventData.TransactionDescription.Contains("Card Inventory (ADD)"))
            {
                return EVENT_H0;
            }

            // EVENT_H2
            if (eventData.TransactionCode == "H2" || eventData.TransactionDescription.Contains("Card Inventory (DELETE)"))
            {
                return EVENT_H2;
            }

            // EVENT_H3
            if (eventData.TransactionCode == "H3" || eventData.TransactionDescription.Contains("Card Assignment (ADD)"))
            {
                return EVENT_H3;
            }

            // EVENT_PD_
            if (eventData.TransactionCode == "Pd" || eventData.TransactionDescription.Contains("Pulse Door Open"))
            {
                return EVENT_PD_;
            }

            // EVENT_PE
            if (eventData.TransactionCode == "PE" || eventData.TransactionDescription.Contains("Door Left Open"))
            {
                return EVENT_PE;
            }

            // EVENT_PE_
            if (eventData.TransactionCode == "Pe" || eventData.TransactionDescription.Contains("Door Open"))
            {
                return EVENT_PE_;
            }

            // EVENT_PF
            if (eventData.TransactionCode == "PF" || eventData.TransactionDescription.Contains("Door Closed"))
            {
                return EVENT_PF;
            }

            // EVENT_PG
            if (eventData.TransactionCode == "PG" || eventData.TransactionDescription.Contains("Door Forced Open"))
            {
                return EVENT_PG;
            }

            // EVENT_PU
            if (eventData.TransactionCode == "PU" || eventData.TransactionDescription.Contains("Output On"))
            {
                return EVENT_PU;
            }

            // EVENT_PV
            if (eventData.TransactionCode == "PV" || eventData.TransactionDescription.Contains("Output Off"))
            {
                return EVENT_PV;
            }

            // EVENT_S9
            if (eventData.TransactionCode == "S9" || eventData.TransactionDescription.Contains("User Already Log In"))
            {
                return EVENT_S9;
            }

            // EVENT_SA
            if (eventData.TransactionCode == "SA" || eventData.TransactionDescription.Contains("Log In"))
            {
                return EVENT_SA;
            }

            // EVENT_SB
            if (eventData.TransactionCode == "SB" || eventData.TransactionDescription.Contains("Log Out"))
            {
                return EVENT_SB;
            }

            // EVENT_UR
            if (eventData.TransactionCode == "UR" || eventData.TransactionDescription.Contains("Door Access Area (DELETE)"))
            {
                return EVENT_UR;
            }

            // EVENT_UW
            if (eventData.TransactionCode == "UW" || eventData.TransactionDescription.Contains("Software User (EDIT)"))
            {
                return EVENT_UW;
            }

            // EVENT_VF
            if (eventData.TransactionCode == "Vf" || eventData.TransactionDescription.Contains("Door Access List Record (DELETE)"))
            {
                return EVENT_VF_;
            }

            // EVENT_VP
            if (eventData.TransactionCode == "Vp" || eventData.TransactionDescription.Contains("Staff Record (ADD)"))
            {
                return EVENT_VP_;
            }

            // EVENT_VR
            if (eventData.TransactionCode == "Vr" || eventData.TransactionDescription.Contains("Staff Record (DELETE)"))
            {
                return EVENT_VR_;
            }

            // EVENT_VS
            if (eventData.TransactionCode == "Vs" || eventData.TransactionDescription.Contains("Staff Details Record (ADD)"))
            {
                return EVENT_VS_;
            }

            // EVENT_RL
            if (eventData.TransactionCode == "rL" || eventData.TransactionDescription.Contains("Visitor Pre-registration (DELETE)"))
            {
                return EVENT_RL;
            }

            // ALARM_MESSAGE
            if (eventData.IsAlarmTrans)
            {
                return ALARM_MESSAGE;
            }

            return NORMAL_MESSAGE;
        }
    }
}

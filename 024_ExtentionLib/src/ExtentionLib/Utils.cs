/*
 * Turns named string values into nullable dates, booleans and integers, reading either from a
 * string dictionary or from a Msg. Each parser returns null when its source is null, the name is
 * absent, or the value is blank or unparsable. ParseBoolFromMsg is the one exception and maps any
 * present value other than "1" to false. A separate helper sets a control's Enabled state on the
 * thread of its form.
 */
#region using

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DRAREREX.Misc;

#endregion

namespace ExtentionLib
{
    static class Utils
    {
        static internal void InvokeSetControlEnabled(Control ctrl, bool isEnabled)
        {
            // Invoke runs the assignment on the thread that owns the form, so callers on worker
            // threads can toggle controls.
            ctrl.FindForm().Invoke(new Action<Control, bool>((x, y) => x.Enabled = y), ctrl, isEnabled);
        }

        static internal DateTime? ParseDateFromParam(Dictionary<string, string> parameters, string paramName)
        {
            if (parameters == null)
                return null;

            string val;

            if (!parameters.TryGetValue(paramName, out val))
                return null;

            if (string.IsNullOrWhiteSpace(val))
                return null;

            if (!System.DateTime.TryParse(val, out DateTime date))
                return null;

            // Only the date part is kept: a value parsed with a time of day comes back as midnight
            // of that day. Parsing follows the current culture.
            return date.Date;
        }

        static internal DateTime? ParseDateFromMsg(Msg message, string paramName)
        {
            if (message == null || !message.ContainsParam(paramName))
                return null;

            var v = message.GetParam(paramName);

            if (string.IsNullOrWhiteSpace(v))
                return null;

            if (!DateTime.TryParse(v, out DateTime date))
                return null;

            // Same date rules as the dictionary variant: blank or unparsable text gives null, and
            // any time of day is dropped.
            return date.Date;
        }

        static internal bool? ParseBoolFromParam(Dictionary<string, string> parameters, string paramName)
        {
            if (parameters == null || !parameters.TryGetValue(paramName, out string val))
                return null;

            if (string.IsNullOrWhiteSpace(val))
                return null;

            // Only exact "0" and "1" are accepted. "true", "yes" or " 1" with a leading space all
            // give null.
            switch (val)
            {
                case "0":
                    return false;
                case "1":
                    return true;
                default:
                    return null;
            }
        }

        static internal bool? ParseBoolFromMsg(Msg message, string paramName)
        {
            if (message == null || !message.ContainsParam(paramName))
                return null;

            var v = message.GetParam(paramName);

            // A present but empty or other value, such as "true", yields false rather than null.
            // Only a null message or a missing name gives null.
            return v == "1";
        }

        static internal int? ParseIntFromParam(Dictionary<string, string> parameters, string paramName)
        {
            if (parameters == null)
                return null;

            string val;

            if (!parameters.TryGetValue(paramName, out val))
                return null;

            if (string.IsNullOrWhiteSpace(val))
                return null;

            // Uses the current culture. Text beyond the int range, such as "3000000000", fails to
            // parse and gives null instead of throwing.
            if (!int.TryParse(val, out int result))
                return null;

            return result;
        }

        static internal int? ParseIntFromMsg(Msg message, string paramName)
        {
            if (message == null || !message.ContainsParam(paramName))
                return null;

            var v = message.GetParam(paramName);

            if (string.IsNullOrWhiteSpace(v))
                return null;

            if (!int.TryParse(v, out int result))
                return null;

            return result;
        }
    }
}

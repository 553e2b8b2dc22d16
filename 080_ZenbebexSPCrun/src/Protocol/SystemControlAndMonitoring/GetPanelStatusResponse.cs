using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenbebex.SPC.run.Utils;

namespace Zenbebex.SPC.run.Protocol.SystemControlAndMonitoring
{
    /// <summary>
    /// Panel status is text after a leading byte, holding named values that are read as booleans by
    /// the names below.
    /// </summary>
    internal class GetPanelStatusResponse : SystemCommandResponse
    {
        const string TAMPER_NAME = @"TAMPER";

        const string FAULT_NAME = @"FAULT";

        const string ENGINEERMODE_NAME = @"ENGINEERMODE";

        const string PSUMAIN_NAME = @"PSU-MAINS";

        const string PSUBATTERY_NAME = @"PSU-BATTERY";

        /// <summary>
        /// True if there is alert.
        /// </summary>
        internal bool Tamper { get; private set; }

        /// <summary>
        /// True if there is a fault.
        /// </summary>
        internal bool Fault { get; private set; }

        /// <summary>
        /// True if panel is in engineer mode.
        /// </summary>
        internal bool EngineerMode { get; private set; }

        /// <summary>
        /// True if power main circuits are active.
        /// </summary>
        internal bool PSUMain { get; private set; }

        /// <summary>
        /// True if power battery circuits are active.
        /// </summary>
        internal bool PSUBattery { get; private set; }

        protected override bool OnParseData(List<byte> data)
        {
            if (base.OnParseData(data))
            {
                // Skips the first payload byte. The base check ensures Data is not empty, so the
                // start and count stay in range.
                string response = Encoding.ASCII.GetString(data.ToArray(), 1, this.Length - 1);
                Tamper = RegexHelper.ParseNamedValueBool(response, TAMPER_NAME);
                Fault = RegexHelper.ParseNamedValueBool(response, FAULT_NAME);
                EngineerMode = RegexHelper.ParseNamedValueBool(response, ENGINEERMODE_NAME);
                PSUMain = RegexHelper.ParseNamedValueBool(response, PSUMAIN_NAME);
                PSUBattery = RegexHelper.ParseNamedValueBool(response, PSUBATTERY_NAME);
                return true;
            }
            return false;
        }
    }
}

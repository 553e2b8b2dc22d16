// The controller commands that Version46's react handling calls and that no file of the folder
// holds (time, restart, factory settings, full configuration, scripts, environment and peripheral
// firmware reads): written from their callers (MelsaNiaController.cs and its ControllerReacts,
// OutputReactsAndPeripheralUpdate and InputReactsAndSync pieces) with the folder's packets and tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Objects.Version46.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;

namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    public partial class MelsaNiaController
    {
        /// <summary>Name of the script file the controller runs at start (jsFiles row 0).</summary>
        private const string ADOPT_FILE_NAME = "adopt.sh";

        /// <summary>Sets the controller's clock to this computer's time (packet 27).</summary>
        private bool sendTime()
        {
            Packet response = executeCommand(new SetTimePacket(1, DateTime.Now), 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to set time. No response");
                return false;
            }
            return true;
        }

        /// <summary>Full restart of the controller (packet 33); needs the link.</summary>
        private bool restartController(string reason)
        {
            if (_dataHolder.State != LinkState.LINK_SET)
            {
                Program.Log.WarnFormat("Failed to restart controller. No link. Reason: {0}", reason);
                return false;
            }
            return handleRestartReact("RESTART_FULL", reason);
        }

        /// <summary>
        /// Back to the state of a new controller: accounts and scripts (the start file too) removed,
        /// then the driver's configuration written again.
        /// </summary>
        private bool restoreFactorySettings()
        {
            if (!clearAccounts()) return false;
            removeAllScriptsFromController(true);
            return sendCfg();
        }

        /// <summary>The whole configuration: controller settings, readers, zones and scripts.</summary>
        private bool sendCfg()
        {
            sendControllerCfg();
            bool result = true;
            foreach (Reader reader in findAllReaders())
                writeReaderSettings(reader);
            updateReaderSettingsInController();
            foreach (BaseChild zone in findAllZones())
            {
                var react = new Msg(zone.IntellectType, zone.IntellectId, "SEND_CFG");
                result &= handleWriteZoneConfigReact(react) == true;
            }
            sendScripts();
            return result;
        }

        /// <summary>True for the script written as the controller's start file.</summary>
        private bool IsScriptAdoptFile(string scriptId)
        {
            Script script = Scripts.Inst.GetParams(scriptId);
            return script != null && script.GetParam("name") == ADOPT_FILE_NAME;
        }

        /// <summary>
        /// Writes again every script the controller or one of its objects names in its SCRIPTS
        /// table (the start file stays unless it is one of them).
        /// </summary>
        private void sendScripts()
        {
            var scriptIds = new List<string>();
            var owners = new List<Msg> { _dataHolder.Params.Value };
            owners.AddRange(_children.Select(c => c.Parameters));
            foreach (Msg owner in owners)
            {
                int count = owner.GetParamAsInt32("SCRIPTS.id.count");
                for (int i = 0; i < count; i++)
                {
                    string id = owner.GetParam("SCRIPTS", "id", i);
                    if (!string.IsNullOrEmpty(id) && !scriptIds.Contains(id)) scriptIds.Add(id);
                }
            }
            removeAllScriptsFromController(false);
            foreach (string scriptId in scriptIds)
            {
                Script script = Scripts.Inst.GetParams(scriptId);
                if (script == null)
                {
                    Program.Log.WarnFormat("Script {0} is unknown, not sent", scriptId);
                    continue;
                }
                if (writeScript(scriptId, script.GetParam("_script"), script.GetParamBool("_debug_mode")) == false)
                    Program.Log.ErrorFormat("Failed to write script {0}", scriptId);
            }
        }

        /// <summary>The supply voltage (packet 40; the reply is the value in ASCII), or null.</summary>
        private float? getEnvironmentParameters()
        {
            Packet response = executeCommand(new EnvironmentParametersPacket(1), 3, _dataHolder.IsAllLogLevel);
            if (response == null || response.Command.Length == 0) return null;
            float voltage;
            string voltageText = Encoding.ASCII.GetString(response.Command).Trim('\0', ' ', '\n');
            return float.TryParse(voltageText, NumberStyles.Float, CultureInfo.InvariantCulture, out voltage) ? voltage : (float?)null;
        }

        /// <summary>
        /// Firmware versions of the readers and IO16 modules (packet 0x20 0x01; the reply is ASCII
        /// "ADDRESS:VERSION" entries separated by ';'), kept in their _FwVersion; with print each is
        /// also reported as an INFO message.
        /// </summary>
        private bool readPeripheralFw(bool print)
        {
            Packet response = executeCommand(new ReadersFwInfoPacket(1), 3, _dataHolder.IsAllLogLevel);
            if (response == null)
            {
                Program.Log.Error("Failed to read peripheral firmware. No response");
                return false;
            }
            var versions = new Dictionary<int, string>();
            foreach (string entry in Encoding.ASCII.GetString(response.Command).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Split(':');
                int address;
                if (parts.Length == 2 && int.TryParse(parts[0].Trim(), out address))
                    versions[address] = parts[1].Trim();
            }
            foreach (BaseChild child in findAllReaders().Concat(findAllIoxWindas()))
            {
                string version;
                if (!child.Number.HasValue || !versions.TryGetValue(child.Number.Value, out version)) continue;
                child.UpdateParamInCore(ReaderParams.FW_VERSION, version);
                if (print)
                    child.SendInfoMessage(string.Format(child is Reader ? Resources.InfoFwReader : Resources.InfoFwIo16, version));
            }
            return true;
        }
    }
}

/*
 * Scans a range of bus addresses on a background thread and turns each controller that answers
 * into a create or update message for the object tree. For every address it reads the version and
 * mode, then five configuration blocks, plus a sixth in parking mode. Only when all of these reads
 * succeed does it build a ControllerConfig from them. Results and status texts collect in
 * _messages and are handed over once through OnDeviceSearchCompleted, after the whole range or
 * after an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DRAREREX.Misc;
using JaldeRen;
using System.Threading;

namespace QuadeDor
{
    class DeviceSearcher
    {
        /// <summary>
        /// Raised on the search thread, not the caller's, both after a finished scan and after an
        /// exception.
        /// </summary>
        internal event EventHandler<UpdateObjectsArgs> OnDeviceSearchCompleted;
        private byte _endAddr;
        private byte _startAddr;
        private string _rootId;
        Thread _searchThread;
        Transport _transport;
        List<TreeBase> _existed;
        /// <summary>
        /// A fresh list is made for each search and passed as is to the completion event.
        /// </summary>
        List<Msg> _messages;

        /// <summary>
        /// Status texts are queued with the other messages rather than sent at once, so they appear
        /// only when the search completes.
        /// </summary>
        private void addSystemMessage(string param0)
        {
            Msg msg = new Msg("WELVENIA_SKD", _rootId, "SYSTEM_MESSAGE", string.Empty);
            msg.SetParam("param0", param0);
            _messages.Add(msg);
        }

        private void searchProc()
        {
            try
            {
                int existedCount = 0;
                int newCount = 0;
                // addr is an int so the loop ends even when _endAddr is 255; a byte counter would
                // wrap to 0 and never pass it.
                for(int addr = _startAddr; addr <= _endAddr; addr++)
                {
                    byte laddr = (byte)(0xFF & addr);
                    // An address with no valid reply is skipped without any message, so empty
                    // addresses stay silent.
                    GatePacket version = _transport.DoCommandSync(Commands.GetVersion(laddr), 1);
                    if(Utils.CheckPacket(version) == TransportResults.Ok)
                    {
                        // The version reply must have exactly four data bytes; any other length is
                        // reported and the address is skipped.
                        if(version.Data.Count != 4)
                            addSystemMessage(String.Format(welvenia_run.Properties.Resources.CtrlAddrNotSupportedFormat, addr));
                        else
                        {
                            GatePacket mode = _transport.DoCommandSync(Commands.GetMode(laddr), 1);
                            if(Utils.CheckPacket(mode) == TransportResults.Ok)
                            {
                                HardwareConfig hwConf = new HardwareConfig(version.Data[0], version.Data[1], version.Data[2], version.Data[3], mode.Data[0]);
                                // An unsupported configuration is only reported; the controller is
                                // still read and then created or updated below.
                                if(!hwConf.Supported)
                                    addSystemMessage(String.Format(welvenia_run.Properties.Resources.CtrlAddrNotSupportedOldFormat, addr));

                                List<GatePacket> cmds = new List<GatePacket>
                                {
                                    Commands.GetFlashRead(laddr, 0, 4, Bank.First), 
                                    Commands.GetFlashRead(laddr, 0, 4, Bank.Second), 
                                    Commands.GetRtcRead(laddr, (UInt16)Offsets.ApbConfig, 1), 
                                    Commands.GetEepromRead(laddr, (UInt16)Offsets.RelayTimeoutConfig, 1), 
                                    Commands.GetEepromRead(laddr, (UInt16)Offsets.FreeLogicConfig, 1)
                                };
                                if(hwConf.Mode == HardwareConfig.Modes.Parking)
                                    cmds.Add(Commands.GetFlashRead(laddr, 0, 4, Bank.Extended));
                                List<GatePacket> part = new List<GatePacket>();
                                // Every read is tried even after one fails, and each failure adds
                                // its own error message.
                                foreach(GatePacket singleCmd in cmds)
                                {
                                    GatePacket single = _transport.DoCommandSync(singleCmd, 10);
                                    if(Utils.CheckPacket(single) != TransportResults.Ok)
                                        addSystemMessage(String.Format(welvenia_run.Properties.Resources.CtrlReadErrorAddressFormat, addr));
                                    else
                                        part.Add(single);
                                }
                                // A single failed read drops the whole address, which keeps the
                                // indices of part equal to the positions in cmds.
                                if(part.Count != cmds.Count)
                                    continue;

                                ControllerConfig config = new ControllerConfig();
                                // part indices follow the order of cmds; a device with a failed read
                                // is skipped above.
                                Controller.ModifyControllerConfig(config, TransportReact.SpecialTypes.ConfigTimesInPart, part[0].Data);
                                Controller.ModifyControllerConfig(config, TransportReact.SpecialTypes.ConfigTimesOutPart, part[1].Data);
                                Controller.ModifyControllerConfig(config, TransportReact.SpecialTypes.ConfigApbPart, part[2].Data);
                                Controller.ModifyControllerConfig(config, TransportReact.SpecialTypes.ConfigRelayTimeout, part[3].Data);
                                Controller.ModifyControllerConfig(config, TransportReact.SpecialTypes.ConfigFreeLogicPart, part[4].Data);
                                if(hwConf.Mode == HardwareConfig.Modes.Parking)
                                    Controller.ModifyControllerConfig(config, TransportReact.SpecialTypes.ConfigLimitsPart, part[5].Data);

                                // Existing children are matched by LogicAddress; a match gets an
                                // update message and counts as existing, otherwise a create
                                // message carrying the address is queued.
                                TreeBase found = _existed.FirstOrDefault(x => ((GateTreeBase)x).LogicAddress == addr);
                                if(found != null)
                                {
                                    _messages.Add(((Controller)found).GetUpdateConfigMessage(config, hwConf));
                                    existedCount++;
                                }
                                else
                                {
                                    Msg msg = CoreMessageHelper.GetCreateObjectMessage("WELVENIA_SINGLE", _rootId, Controller.GetConfigParams(config, hwConf));
                                    msg.SetParamInt("address", addr);
                                    _messages.Add(msg);
                                    newCount++;
                                }
                            }
                        }
                    }
                }

                addSystemMessage(String.Format(welvenia_run.Properties.Resources.SearchCompletedFormat, existedCount, newCount));

                OnDeviceSearchCompleted?.Invoke(this, new UpdateObjectsArgs(_messages));
            }
            catch(Exception ex)
            {
                // On an exception the completion event is still raised with the messages
                // collected so far, so polling is restarted.
                MessageBox.Show(ex.ToString());
                OnDeviceSearchCompleted?.Invoke(this, new UpdateObjectsArgs(_messages));
            }
        }

        /// <summary>
        /// Returns false with a reason when a search thread is still alive or the start address
        /// exceeds the end, and in that case the running search's fields are not touched; equal
        /// bounds scan one address. On success it returns at once, and results arrive through
        /// OnDeviceSearchCompleted.
        /// </summary>
        internal bool BeginSearch(Transport transport, List<TreeBase> existed, byte startAddress, byte endAddress, string rootId, out string info)
        {
            if(_searchThread != null && _searchThread.IsAlive)
            {
                info = welvenia_run.Properties.Resources.SearchingInProcess;
                return false;
            }
            if(startAddress > endAddress)
            {
                info = welvenia_run.Properties.Resources.InvalidSearchBounds;
                return false;
            }

            _transport = transport;
            _existed = existed;
            _rootId = rootId;
            _startAddr = startAddress;
            _endAddr = endAddress;
            _messages = new List<Msg>();

            _searchThread = new Thread(searchProc);
            // A background thread does not keep the process alive after the main form closes.
            _searchThread.IsBackground = true;
            _searchThread.Start();
            info = welvenia_run.Properties.Resources.BeginSearching;
            return true;
        }
    }
}

/*
 * Polls one panel through the master address and passes its events and states to child zones and
 * loops. Poll runs three steps in order. checkForEvents reads event pages and dispatches them.
 * checkForStates runs only when needed. doReacts then sends queued requests. The _statesReaded
 * flag links these steps: while it is false, every state check fetches full lists; a fully
 * successful state pass sets it, and any failed step clears it, so the next poll reads everything
 * again. Requests are queued under a lock by AddReact and are only sent during Poll.
 */
using DRAREREX.Misc;
using QuadeDor.midedex_run.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Trace = System.Diagnostics.Trace;

namespace QuadeDor
{
    class MidedexPanel : MidedexTreeBase
    {
        /// <summary>
        /// Set only after a fully successful checkForStates. While it is true, each list check
        /// skips its request unless its byte in the common poll answer has bit 7 set. It is cleared
        /// on any Poll failure and by REFRESH_STATES.
        /// </summary>
        private bool _statesReaded;
        private object _reactsLocker = new object();
        /// <summary>
        /// Pending requests. AddReact can enqueue while doReacts drains, so every access to the
        /// queue takes _reactsLocker.
        /// </summary>
        private Queue<React> _reacts = new Queue<React>();

        internal MidedexPanel(Msg message) : base(message) { }

        /// <summary>
        /// The "address" parameter cut to 16 bits. onInit registers it as the root's master address
        /// when Number is 0.
        /// </summary>
        internal ushort Address => (ushort)DrarerexParams.GetParamAsInt32("address");
        internal bool IsMaster => DrarerexParams.GetParamAsInt32("number") == 0;
        internal string MasterPanel { get { return DrarerexParams.GetParam("master_id"); } }

        protected override bool isMyFault(MidedexFault fault)
        {
            // A fault counts as the panel's own only when all four parameters are zero.
            return fault.Param1 == 0 && fault.Param2 == 0 && fault.Param3 == 0 && fault.Param4 == 0;
        }

        /// <summary>
        /// Routes an event by the source type derived from its code. Unknown codes send a system
        /// message and stop. Panel events go to the base handler. Zone events go to the first child
        /// zone whose Number equals Param1. Device, loop, input and output events go to the first
        /// loop whose Number equals Param2. If no such child exists, the event is dropped.
        /// </summary>
        internal override void ProcessEvent(MidedexEvent ev)
        {
            var srcTypeById = MidedexUtils.GetEventSrcTypeById(ev.Code);

            switch (srcTypeById)
            {
                case TroubleSources.Unknown:
                    {
                        SendSysMessage(Resources.UnkEventCode + ev.Code);
                        return;
                    }
                case TroubleSources.Panel:
                    base.ProcessEvent(ev);
                    break;
                case TroubleSources.Zone:
                    {
                        var zoneFounded = FindFirstChild<MidedexZone>(z => z.Number == ev.Param1);
                        zoneFounded?.ProcessEvent(ev);
                        break;
                    }
                case TroubleSources.Device:
                case TroubleSources.Loop:
                case TroubleSources.Input:
                case TroubleSources.Output:
                    {
                        var loopFounded = FindFirstChild<MidedexLoop>(l => l.Number == ev.Param2);
                        loopFounded?.ProcessEvent(ev);
                        break;
                    }
            }
        }

        /// <summary>
        /// Reads the full fault list and hands it to ProcessFaults. Any missing answer or nonzero
        /// status returns false before ProcessFaults runs, so a partial list is never applied.
        /// </summary>
        bool checkFaults(Connector comm, Packet cmnPollAsw, ushort masterAddress)
        {
            bool isNeedListFault = (cmnPollAsw.Data[2] & 0x80) != 0;
            // Bit 7 of Data[2] is the list flag, and the other 15 bits with Data[3] form the
            // count; for example Data[2]=0x81 and Data[3]=0x02 give the flag set and count 0x0102
            // = 258.
            var cntFaults = (ushort)(((cmnPollAsw.Data[2] & 0x7F) << 8) | cmnPollAsw.Data[3]);

            if (_statesReaded && !isNeedListFault)
            {
                return true;
            }

            // The request command depends on the panel number: 0x60 for number 0, 0x54 for all
            // others.
            var ansCmd = (byte)(DrarerexParams.GetParamAsByte("number") == 0 ? 0x60 : 0x54);
            var faults = new List<MidedexFault>();

            // Faults are fetched one request each, by 1-based index split into high and low byte;
            // the 15-bit count keeps i from wrapping.
            for (ushort i = 1; i <= cntFaults; i++)
            {
                var packet = Packet.CreateRequest(masterAddress, ansCmd, (byte)(i >> 8), (byte)(i), DrarerexParams.GetParamAsByte("number"));
                var answer = comm.DoCommandSync(packet);
                if (answer == null || answer.Data[0] != 0)
                    return false;
                // A fault record is the six bytes after the status byte; records that fail to
                // parse are skipped, not treated as errors.
                var fault = MidedexFault.TryParse(answer.Data.GetRange(1, 6));
                if (fault != null)
                    faults.Add(fault);
            }

            ProcessFaults(faults);

            return true;
        }

        /// <summary>
        /// Reads event pages with command 0x53 and dispatches each event. Only a missing answer
        /// returns false.
        /// </summary>
        bool checkForEvents(Connector comm, ushort masterAddress, out bool needReadStates)
        {
            // Page 0x63 is used for panel number 0; other panels use their number minus one, so
            // number 4 reads page 3.
            var currentEventPage = (byte)0x63;
            if (DrarerexParams.GetParamAsByte("number") != 0)
                currentEventPage = (byte)(DrarerexParams.GetParamAsByte("number") - 1);

            // needReadStates starts true while states were never read, and becomes true as soon as
            // any event arrives.
            needReadStates = !_statesReaded;
            byte eventCnt;
            do
            {
                var sysState = comm.DoCommandSync(Packet.CreateRequest(masterAddress, 0x53, currentEventPage, 5, 0));
                if (sysState == null)
                {
                    return false;
                }

                // Each answer has 5 header bytes followed by 13-byte events; 70 data bytes give
                // (70-5)/13 = 5 events, and fewer than 18 bytes give none.
                eventCnt = (byte)((sysState.Data.Count - 5) / 13);
                if (eventCnt == 0)
                {
                    // On an empty page, bit 0x02 of Data[1] is checked only if nothing has already
                    // required a state read.
                    if (!needReadStates)
                    {
                        needReadStates = (sysState.Data[1] & 0x02) != 0;
                        System.Diagnostics.Trace.WriteLine($"ups poll: 53. Server zone fires = { needReadStates.ToString() }");
                    }
                    return true;
                }

                System.Diagnostics.Trace.WriteLine("ups poll: 53. Will check states in any cases, because new events present.");
                needReadStates = true;

                for (byte i = 0; i < eventCnt; i++)
                {
                    // Event i starts at offset 5 + i*13; events that fail to parse are skipped.
                    var ev = MidedexEvent.TryParse(sysState.Data.GetRange(5 + (i * 13), 13));
                    if (ev != null)
                        ProcessEvent(ev);
                }
            } while (eventCnt >= 5);

            return true;
        }

        /// <summary>
        /// Sends the common poll (0x6B) and the fires poll (0x55) first; each needs status byte 0.
        /// The list checks then run as a chain in which each runs only if all before it succeeded.
        /// The first six take their counts from the common answer and the last two from the fires
        /// answer. Only a complete success on a panel not yet synchronised sends the completion
        /// message and sets _statesReaded.
        /// </summary>
        internal bool checkForStates(Connector comm, ushort masterAddress)
        {
            var commonPoll = comm.DoCommandSync(Packet.CreateRequest(masterAddress, 0x6B, 0, 0, DrarerexParams.GetParamAsByte("number")));
            if (commonPoll == null || commonPoll.Data[0] != 0)
                return false;

            var firesPoll = comm.DoCommandSync(Packet.CreateRequest(masterAddress, 0x55, 0, 0, DrarerexParams.GetParamAsByte("number")));
            if (firesPoll == null || firesPoll.Data[0] != 0)
                return false;

            var successed = checkFaults(comm, commonPoll, masterAddress);
            successed = successed && checkDisabledDevices(comm, commonPoll, masterAddress);
            successed = successed && checkDisabledZones(comm, commonPoll, masterAddress);
            successed = successed && checkDisabledOutDevices(comm, commonPoll, masterAddress);
            successed = successed && checkActivatedInputs(comm, commonPoll, masterAddress);
            successed = successed && checkActivatedOutputs(comm, commonPoll, masterAddress);
            successed = successed && checkFiredDevices(comm, firesPoll, masterAddress);
            successed = successed && checkFiredZones(comm, firesPoll, masterAddress);

            if (successed && !_statesReaded)
            {
                SendSysMessage(Resources.StatesSyncCmpl);
                _statesReaded = true;
            }

            return successed;
        }

        /// <summary>
        /// Data[4] holds the list flag in bit 7 and the disabled-zone count in its low seven bits.
        /// The list starts at offset 3, and its first count bytes go to every child zone. An answer
        /// shorter than 3 plus the count makes GetRange throw, which Poll catches and reports as a
        /// failed poll.
        /// </summary>
        bool checkDisabledZones(Connector comm, Packet cmnPollAsw, ushort masterAddress)
        {
            bool needList = (cmnPollAsw.Data[4] & 0x80) != 0;
            var cntDisabled = (byte)(cmnPollAsw.Data[4] & 0x7F);

            if (_statesReaded && !needList)
            {
                return true;
            }

            var disabledZonesPoll = comm.DoCommandSync(Packet.CreateRequest(masterAddress, 0x6D, 1, 0, DrarerexParams.GetParamAsByte("number")));
            if (disabledZonesPoll == null || disabledZonesPoll.Data[0] != 0)
                return false;

            var disabledZones = disabledZonesPoll.Data.GetRange(3, cntDisabled);
            FindAllChildren<MidedexZone>(z => true).ForEach(z => 
            {
                z.CheckForDisable(disabledZones);
            });

            return true;
        }

        /// <summary>
        /// Data[5] and Data[6] give the flag and count for loops 1 and 2. The list starts at offset
        /// 5, and each entry carries the loop in bit 7 and the device in the low seven bits. For
        /// example, 0x85 is device 5 on loop 2 and 0x05 is device 5 on loop 1.
        /// </summary>
        bool checkDisabledDevices(Connector comm, Packet cmnPollAsw, ushort masterAddress)
        {
            bool needListL1 = (cmnPollAsw.Data[5] & 0x80) != 0;
            var cntDisabledL1 = (byte)(cmnPollAsw.Data[5] & 0x7F);
            bool needListL2 = (cmnPollAsw.Data[6] & 0x80) != 0;
            var cntDisabledL2 = (byte)(cmnPollAsw.Data[6] & 0x7F);

            if (_statesReaded && !needListL1 && !needListL2)
            {
                return true;
            }
            if (_statesReaded)
                System.Diagnostics.Trace.WriteLine($"uni poll: Panel: {CoreId}, disabled devices changed...");
            else
                System.Diagnostics.Trace.WriteLine($"uni poll: Panel: {CoreId} initial state. Checking for disables...");

            var disabledDiviciesPoll = comm.DoCommandSync(Packet.CreateRequest(masterAddress, 0x6D, 2, 0, DrarerexParams.GetParamAsByte("number")), true);
            if (disabledDiviciesPoll == null || disabledDiviciesPoll.Data[0] != 0)
                return false;

            var disableDevices = new Dictionary<byte, List<byte>>
            {
                {1, new List<byte>()},
                {2, new List<byte>()}
            };

            // The count is capped to the bytes after the 5-byte header: counts 3 and 4 with only
            // 10 data bytes give cnt 5 instead of 7.
            int cnt = cntDisabledL1 + cntDisabledL2 + 5 > disabledDiviciesPoll.Data.Count ? disabledDiviciesPoll.Data.Count - 5 : cntDisabledL1 + cntDisabledL2;
            disabledDiviciesPoll.Data.GetRange(5, cnt).ForEach(d =>
            {
                // (d >> 7) + 1 maps bit 7 to key 1 or 2, so every entry finds one of the two
                // prefilled lists.
                disableDevices[(byte)((d >> 7) + 1)].Add((byte)(d & 0x7F));
            });

            // Only loops numbered 1 or 2 are served, matching the two dictionary keys; each gets
            // its list even when it is empty.
            FindAllChildren<MidedexLoop>(l => l.Number == 1 || l.Number == 2).ForEach(loop =>
            {
                loop.CheckDisabledDevices(disableDevices[loop.Number]);
            });

            return true;
        }

        /// <summary>
        /// Uses the same entry layout as checkDisabledDevices, but with Data[7] and Data[8], list
        /// type 3 of command 0x6D, and CheckDisabledIODevices as the target.
        /// </summary>
        bool checkDisabledOutDevices(Connector comm, Packet cmnPollAsw, ushort masterAddress)
        {
            bool needListDISOL1 = (cmnPollAsw.Data[7] & 0x80) != 0;
            var cntDISOL1 = (byte)(cmnPollAsw.Data[7] & 0x7F);
            bool needListDISOL2 = (cmnPollAsw.Data[8] & 0x80) != 0;
            var cntDISOL2 = (byte)(cmnPollAsw.Data[8] & 0x7F);

            if (_statesReaded && !needListDISOL1 && !needListDISOL2)
            {
                return true;
            }

            var disabledOutDiviciesPoll = comm.DoCommandSync(Packet.CreateRequest(masterAddress, 0x6D, 3, 0, DrarerexParams.GetParamAsByte("number")));
            if (disabledOutDiviciesPoll == null || disabledOutDiviciesPoll.Data[0] != 0)
                return false;

            var disabledOutDevices = new Dictionary<byte, List<byte>>
            {
                {1, new List<byte>() },
                {2, new List<byte>() }
            };

            var cnt = cntDISOL1 + cntDISOL2;
            disabledOutDiviciesPoll.Data.GetRange(5, cnt).ForEach(d =>
            {
                disabledOutDevices[(byte)((d >> 7) + 1)].Add((byte)(d & 0x7F));
            });

            FindAllChildren<MidedexLoop>(l => l.Number == 1 || l.Number == 2).ForEach(loop =>
            {
                loop.CheckDisabledIODevices(disabledOutDevices[loop.Number]);
            });

            return true;
        }

        /// <summary>
        /// Only bit 7 of Data[9] decides whether to skip. The answer to command 0x6E, list 1, is
        /// read as two-byte pairs from offset 3. The first byte's bit 7 picks loop 1 or 2 and its
        /// low bits give the device, and the second byte is appended to that device's list. For
        /// example, pairs (0x03,0x01) and (0x03,0x02) give loop 1 device 3 the list [1,2].
        /// </summary>
        bool checkActivatedInputs(Connector comm, Packet cmnPollAsw, ushort masterAddress)
        {
            bool needList = (cmnPollAsw.Data[9] & 0x80) != 0;
            var rawCntInpActiv = cmnPollAsw.Data[9];

            if (_statesReaded && !needList)
            {
                return true;
            }

            var inputsStatePoll = comm.DoCommandSync(Packet.CreateRequest(masterAddress, 0x6E, 1, 0, DrarerexParams.GetParamAsByte("number")));
            if (inputsStatePoll == null || inputsStatePoll.Data[0] != 0)
                return false;

            var inpsL1 = new Dictionary<byte, List<byte>>();
            var inpsL2 = new Dictionary<byte, List<byte>>();

            for (int i = 3; i < inputsStatePoll.Data.Count; i += 2)
            {
                var dict = (inputsStatePoll.Data[i] & 0x80) == 0 ? inpsL1 : inpsL2;

                var devId = (byte)(inputsStatePoll.Data[i] & 0x7F);

                if (!dict.ContainsKey(devId))
                    dict[devId] = new List<byte>();

                dict[devId].Add(inputsStatePoll.Data[i + 1]);
            }

            FindAllChildren<MidedexLoop>(l => l.Number == 1 || l.Number == 2).ForEach(loop =>
            {
                loop.CheckActivatedIns(loop.Number == 1 ? inpsL1 : inpsL2);
            });

            return true;
        }

        /// <summary>
        /// Same pair parsing as checkActivatedInputs, but with Data[10] and list 2 of command 0x6E,
        /// delivered through CheckActivatedOuts.
        /// </summary>
        bool checkActivatedOutputs(Connector comm, Packet cmnPollAsw, ushort masterAddress)
        {
            bool needList = (cmnPollAsw.Data[10] & 0x80) != 0;
            var rawCntInpActiv = cmnPollAsw.Data[10];

            if (_statesReaded && !needList)
            {
                return true;
            }

            var outputsStatePoll = comm.DoCommandSync(Packet.CreateRequest(masterAddress, 0x6E, 2, 0, DrarerexParams.GetParamAsByte("number")));
            if (outputsStatePoll == null || outputsStatePoll.Data[0] != 0)
                return false;

            var outsL1 = new Dictionary<byte, List<byte>>();
            var outsL2 = new Dictionary<byte, List<byte>>();

            for (int i = 3; i < outputsStatePoll.Data.Count; i += 2)
            {
                var dict = (outputsStatePoll.Data[i] & 0x80) == 0 ? outsL1 : outsL2;

                var devId = (byte)(outputsStatePoll.Data[i] & 0x7F);

                if (!dict.ContainsKey(devId))
                    dict[devId] = new List<byte>();

                dict[devId].Add(outputsStatePoll.Data[i + 1]);
            }

            FindAllChildren<MidedexLoop>(l => l.Number == 1 || l.Number == 2).ForEach(loop =>
            {
                loop.CheckActivatedOuts(loop.Number == 1 ? outsL1 : outsL2);
            });

            return true;
        }

        /// <summary>
        /// Runs on every state pass with no early skip. The count is the low seven bits of the
        /// fires answer's Data[5], and each entry is fetched by 1-based index with command 0x56. An
        /// answer with a nonzero status or a zero Data[1] fails the whole check.
        /// </summary>
        bool checkFiredDevices(Connector comm, Packet firesPollAsw, ushort masterAddress)
        {
            var cntFiredDevices = (byte)(firesPollAsw.Data[5] & 0x7F);

            var firedDevs = new Dictionary<byte, List<byte>>
            {
                {1, new List<byte>() },
                {2, new List<byte>() }
            };

            for (byte i = 1; i <= cntFiredDevices; i++)
            {
                var thisPanelId = DrarerexParams.GetParamAsByte("number");
                var firedDevice = comm.DoCommandSync(Packet.CreateRequest(masterAddress, 0x56, i, 0, thisPanelId));
                if (firedDevice == null || firedDevice.Data[0] != 0 || firedDevice.Data[1] == 0)
                    return false;

                Trace.WriteLine($"ups poll: fired device. { CoreId }. CAN { thisPanelId }, answer CAN { firedDevice.Data[2] }. Skip = { firedDevice.Data[2] != 0 }");
                // Only entries whose Data[2] is zero are kept; the rest are logged as skipped.
                // Data[3] gives the loop in bit 7 and the device in its low bits.
                if (firedDevice.Data[2] == 0)
                    firedDevs[(byte)((firedDevice.Data[3] & 0x80) == 0 ? 1 : 2)].Add((byte)(firedDevice.Data[3] & 0x7F));
            }

            FindAllChildren<MidedexLoop>(l => l.Number == 1 || l.Number == 2).ForEach(loop =>
            {
                loop.CheckFiredDevices(firedDevs[loop.Number]);
            });

            return true;
        }

        /// <summary>
        /// Runs on every state pass. The low seven bits of Data[1] give how many entries to query
        /// with 0x57; the Data[2] count is only logged. Each answer must have status 0 and Data[1]
        /// equal to 1.
        /// </summary>
        bool checkFiredZones(Connector comm, Packet firesPollAsw, ushort masterAddress)
        {
            var cntF12Zones = (byte)(firesPollAsw.Data[1] & 0x7F);
            var cntF1Zones = (byte)(firesPollAsw.Data[2] & 0x7F);
            Trace.WriteLine($"ups poll: by 55. { CoreId } Before: tf12 { cntF12Zones }, tf1 { cntF1Zones }");

            var phase1 = new List<byte>();
            var phase2 = new List<byte>();

            for (byte i = 1; i <= cntF12Zones; i++)
            {
                var zonePoll = comm.DoCommandSync(Packet.CreateRequest(masterAddress, 0x57, i, 0, DrarerexParams.GetParamAsByte("number")));
                if (zonePoll == null || zonePoll.Data[0] != 0 || zonePoll.Data[1] != 1)
                    return false;

                var phase1Fire = (zonePoll.Data[2] & 0xC0) != 0;
                var phase2Fire = (zonePoll.Data[2] & 0xC0) != 0;

                // An entry counts when either of the top two bits of Data[2] is set. Its Data[7]
                // byte goes to phase1 when Data[9] is zero, and to phase2 otherwise.
                if ((zonePoll.Data[2] & 0xC0) != 0)
                    (zonePoll.Data[9] == 0 ? phase1 : phase2).Add(zonePoll.Data[7]);
            }

            Trace.WriteLine($"ups poll: by 57. { CoreId } Zones: in fire 1 { string.Join(" | ", phase1) }. In fire 2: { string.Join(" | ", phase2) }");
            // The FIRE state follows whether any entry was found. All child zones then receive
            // both lists.
            SendStateIfChanged(phase1.Count + phase2.Count > 0, "FIRE");

            FindAllChildren<MidedexZone>(z => true).ForEach(zone =>
            {
                zone.CheckForFires(phase1, phase2);
            });

            return true;
        }

        /// <summary>
        /// On a failed step, _statesReaded is cleared and doLinkRoutine(false) runs before
        /// returning false, so the next poll reads every list again. An exception is only logged;
        /// the flag and the link routine are left untouched.
        /// </summary>
        internal bool Poll(Connector comm, ushort masterAddress)
        {
            try
            {
                bool needReadStates;
                if (!checkForEvents(comm, masterAddress, out needReadStates))
                {
                    _statesReaded = false;
                    doLinkRoutine(false);
                    return false;
                }
                if (needReadStates)
                {
                    if (!checkForStates(comm, masterAddress))
                    {
                        _statesReaded = false;
                        doLinkRoutine(false);
                        return false;
                    }
                }
                if (!doReacts(comm, masterAddress))
                {
                    _statesReaded = false;
                    doLinkRoutine(false);
                    return false;
                }
                return true;
            }
            catch(Exception e)
            {
                System.Diagnostics.Trace.WriteLine($"midedex panel { CoreId } global: poll. {e.ToString()}");
                return false;
            }
        }

        /// <summary>
        /// Only queues the request; it is sent later by doReacts during Poll.
        /// </summary>
        internal override void AddReact(React react)
        {
            lock (_reactsLocker)
            {
                _reacts.Enqueue(react);
            }
        }

        /// <summary>
        /// Handles successful answers to command 0x63, the GET_DATETIME request. The seven bytes
        /// after the status byte are parsed as a date and time and reported, or a wrong-date
        /// message is sent if parsing fails.
        /// </summary>
        void onReactExecuted(React react, Packet answer)
        {
            if (react.Packet.Command == 0x63)
            {
                DateTime ucDt;
                if (MidedexUtils.TryParseMidedexDateTime(answer.Data.GetRange(1, 7), out ucDt))
                {
                    SendSysMessage($"{Resources.PanelDate}{ ucDt }");
                }
                else
                    SendSysMessage($"{Resources.PanelWrongDate}");
            }
        }

        /// <summary>
        /// Sends at most ten queued requests per poll, and the rest wait for later polls. Each
        /// dequeue takes the lock, but the send runs outside it, so AddReact is not blocked during
        /// I/O. A request with a null Source is dequeued without being sent. A missing answer
        /// returns false, and that request has already left the queue.
        /// </summary>
        bool doReacts(Connector comm, ushort masterAddress)
        {
            lock (_reactsLocker)
            {
                if (_reacts.Count == 0)
                    return true;
            }

            for (int i = 0; i < 10 && _reacts.Count > 0; i++)
            {
                React react = null;
                lock (_reactsLocker)
                {
                    if (_reacts.Count == 0)
                        return true;
                    react = _reacts.Dequeue();
                }
                if (react.Source != null)
                {
                    var answer = comm.DoCommandSync(react.Packet);
                    if (answer == null)
                        return false;

                    // The result message, and onReactExecuted on status 0, happen only for
                    // requests that carry Echo text.
                    if (!string.IsNullOrEmpty(react.Echo) && react.Source != null)
                    {
                        react.Source.SendSysMessage($"{string.Format(Resources.ActionFmt, answer.Data[0] == 0x00 ? Resources.Executed : Resources.Failed, react.Echo)}");
                        if (answer.Data[0] == 0)
                            onReactExecuted(react, answer);
                    }
                }
            }
            return true;
        }

        internal bool IsInFire()
        {
            // True while the current states include FIRE, the state name set through
            // SendStateIfChanged in checkFiredZones.
            return _currentStates.Contains("FIRE");
        }

        /// <summary>
        /// Panel number 0 uses command 0x29 with argument 0; other panels use 0x2A with their
        /// number minus one, so Number 3 gives 0x2A and 2. Each action sends its own single-bit
        /// value as the next argument. Unknown actions are ignored.
        /// </summary>
        internal void ProcessReactFromRoot(string action, ushort masterAddress)
        {
            byte delimForCmd = Number == 0 ? (byte)0x00 : (byte)(Number - 1);
            byte cmdB = Number == 0 ? (byte)0x29 : (byte)0x2A;
            switch(action)
            {
                case "OFF_BEEP_TONE":
                    AddReact(new React(Packet.CreateRequest(masterAddress, cmdB, delimForCmd, (byte)(0x001), 0), this, Resources.ActionStopBeeper));
                    break;
                case "GO_TO_FIRE2":
                    AddReact(new React(Packet.CreateRequest(masterAddress, cmdB, delimForCmd, (byte)(0x004), 0), this, Resources.ActionForceF2));
                    break;
                case "EXT_SWITCH_TO_F2":
                    AddReact(new React(Packet.CreateRequest(masterAddress, cmdB, delimForCmd, (byte)(0x008), 0), this, Resources.ActionExtraTime));
                    break;
                case "OFF_SIREN":
                    {
                        // The siren request is queued only while FIRE is present.
                        if (_currentStates.Contains("FIRE"))
                            AddReact(new React(Packet.CreateRequest(masterAddress, cmdB, delimForCmd, (byte)(0x010), 0), this, Resources.ActionStopSiren));
                        break;
                    }
                case "RESET_FIRES":
                    {
                        // The reset is queued only while FIRE is present or some loop reports
                        // activated inputs.
                        if (_currentStates.Contains("FIRE") || isActivatedInputsExists())
                            AddReact(new React(Packet.CreateRequest(masterAddress, cmdB, delimForCmd, (byte)(0x002), 0), this, Resources.ActionResetFires));
                        break;
                    }
                case "SET_DATETIME":
                    {
                        var req = Packet.CreateRequest(masterAddress, 0x23, 0, 0, Number);
                        // The current date and time bytes are appended after the standard request
                        // fields.
                        req.Data.AddRange(MidedexUtils.GetCurDateTimeMidedexBytes());
                        AddReact(new React(req, this, Resources.ActionDTSync));
                        break;
                    }
            }

        }

        bool isActivatedInputsExists()
        {
            return FindFirstChild<MidedexLoop>(l => l.IsActivatedInputsExists()) != null;
        }

        protected override void onInit(Msg message)
        {
            // Only panel 0 sets the root's master address. Every panel registers for polling
            // before base initialisation.
            if (Number == 0)
                GetParent<MidedexRoot>().SetMasterAddress(Address);
            GetParent<MidedexRoot>().AddToPoll(this);
            base.onInit(message);
        }

        protected override void onDelete()
        {
            GetParent<MidedexRoot>().RemoveFromPoll(this);
        }

        protected override void onMessage(Msg message)
        {
            // All messages are ignored while the root's master address is 0.
            var masterAddress = GetParent<MidedexRoot>().GetMasterAddress();
            if (masterAddress == 0)
                return;
            switch (message.Action)
            {
                case "REFRESH_STATES":
                    // Only clears the flag; the next Poll then reads states and fetches every list
                    // in full.
                    _statesReaded = false;
                    break;
                case "RESTART":
                    {
                        AddReact(new React(Packet.CreateRequest(masterAddress, 0x20, 0, 0, Number), this, Resources.ActionRestartPanel));
                    }
                    break;
                case "GET_DATETIME":
                    {
                        AddReact(new React(Packet.CreateRequest(masterAddress, 0x63, 0, 0, Number), this, Resources.ActionDTReq));
                    }
                    break;
                case "SYNC_CFG":
                    {
                        GetParent<MidedexRoot>().BeginSyncPanel(Number);
                        break;
                    }
                case "STOP_SYNC":
                    {
                        GetParent<MidedexRoot>().StopReading();
                        break;
                    }
            }
        }
    }
}

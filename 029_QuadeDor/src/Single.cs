/*
 * Drives a single-type controller that has up to twelve SingleZone children. Mode commands from
 * the core are queued as reactions. getWriteCfgReactions turns the zone children's settings into
 * commands for thresholds, gains, the PC mask and the mode. Each poll maps the state answer to
 * ARMED, DISARMED or alarm states and passes arm, disarm and alarm changes to the zones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
    /// <summary>
    /// Класс объекта типа "ДУ" (блок "Melronor-одинарный")
    /// </summary>
    internal class Single : PollableBase
    {
        internal bool IsDisarmed
        {
            get
            {
                return _currentStates.Contains("DISARMED");
            }
        }

        internal Single(Msg message) : base(message) { }

        protected override void onCustomMessage(Msg message)
        {
            switch (message.Action)
            {
                case "SET_WORK_MODE":
                case "SET_ADJUST_MODE":
                    // The mode byte is ctrl_mode ORed with 0x40 when antimask is set and with 0x20
                    // for adjust mode. For example, ctrl_mode 0x80 with antimask gives 0xC0, or
                    // 0xE0 in adjust mode.
                    var wMode = (byte)(DrarerexParams.GetParamAsByte("ctrl_mode")
                        | (DrarerexParams.GetParamAsBool("antimask") ? 0x40 : 0));

                    if (message.Action == "SET_ADJUST_MODE") wMode |= 0x20;

                    _reactQueue.Enqueue(new MelronorReact(LogicAddress, Proto.Commands.CF_LED,
                        new List<byte> { 0x22, 0x00, wMode, 0x00, 0x00 }, melronor_run.Properties.Resources.CmdInfo8));
                    break;
                default:
                    break;
            }
        }

        protected override List<MelronorReact> getWriteCfgReactions()
        {
            var rts = new List<MelronorReact>();
            // Twelve zeroed defaults, so a zone with no child object is written with flag,
            // threshold and gain all 0.
            var cfgs = new[] { new Tuple<bool, byte, byte>(false, 0, 0), new Tuple<bool, byte, byte>(false, 0, 0),
                               new Tuple<bool, byte, byte>(false, 0, 0), new Tuple<bool, byte, byte>(false, 0, 0),
                               new Tuple<bool, byte, byte>(false, 0, 0), new Tuple<bool, byte, byte>(false, 0, 0),
                               new Tuple<bool, byte, byte>(false, 0, 0), new Tuple<bool, byte, byte>(false, 0, 0),
                               new Tuple<bool, byte, byte>(false, 0, 0), new Tuple<bool, byte, byte>(false, 0, 0),
                               new Tuple<bool, byte, byte>(false, 0, 0), new Tuple<bool, byte, byte>(false, 0, 0) }.ToList();

            // Zone address 1 to 12 selects slot address−1, and an address outside that range
            // throws. Item1 is active_pc, so active_auto is not written.
            FindAllChildren<SingleZone>(z => true, false).ForEach(z => cfgs[z.LogicAddress - 1] =
                new Tuple<bool, byte, byte>(z.DrarerexParams.GetParamAsBool("active_pc"),
                    z.DrarerexParams.GetParamAsByte("treshold"), z.DrarerexParams.GetParamAsByte("gain")));

            // Each group writes four zones to parameters 21+i and 26+i, which are 0x15 to 0x17 and
            // 0x1A to 0x1C, the same ones DeviceSearcher reads.
            for (byte i = 0; i < 3; i++)
            {
                var zoneCfgs = cfgs.GetRange(i * 4, 4);
                var thresholds = new List<byte> { (byte)(21 + i) };
                thresholds.AddRange(zoneCfgs.Select(x => x.Item2));
                var gains = new List<byte> { (byte)(26 + i) };
                gains.AddRange(zoneCfgs.Select(x => x.Item3));

                rts.Add(new MelronorReact(LogicAddress, Proto.Commands.CF_PARSAVE,
                    thresholds, string.Format(melronor_run.Properties.Resources.CfgSingleEcho1Fmt, i * 4 + 1, (i + 1) * 4)));

                rts.Add(new MelronorReact(LogicAddress, Proto.Commands.CF_PARSAVE,
                    gains, string.Format(melronor_run.Properties.Resources.CfgSingleEcho2Fmt, i * 4 + 1, (i + 1) * 4)));
            }

            // Bit i stands for zone i+1, and the mask is sent high byte first. For example, zones
            // 1 and 12 give 0x0801, sent as 0x08 then 0x01.
            ushort autos = 0;
            for (int i = 0; i < 12; i++)
            {
                if (cfgs[i].Item1) autos |= (ushort)(1 << i);
            }
            rts.Add(new MelronorReact(LogicAddress, Proto.Commands.CF_LED,
                new List<byte> { 0x21, 0x00, 0x00, (byte)((autos >> 8) & 0xFF), (byte)(autos & 0xFF) },
                melronor_run.Properties.Resources.CfgSingleEcho3));

            // Unlike onCustomMessage, this mode write always sets 0x10.
            var wMode = (byte)(0x10 | DrarerexParams.GetParamAsByte("ctrl_mode")
                       | (DrarerexParams.GetParamAsBool("antimask") ? 0x40 : 0));
            rts.Add(new MelronorReact(LogicAddress, Proto.Commands.CF_LED,
                new List<byte> { 0x22, 0x00, wMode, 0x00, 0x00 }, melronor_run.Properties.Resources.CfgSingleEcho4));

            return rts;
        }

        protected override bool tryGetBasePollStates(Transport transport, out List<string> newStates)
        {
            var ans = transport.DoCommandSync(new MelronorPacket(LogicAddress, Proto.Commands.CF_REQSTATE), 3);

            if (ans == null)
            {
                newStates = null;
                return false;
            }
            else
            {
                newStates = new List<string>();
                var zones = FindAllChildren<SingleZone>(false);
                var skipAlarms = DrarerexParams.GetParam("skip_alarms") == "1";

                switch ((Proto.Answers)ans.Command)
                {
                    case Proto.Answers.ANS_STATENORM:
                        newStates.Add("ARMED");
                        zones.ForEach(z => z.ArmDisarm(true, false));
                        zones.ForEach(z => z.ReleasePhisycalAlarm());
                        // WAS_ALARM is added when any zone still reports WasAlarm after the
                        // release.
                        if (zones.Any(z => z.WasAlarm)) newStates.Add("WAS_ALARM");
                        break;
                    case Proto.Answers.ANS_STATENOPROT:
                        newStates.Add("DISARMED");
                        // skip_alarms counts as set only when the parameter is exactly "1".
                        zones.ForEach(z => z.ArmDisarm(false, !skipAlarms));
                        break;
                    case Proto.Answers.ANS_STATE:
                        //в случае, если пропускаем тревоги на разоруженном ДУ - возвращем свое состояние и выходим
                        if (_currentStates.Contains("DISARMED") & skipAlarms)
                        {
                            // When the controller is already disarmed and alarms are skipped, the
                            // answer is ignored.
                            newStates.Add("DISARMED");
                            return true;
                        }
                        processNewState(ans.Data, newStates);
                        // An existing zone is alarmed only when Data[0] is 4 and alarms are not
                        // skipped. Every other zone is released either way, and a zone number of 0
                        // changes no zone.
                        var zoneNumber = ans.Data[4];
                        if (zoneNumber != 0)
                        {
                            var zoneAlarmed = zones.FirstOrDefault(z => z.LogicAddress == zoneNumber);
                            //если пропускаем тревоги - не поднимаем тревогу
                            if (zoneAlarmed != null && ans.Data[0] == 4 && !skipAlarms)
                            {
                                zoneAlarmed.SetPhisycalAlarm();
                            }

                            zones.Where(z => z.LogicAddress != zoneNumber).ToList()
                                .ForEach(z => z.ReleasePhisycalAlarm());
                        }
                        break;
                    // Other answers give an empty state list but still count as a successful poll.
                    default:
                        break;
                }
            }

            return true;
        }
    }
}

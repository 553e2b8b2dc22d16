/*
 * Stands for one SNMP value of its parent device, addressed by an OID and frame type read from its
 * parameters. It registers with the nearest request registrator on init and unregisters on delete
 * or disable. The registrator can pull a GET request, the repeat interval, the enabled flag and
 * any queued SET requests; SET requests are built from incoming "SET" messages. When the device
 * hands it a received variable, it emits VALUE_CHANGED, applies the rule named by rule_id to
 * produce states, custom events and a progress indicator, and then publishes the value as an
 * analog parameter.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
    internal class SNMPChannel: SNMPTreeBase, IRequestable
    {
        /// <summary>
        /// Last scale position sent in a PROGRESS_PARAMS message, or null when the indicator is
        /// hidden or was never shown; it suppresses repeats and decides whether a hide message is
        /// needed.
        /// </summary>
        private double? _lastIndicatorValue = null;
        /// <summary>
        /// Last value text sent as an analog parameter; a null value resets it to empty so the next
        /// non-null value is sent again.
        /// </summary>
        private string _lastAnalogParam = string.Empty;
        /// <summary>
        /// SET requests built from SET messages wait here until TryGetSetRequest takes them; the
        /// concurrent queue allows enqueuing and dequeuing from different threads.
        /// </summary>
        private ConcurrentQueue<Tuple<IPEndPoint, List<byte>>> _setRequests = new ConcurrentQueue<Tuple<IPEndPoint, List<byte>>>();

        internal SNMPOID OID { get; private set; }

        internal SNMPFrame Type { get; private set; }

        internal SNMPVariable Variable { get; private set; }

        public TimeSpan RepeatInterval { get; private set; }

        public bool RequestEnabled { get; private set; }

        public Tuple<IPEndPoint, List<byte>> GetRequest()
        {
            // A fresh GET for this OID is built on every call, with a Null-typed value since a get
            // carries no data; the parent device chooses the version, the community or user, and
            // the request id.
            return GetParent<SNMPDevice>().CreateRequest(SNMPFrame.GetRequest, new SNMPVariable(OID, SNMPFrame.Null));
        }

        public bool TryGetSetRequest(out Tuple<IPEndPoint, List<byte>> request)
        {
            // Returns false when nothing is queued; each request is handed out once, in the order
            // the SET messages arrived.
            return _setRequests.TryDequeue(out request);
        }

        internal SNMPChannel(Msg prms) : base(prms) { }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            updateParam();
            // Registering with the nearest IRequestRegistrator ancestor exposes this channel's
            // requests to it; onDelete and onDisable register it as false again.
            GetParent<IRequestRegistrator>().Register(this, true);
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            updateParam();
        }

        private void updateParam()
        {
            try
            {
                // OID is replaced before the type is read, so if reading the type throws, OID
                // already holds the new value while Variable keeps the old one.
                OID = SNMPOID.Parse(DrarerexParams.GetParam("channel_oid"));
                // The integer is cut to its low byte before becoming a frame type, e.g. 258
                // becomes 2.
                Type = (SNMPFrame)(byte)DrarerexParams.GetParamAsInt32("channel_type");
                SNMPVariable var = new SNMPVariable(OID, Type);
                // Only a change of OID or type replaces the stored variable and hides any shown
                // indicator; reapplying unchanged parameters keeps the last received value.
                if (!object.Equals(Variable, var))
                {
                    Variable = var;
                    applyIndicator(decimal.Zero, null);
                }
            }
            catch (Exception ex)
            {
                // A failure returns before the interval and flag are read, so RequestEnabled stays
                // false until a later update parses successfully.
                RequestEnabled = false;
                SendMessage("SYSTEM_MESSAGE", ex.Message);
                return;
            }
            // request_interval is in whole seconds, e.g. 30 gives a 30-second RepeatInterval.
            RepeatInterval = TimeSpan.FromSeconds(DrarerexParams.GetParamAsInt32("request_interval"));
            RequestEnabled = DrarerexParams.GetParamAsBool("request_enabled");
        }

        protected override void onMessage(Msg message)
        {
            if (message.Action == "GET_MIB_INFO")
            {
                Msg sendMessage = new Msg(CoreType, CoreId, "MIB_INFO");
                // Before any variable exists there is no OID, so an empty digest string goes to
                // the MIB lookup.
                string oid = Variable != null ? Variable.OID.GetDigestString() : string.Empty;
                sendMessage.SetParam("mib", Utils.GetMIBFromOID(oid));
                TreeBase.SendMessage(sendMessage);
            }
            if(message.Action == "SET")
            {
                try
                {
                    // The val text is converted according to the configured type; a value that
                    // does not fit throws and is reported rather than queued.
                    SNMPVariable var = SNMPVariable.Create(OID, Type, message.GetParam("val"));
                    Tuple<IPEndPoint, List<byte>> request = GetParent<SNMPDevice>().CreateRequest(SNMPFrame.SetRequest, var);
                    _setRequests.Enqueue(request);
                }
                catch (Exception ex)
                {
                    SendMessage("SYSTEM_MESSAGE", string.Format(snmpwrapper_run.Properties.Resources.ERROR_CMD, message.GetParam("txt"), ex.Message));
                }
            }
        }

        protected override void onDelete()
        {
            base.onDelete();
            GetParent<IRequestRegistrator>().Register(this, false);
        }

        protected override void onDisable()
        {
            base.onDisable();
            GetParent<IRequestRegistrator>().Register(this, false);
        }

        /// <summary>
        /// needCheck is false for trap packets (see SNMPDevice.ProcessPacket), which forces
        /// processing even when the value equals the stored one; the new variable is stored in
        /// every case so the next comparison uses it.
        /// </summary>
        internal void ProcessVariable(SNMPVariable variable, bool needCheck = true)
        {
            if (!needCheck || !variable.Equals(Variable))
            {
                // skip_vc set to 1 suppresses only VALUE_CHANGED; rule checking and analog
                // parameters still run.
                if(DrarerexParams.GetParam("skip_vc") != "1")
                {
                    string stringValue = variable.GetCorrectedStringValue();
                    Msg msgVC = new Msg(CoreType, CoreId, "VALUE_CHANGED");
                    msgVC.SetParam("param0", stringValue);
                    msgVC.SetParam("value_str", stringValue);
                    msgVC.SetParam("type_str", variable.Type.ToString());
                    msgVC.SetParamInt("type_dec", (byte)variable.Type);
                    TreeBase.SendMessage(msgVC);
                }
                checkRule(variable);
                processAnalogParams(variable);
            }
            Variable = variable;
        }

        /// <summary>
        /// Maps a value linearly from the option's value range onto its scale range. Example:
        /// values 0..200 and scale 0..100 give x 50, y 0.25 and position 25 for the value 50. The
        /// value 400 gives 200, since nothing is clamped. The value -50 also gives 25, because the
        /// distance from ValueMin is absolute. A zero-width value range yields ScaleMin.
        /// </summary>
        private void applyIndicator(decimal variableValue, RuleIndicatorOption indicatorOption)
        {
            if (indicatorOption != null)
            {
                decimal scaleAmpl = (decimal)(indicatorOption.ScaleMax - indicatorOption.ScaleMin);
                decimal valuesAmpl = (decimal)Math.Abs(indicatorOption.ValueMax - indicatorOption.ValueMin);
                decimal x = Math.Abs(variableValue - (decimal)indicatorOption.ValueMin);
                decimal y = valuesAmpl != decimal.Zero ? x / valuesAmpl : decimal.Zero;
                // Midpoints round away from zero, so 24.5 becomes 25.
                int needValue = (int)Math.Round((decimal)indicatorOption.ScaleMin + y * scaleAmpl, MidpointRounding.AwayFromZero);
                if (!_lastIndicatorValue.HasValue || _lastIndicatorValue.Value != needValue)
                {
                    Msg msgInd = new Msg(CoreType, CoreId, "PROGRESS_PARAMS");
                    msgInd.SetParamInt("value", needValue);
                    msgInd.SetParam("color", string.Format("{0}:{1}:{2}", indicatorOption.ColorRed, indicatorOption.ColorGreen, indicatorOption.ColorBlue));
                    msgInd.SetParamInt("hide_progress", 0);
                    TreeBase.SendMessage(msgInd);
                }
                _lastIndicatorValue = needValue;
            }
            else if (_lastIndicatorValue.HasValue)
            {
                // Hiding happens once: afterwards the stored position is null, so further calls
                // without an option do nothing.
                Msg msgInd = new Msg(DrarerexParams.SourceType, DrarerexParams.SourceId, "PROGRESS_PARAMS");
                msgInd.SetParamInt("hide_progress", 1);
                TreeBase.SendMessage(msgInd);
                _lastIndicatorValue = null;
            }
        }

        /// <summary>
        /// Applies every option of the rule found by rule_id among the root's children. With no
        /// rule id, no such rule, or no matching option, it returns early and the previous states
        /// and indicator remain.
        /// </summary>
        private void checkRule(SNMPVariable variable)
        {
            string ruleId = DrarerexParams.GetParam("rule_id");
            if (string.IsNullOrWhiteSpace(ruleId)) return;
            SNMPRule foundRule = GetParent<SNMPRoot>().FindFirstChild<SNMPRule>(c => c.CoreId == ruleId, false);
            if (foundRule == null) return;
            List<RuleDigitOption> digitOptions;
            List<RuleStringOption> stringOptions;
            RuleIndicatorOption indicatorOption;
            if (!foundRule.TryGetSuitableOptions(variable, out digitOptions, out stringOptions, out indicatorOption)) return;
            // Events come from options in Event or Both mode with non-blank text, paired with
            // their number; states come from options in State or Both mode regardless of text.
            List<Tuple<string, int>> eventsSends = digitOptions.Where(digitOption => !string.IsNullOrWhiteSpace(digitOption.Text) && (digitOption.Mode == UseModes.Event || digitOption.Mode == UseModes.Both)).Select(digitOption => Tuple.Create(digitOption.Text, digitOption.Number)).ToList();
            List<string> newStates = digitOptions.Where(digitOption => digitOption.Mode == UseModes.State || digitOption.Mode == UseModes.Both).Select(digitOption => string.Format("STATE{0}", digitOption.Number)).ToList();
            eventsSends.AddRange(stringOptions.Where(stringOption => !string.IsNullOrWhiteSpace(stringOption.Text) && (stringOption.Mode == UseModes.Event || stringOption.Mode == UseModes.Both)).Select(stringOption => Tuple.Create(stringOption.Text, stringOption.Number)));
            newStates.AddRange(stringOptions.Where(stringOption => stringOption.Mode == UseModes.State || stringOption.Mode == UseModes.Both).Select(stringOption => string.Format("STATE{0}", stringOption.Number)));
            // Duplicates collapse, e.g. a digit and a string option both numbered 3 in State mode
            // give one STATE3. When no option sets a state, the set becomes NORMAL.
            newStates = newStates.Distinct().ToList();
            if (newStates.Count == 0) newStates.Add("NORMAL");
            // States are compared as sets, so a state message goes out only when the set actually
            // changes.
            compareAndSendNewStates(newStates);
            if (DrarerexParams.GetParam("skip_ce") != "1")
            {
                // Tuple equality is by value, so repeated text and number pairs send a single
                // CUSTOM_EVENT.
                List<Tuple<string, int>> eventsSendsDistinct = eventsSends.Distinct().ToList();
                eventsSendsDistinct.ForEach(e =>
                {
                    Msg msgCust = new Msg(CoreType, CoreId, "CUSTOM_EVENT");
                    msgCust.SetParam("param0", e.Item1);
                    msgCust.SetParamInt("param1", e.Item2);
                    TreeBase.SendMessage(msgCust);
                });
            }
            
            if(indicatorOption != null)
            {
                // Convert.ToDecimal throws for values that are not numeric, such as a non-numeric
                // string.
                applyIndicator(Convert.ToDecimal(variable.Value), indicatorOption);
            }
            else
            {
                applyIndicator(decimal.Zero, null);
            }
        }

        private void processAnalogParams(SNMPVariable variable)
        {
            // Clearing the remembered text guarantees that the next non-null value is sent.
            if(variable.Value == null)
            {
                _lastAnalogParam = string.Empty;
                return;
            }
            string value = variable.Value.ToString();
            // The remembered text changes only when a message is sent, so it stays the same while
            // skip_ap is 1; delete_previous makes this single Value entry replace the earlier
            // list.
            if(DrarerexParams.GetParam("skip_ap") != "1" && _lastAnalogParam != value)
            {
                Msg msgAP = new Msg(CoreType, CoreId, "ANALOG_PARAMS", string.Empty);
                msgAP.SetParamInt("delete_previous", 1);
                msgAP.SetParamInt("ANALOG.count", 1);
                msgAP.SetParam(string.Format("ANALOG.name.{0}", 0), "Value ");
                msgAP.SetParam(string.Format("ANALOG.value.{0}", 0), " " + value);
                msgAP.SetParam(string.Format("ANALOG.unit.{0}", 0), string.Empty);
                TreeBase.SendMessage(msgAP);
                _lastAnalogParam = value;
            }
        }
    }
}

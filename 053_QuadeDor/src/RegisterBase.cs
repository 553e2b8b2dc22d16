/*
 * Shared logic of Modbus register nodes: reading a block of registers, turning the raw data into a
 * value and reporting changes. Poll retries the read up to three times and hands the data to
 * _interpretation. When the value's text changes, processReadResponse sends VALUE_CHANGED, analog
 * params, rule states, custom events and an indicator update. Polling is registered through
 * ModbusRoot.ChangeRegisterPoll when OnInistPassed fires or address or enable flag change, and is
 * removed in onDelete. Subclasses add work after each good read by overriding poll.
 */
using DRAREREX.Misc;
using QuadeDor.modbuswrapper_run.Protocol;
using QuadeDor.modbuswrapper_run.Utility;
using QuadeDor.Transport;
using QuadeDor.modbuswrapper_run.Properties;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ModbusResponse = QuadeDor.modbuswrapper_run.Protocol.ModbusResponse;

namespace QuadeDor
{
    internal abstract class RegisterBase : ModbusTreeBase
    {
        #region Propreties

        internal ushort Address { get; private set; }

        #endregion

        #region Data

        /// <summary>
        /// Last interpreted value. It is set to null on a Modbus error or failed interpretation, so
        /// the next good read counts as a change and every report is sent again.
        /// </summary>
        private RegisterValue _lastValue;
        /// <summary>
        /// Scale value last sent to the indicator. Null means no indicator is shown, which lets
        /// applyIndicator send the hide message once.
        /// </summary>
        private int? _lastIndicatorValue;
        /// <summary>
        /// Error code last reported, used to suppress repeats. 0xFF marks data that could not be
        /// interpreted.
        /// </summary>
        private byte? _error;

        private RegisterSettingsBase _interpretation;
        private bool _pollEnabled;
        /// <summary>
        /// Set in onMessage and read on the poll path; volatile keeps reads current if these run on
        /// different threads.
        /// </summary>
        private volatile bool _mdlDebugEnabled;
        private readonly Protocol.Commands _readCommand;
        private readonly Func<string, RegisterSettingsBase> _settingsParseFunc;

        private ModbusRule _rule;

        #endregion

        #region CTOR

        /// <summary>
        /// The rule and the poll registration are resolved only when ModbusRoot.OnInistPassed
        /// fires. defSettings and settingsParseFunc are required, and defSettings serves as the
        /// interpretation until onInit parses the options.
        /// </summary>
        protected RegisterBase(Msg prms, Protocol.Commands readCommand, RegisterSettingsBase defSettings, Func<string, RegisterSettingsBase> settingsParseFunc) : base(prms)
        {
            ModbusRoot.OnInistPassed += onInistPassed;

            //Values

            _rule = null;
            _lastValue = null;
            _lastIndicatorValue = null;
            _pollEnabled = false;
            _mdlDebugEnabled = false;

            _readCommand = readCommand;
            _interpretation = defSettings ?? throw new ArgumentNullException("def settings is null");
            _settingsParseFunc = settingsParseFunc ?? throw new ArgumentNullException("settings parse func is null");
        }

        #endregion

        #region API

        internal byte? DeviceAddress
        {
            get { return GetParent<ModbusDevice>().Address; }
        }

        #endregion

        #region Handlers

        internal void onInistPassed()
        {
            string ruleId = DrarerexParams.GetParam(ModbusParams.RULE_ID);
            // An empty RULE_ID means no rule; otherwise the first ModbusRule under the root with a
            // matching CoreId is used, or null if none matches.
            _rule = string.IsNullOrEmpty(ruleId) ? null : GetParent<ModbusRoot>().FindFirstChild<ModbusRule>(r => r.CoreId == ruleId, false);
            // Only enabled registers are registered here; a disabled one is left alone.
            if (_pollEnabled)
                GetParent<ModbusRoot>().ChangeRegisterPoll(this, true);
        }

        #endregion

        #region Communication

        /// <summary>
        /// Returns false only when no response arrived. A Modbus error answer still returns true,
        /// since the device replied, and is reported as OPERATION_ERROR with its description.
        /// Success sends successEcho as a system message.
        /// </summary>
        protected async Task<bool> executeWriteValue(ITransport transport, WriteRegistersRequest request, string successEcho)
        {
            ModbusResponse response = await transport.Execute<ModbusResponse>(request, ModbusResponse.Convert);
            if (response == null)
            {
                SendMessage(ModBusEvents.OPERATION_ERROR, string.Empty);
                return false;
            }

            if (response.Error.HasValue)
            {
                SendMessage(ModBusEvents.OPERATION_ERROR, getErrorDescription(response.Error.Value));
                return true;
            }

            SendSystemMessage(successEcho);
            return true;
        }

        internal ChannelOptions GetChannelOptions()
        {
            // Null while polling is disabled.
            return _pollEnabled ? GetParent<ModbusDevice>().ChannelOptions : null;
        }

        private void processErrorResponse(byte error)
        {
            // Reports only when the code differs from the last one, e.g. code 2 on three polls in
            // a row gives one message.
            if (!_error.HasValue || _error.Value != error)
            {
                SendSystemMessage(Resources.ERROR_CAPTION + ": " + getErrorDescription(error));
                _error = error;
            }
        }

        private static string getErrorDescription(byte error)
        {
            // Gives the name and the code, or UNKNOWN with the code when Protocol.Errors has no
            // such member.
            return string.Format("{0} ({1})", Enum.IsDefined(typeof(Protocol.Errors), error) ? ((Protocol.Errors)error).ToString() : "UNKNOWN", error);
        }

        internal async Task<bool> Poll(ITransport transport)
        {
            var readRequest = new ReadRegistersRequest(Address, _interpretation.RegistersCount, _readCommand);
            ReadRegisterResponse readDataResponse = null;
            byte tryCounter = 0;
            // Up to three attempts. A null response counts as no answer and is retried; the first
            // non-null response ends the loop.
            while (tryCounter < 3)
            {
                tryCounter++;
                readDataResponse = await transport.Execute<ReadRegisterResponse>(readRequest, ReadRegisterResponse.Convert);
                if (readDataResponse != null)
                    break;
            }

            //соединение не установлено. Можно сразу выйти
            if (readDataResponse == null)
                return false;

            //Modbus ошибка. Но соединение установлено — вЕрнем true
            if (readDataResponse.Error.HasValue)
            {
                processErrorResponse(readDataResponse.Error.Value);
                _lastValue = null;
                return true;
            }

            // The device step is awaited before this register's data is processed, and the result
            // of the subclass poll becomes the method's result.
            await GetParent<ModbusDevice>().ProcessRegisterValueRead(transport);
            processReadResponse(readDataResponse);
            return await poll(transport);
        }

        /// <summary>
        /// Extension point run after each good read; the default does nothing and reports success.
        /// </summary>
        internal virtual async Task<bool> poll(ITransport transport)
        {
            return await Task.FromResult(true);
        }


        private void processReadResponse(ModbusResponse response)
        {
            RegisterValue newValue = null;
            bool interpretationSucceess;
            try
            {
                interpretationSucceess = _interpretation.TryInterpret(response.Data.ToArray(), out newValue);
                // _error is cleared whenever TryInterpret returns, even with false. A throw skips
                // this and counts as failure.
                _error = null;
            }
            catch (Exception)
            {
                interpretationSucceess = false;
            }
            if (!interpretationSucceess)
            {
                _lastValue = null;
                // 0xFF is stored, and the debug value refreshed, only when _error does not already
                // hold 0xFF.
                if(!_error.HasValue || _error.Value != 0xFF)
                {
                    _error = 0xFF;
                    if (_mdlDebugEnabled)
                    {
                        mdlDebugValue();
                    }
                }
                return;
            }

            // Change is detected by comparing the values' text, so equal text is not reported
            // again. Everything below runs only on a change, including rule processing.
            if (_lastValue == null || newValue.ToString() != _lastValue.ToString())
            {
                _lastValue = newValue;

                if (DrarerexParams.GetParam(ModbusParams.SKIP_VC) != "1")
                {
                    SendMessage(ModBusEvents.VALUE_CHANGED, _lastValue.ToString());
                }

                if (_mdlDebugEnabled)
                    mdlDebugValue();

                processAnalogParams(newValue);

                if (_rule != null)
                {
                    //Digital rules check
                    List<RuleDigitOption> digitalRules;
                    List<RuleMaskOption> maskRules;
                    RuleIndicatorOption indicatorRule;
                    _rule.TryGetSuitableOptions(_lastValue, out digitalRules, out maskRules, out indicatorRule);

                    // Digit options with non-blank text in Event or Both mode become (text,
                    // number) events. Options in State or Both mode become states named by prefix
                    // and number, e.g. number 3 gives STATE3.
                    var analogRules = digitalRules.Where(digitOption => !string.IsNullOrWhiteSpace(digitOption.Text) && (digitOption.Mode == UseModes.Event || digitOption.Mode == UseModes.Both))
                        .Select(digitOption => new Tuple<string, int>(digitOption.Text, digitOption.Number))
                        .ToList();

                    var states = digitalRules.Where(digitOption => digitOption.Mode == UseModes.State || digitOption.Mode == UseModes.Both)
                        .Select(digitOption => ModBusStates.CUSTOM_STATE + digitOption.Number.ToString())
                        .ToList();

                    //Mask rules check
                    analogRules.AddRange(maskRules.Where(maskOption => !string.IsNullOrWhiteSpace(maskOption.Text) && (maskOption.Mode == UseModes.Event || maskOption.Mode == UseModes.Both))
                        .Select(maskOption => new Tuple<string, int>(maskOption.Text, maskOption.Number)));
                    // Mask options are merged the same way. Duplicate state names are removed, and
                    // with no state at all NORMAL is reported.
                    states.AddRange(maskRules.Where(maskOption => maskOption.Mode == UseModes.State || maskOption.Mode == UseModes.Both)
                        .Select(maskOption => ModBusStates.CUSTOM_STATE + maskOption.Number.ToString()));
                    states = states.Distinct().ToList();

                    if (states.Count == 0)
                        states.Add(ModBusStates.NORMAL);
                    CompareAndSendNewStates(states);

                    if (!DrarerexParams.GetParamAsBool(ModbusParams.SKIP_CE))
                    {
                        // Tuples compare by value, so options with equal text and number give one
                        // CUSTOM_EVENT, carrying the text in param0 and the number in param1.
                        var events = analogRules.Distinct().ToList();
                        events.ForEach(e =>
                        {
                            var msg = new Msg(CoreType, CoreId, ModBusEvents.CUSTOM_EVENT);
                            msg.SetParam("param0", e.Item1);
                            msg.SetParamInt("param1", e.Item2);
                            SendMessage(msg);
                        });
                    }

                    //Indicator check
                    if (indicatorRule != null)
                        applyIndicator(_lastValue, indicatorRule);
                    else
                        applyIndicator(null, null);
                }
            }
        }

        #endregion

        #region Protected

        protected override void onInit(Msg message)
        {
            // After base init, Address is REGISTER_ADDRESS cast to ushort, so a value outside
            // 0..65535 wraps, e.g. 70000 gives 4464.
            base.onInit(message);

            //Properties
            Address = (ushort)DrarerexParams.GetParamAsInt32(ModbusParams.REGISTER_ADDRESS);
            // Options come from the init message here, but from DrarerexParams in onSetParams.
            _interpretation = _settingsParseFunc(message.GetParam(ModbusParams.OPTIONS));
            // Polling is on only when ENABLE_UP is exactly "1"; registration waits for
            // OnInistPassed.
            _pollEnabled = DrarerexParams.GetParam(ModbusParams.ENABLE_UP) == "1";
        }

        protected override void onSetParams(Msg oldParams)
        {
            //Read new values
            ushort newAddr = (ushort)DrarerexParams.GetParamAsInt32(ModbusParams.REGISTER_ADDRESS);
            bool pollEnabled = (DrarerexParams.GetParam(ModbusParams.ENABLE_UP) == "1");
            _interpretation = _settingsParseFunc(DrarerexParams.GetParam(ModbusParams.OPTIONS));

            //Update rule
            string ruleId = DrarerexParams.GetParam(ModbusParams.RULE_ID);
            // The rule is looked up again only when RULE_ID changed, using the same
            // empty-means-none rule as onInistPassed.
            if (oldParams.GetParam(ModbusParams.RULE_ID) != ruleId)
                _rule = string.IsNullOrEmpty(ruleId) ? null : GetParent<ModbusRoot>().FindFirstChild<ModbusRule>(r => r.CoreId == ruleId, false);
            //Update spoller
            if (Address != newAddr || _pollEnabled != pollEnabled)
            {
                // Poll registration changes only when the address or the enable flag changed. The
                // debug value is refreshed first, so a disabled register shows as stopped.
                Address = newAddr;
                _pollEnabled = pollEnabled;
                if (_mdlDebugEnabled)
                    mdlDebugValue();
                GetParent<ModbusRoot>().ChangeRegisterPoll(this, _pollEnabled);
            }
        }

        private void mdlDebugValue()
        {
            Msg debugVal = new Msg(CoreType, CoreId, ModBusEvents.DEBUG_VALUE);
            StringBuilder reg_value = new StringBuilder();
            // In order of priority: stopped when polling is disabled, then the stored error (0xFF
            // included), then unknown when there is no value, else the formatted value.
            if (!_pollEnabled)
                reg_value.Append(Resources.MDL_DEBUG_STOPPED);
            else
            if (_error.HasValue)
                reg_value.Append(string.Format(Resources.MDL_DEBUG_ERROR_FMT, getErrorDescription(_error.Value)));
            else
            if (_lastValue == null)
                reg_value.Append(Resources.MDL_DEBUG_UNKNOWN);
            else 
                reg_value.Append(Utils.GetDebugString(_lastValue));
            debugVal.SetParam("reg_value", reg_value.ToString());
            SendMessage(debugVal);
        }

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case ModBusReacts.START_DEBUG_VALUE:
                    // Starting sends the current value at once; later values follow from reads and
                    // parameter changes while the flag is set. Other actions are ignored here.
                    _mdlDebugEnabled = true;
                    mdlDebugValue();
                    break;
                case ModBusReacts.STOP_DEBUG_VALUE:
                    _mdlDebugEnabled = false;
                    break;
            }
        }

        private void applyIndicator(RegisterValue value, RuleIndicatorOption indicatorOption)
        {
            if (indicatorOption != null && value != null)
            {
                // Maps the value linearly from the rule's value range to its scale range. E.g.
                // value range 0..100, scale 0..10 and value 45 give 0.45, then 4.5, rounded away
                // from zero to 5. A zero value range gives ScaleMin.
                double newRange = indicatorOption.ScaleMax - indicatorOption.ScaleMin;

                double nativeRange = Math.Abs(Convert.ToDouble(indicatorOption.ValueMax) - Convert.ToDouble(indicatorOption.ValueMin));
                double valueDiff = Math.Abs(Convert.ToDouble(value.Value) - Convert.ToDouble(indicatorOption.ValueMin));
                double perc = nativeRange != 0 ? valueDiff / nativeRange : 0;

                int result = (int)Math.Round(indicatorOption.ScaleMin + (perc * newRange), MidpointRounding.AwayFromZero);

                // Sent to the node's source rather than to this node, and only when the scaled
                // result changed. The color goes as red:green:blue.
                if (!_lastIndicatorValue.HasValue || _lastIndicatorValue.Value != result)
                {
                    Msg setIndicator = new Msg(DrarerexParams.SourceType, DrarerexParams.SourceId, "PROGRESS_PARAMS");
                    setIndicator.SetParamInt("value", result);
                    setIndicator.SetParam("color", string.Format("{0}:{1}:{2}", indicatorOption.Color.Red, indicatorOption.Color.Green, indicatorOption.Color.Blue));
                    setIndicator.SetParamInt("hide_progress", 0);
                    SendMessage(setIndicator);
                }

                _lastIndicatorValue = result;
            }
            else
            {
                // Without a matching option the indicator is hidden once; _lastIndicatorValue then
                // stays null, so no further hide messages follow.
                if (_lastIndicatorValue.HasValue)
                {
                    Msg setIndicator = new Msg(DrarerexParams.SourceType, DrarerexParams.SourceId, "PROGRESS_PARAMS");
                    setIndicator.SetParamInt("hide_progress", 1);
                    SendMessage(setIndicator);
                    _lastIndicatorValue = null;
                }
            }
        }

        private void processAnalogParams(RegisterValue value)
        {
            // When SKIP_AP is not set, previous analog params are replaced with three rows: the
            // value, its runtime type name and the local time of this change.
            if (DrarerexParams.GetParamAsBool(ModbusParams.SKIP_AP))
                return;

            Msg apMsg = new Msg(CoreType, CoreId, "ANALOG_PARAMS", string.Empty);
            apMsg.SetParamInt("delete_previous", 1);
            apMsg.SetParamInt("ANALOG.count", 3);
            apMsg.SetParam(string.Format("ANALOG.name.{0}", 0), Resources.APARAMS_VALUE);
            apMsg.SetParam(string.Format("ANALOG.value.{0}", 0), " " + value.Value.ToString());
            apMsg.SetParam(string.Format("ANALOG.unit.{0}", 0), string.Empty);
            apMsg.SetParam(string.Format("ANALOG.name.{0}", 1), Resources.APARAMS_TYPE);
            apMsg.SetParam(string.Format("ANALOG.value.{0}", 1), " " + value.Value.GetType().Name);
            apMsg.SetParam(string.Format("ANALOG.unit.{0}", 1), string.Empty);
            apMsg.SetParam(string.Format("ANALOG.name.{0}", 2), Resources.APARAMS_TIMESTAMP);
            apMsg.SetParam(string.Format("ANALOG.value.{0}", 2), " " + DateTime.Now.ToString());
            apMsg.SetParam(string.Format("ANALOG.unit.{0}", 2), string.Empty);
            SendMessage(apMsg);
        }

        protected override void onDelete()
        {
            base.onDelete();
            GetParent<ModbusRoot>().ChangeRegisterPoll(this, false);
        }

        #endregion
    }
}

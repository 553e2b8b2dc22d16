/*
 * Tree nodes for a palm reader, a controller and its numbered relays, inputs and outputs. PalmJet
 * wraps an SDK reader handed in through InitAbstarctDevice. It answers tree messages and serves
 * one external session at a time, in which it scans a palm and sends back the templates along with
 * any existing user who matches. UnipassPro adds alarm clearing and card-length configuration on
 * top of Controller. The numbered nodes pick a 1-based Number from their parameters. CheckState
 * and CheckStateSDK read that node's bit or slot from device state and send ACTIVATED or
 * DEACTIVATED.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaRel;
using System.Windows.Forms;
using TorlaRel.DeviceSDK;
using DRAREREX.Misc;
using JaldeRen;
using TorlaRel.UniPassProParams;
using System.Collections.Concurrent;
using Properties = QuadeDor.bsveins_run.Properties;


namespace QuadeDor
{
    class PalmJet : BsTreeBase
    {
        /// <summary>
        /// Taken from the "serial" parameter. The cast is unchecked by default, so a negative value
        /// wraps around to a large unsigned number.
        /// </summary>
        internal UInt32 Serial;
        AbstractDevice _abstractReader;
        private SharpHandlers.ISession _extSession;
        bool _isCaptureBiometricInProgress;

        public PalmJet(DRAREREX.Misc.Msg prms)
            : base(prms)
        {            
            Serial = (UInt32)prms.GetParamAsInt32("serial");
            initExtentionManager();
        }

        protected override void onInit(DRAREREX.Misc.Msg message)
        {
            base.onInit(message);

            var link = "LINK_LOST";

            // The link state is reported from the parent UnipassPro's device connection. With no
            // such parent it stays LINK_LOST.
            var unipass = GetParent<UnipassPro>();
            if (unipass != null && unipass._abstractDevice.IsConnected)
            {
                link = "LINK_OK";
            }
            
            TreeBase.SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, link)); 
        }

        protected override void onMessage(DRAREREX.Misc.Msg message)
        {
            // Every action, including unknown ones, first passes the reader check, and that check
            // posts a system message when no reader is set.
            if (!readerIsNull())
            {
                switch (message.Action)
                {
                    case "GET_INFO":

                        getUserCount();

                        break;

                    case "RELAY_ON":

                        // Relay commands are silently ignored on readers that lack the Relay
                        // feature.
                        if (_abstractReader.HasFeature(Features.Relay))
                        {
                            _abstractReader.OpenRelay();
                        }

                        break;

                    case "RELAY_OFF":

                        if (_abstractReader.HasFeature(Features.Relay))
                        {
                            _abstractReader.CloseRelay();
                        }

                        break;
                }
            }
        } 

        void getUserCount()
        {
            var controller = GetParent<Controller>();
            if (controller != null)
            {
                // The count is not read here; a request is queued on the parent Controller. With
                // no Controller parent nothing happens.
                controller.AddReact(new DeviceReactSDK(this, DeviceCommands.BS4_GET_USERS_COUNT, ""));
            }
        }

        internal void InitAbstarctDevice(AbstractDevice abstractReader)
        {
            _abstractReader = abstractReader;
            // Connects as soon as the reader is assigned, so onMessage and sessions can use it
            // right away.
            _abstractReader.Connect("", 0, 100);
        }

        private bool readerIsNull()
        {
            if (_abstractReader == null)
            {
                SendSysMessage(Properties.Resources.NoConnectionToReader);

                return true;
            }

            return false;
        }

        protected override bool onExtentionInvalidSessionMessage(string action, out DRAREREX.Misc.Msg responseMessage)
        {
            // A message from a session that is not the active one is answered with a rejection
            // saying another session is in progress.
            responseMessage = new Msg(String.Empty, String.Empty, "SESSION_REJECTED");
            responseMessage.SetParam("reject_reason", Properties.Resources.AnotherSessionInProgress);
            return true;
        }

        protected override void onExtentionSessionEnded(SharpHandlers.ISession session)
        {
            // Only the end of the active session clears the state; other sessions ending leave it
            // alone.
            if (_extSession != null && _extSession == session)
            {
                _isCaptureBiometricInProgress = false;
                _extSession = null;
            }
        }

        protected override void onExtentionSessionStarted(SharpHandlers.ISession session, DRAREREX.Misc.Msg message)
        {
            _isCaptureBiometricInProgress = false;

            // Only one external session is held at a time. A new one is accepted only when none is
            // active and a reader is set.
            if (_extSession == null)
            {
                if (readerIsNull())
                {
                    sendExtentionMessage(session, "SESSION_REJECTED", "reject_reason", Properties.Resources.NoConnectionToController);
                }
                else
                {
                    _extSession = session;
                    sendExtentionMessage(_extSession, "SESSION_ACCEPTED");
                }                                                   
            }
            else
            {
                sendExtentionMessage(session, "SESSION_REJECTED", "reject_reason", Properties.Resources.AnotherSessionInProgress);
            }
        }

        protected override void onExtentionSessionMessage(SharpHandlers.ISession session, DRAREREX.Misc.Msg message)
        {
            // Messages from any session other than the accepted one are dropped.
            if (_extSession == null || _extSession != session)
                return;

            var action = message.Action;

            switch (action)
            {
                case "START_CAPTURE_PALM":
                    // Guards against a second capture request while the flag is set. The flag is
                    // set just before the scan call.
                    if (_isCaptureBiometricInProgress)
                    {
                        sendExtentionMessage(session, "SESSION_MESSAGE", "info", Properties.Resources.PalmScanningAlreadyInProgress);
                    }
                    else
                    {                        
                        _isCaptureBiometricInProgress = true;

                        palmRegistration();
                    }

                    break;                
            }
        }

        private void palmRegistration()
        {
            // Clears the capture flag first, so it is already false by the time the scan runs in
            // this method.
            _isCaptureBiometricInProgress = false;

            if (_extSession == null || !_extSession.IsValid)
                return;

            var templates = new List<DSDK_USER_TEMPLATE>();
            var scanSettings = new DSDK_SCAN_SETTINGS();
            // Fixed slot id for the scan, with the minimum quality taken from the reader's enroll
            // setting.
            scanSettings.finger_id = 101;
            scanSettings.required_quality = _abstractReader.EnrollMinTemplateQuality();
            if (_abstractReader.ScanBiometric(ref scanSettings, ref templates) == false)
            {
                // The failure text includes both the numeric error and its BSSDKErrors name.
                sendExtentionMessage(_extSession, "SESSION_MESSAGE", "info", String.Format(Properties.Resources.ScanningFailedWithErrorFmt, _abstractReader.LastError, Enum.GetName(typeof(BSSDKErrors), _abstractReader.LastError)));
            }
            else
            {
                var datas = String.Empty;
                var sizes = String.Empty;
                var quals = String.Empty;

                // Builds three space-separated lists in the same order, so the n-th entries of
                // data, size and quality belong to the same template. Each data entry is Base64,
                // the form TemplatesCacheHelper splits back on spaces.
                foreach (var t in templates)
                {
                    datas += Convert.ToBase64String(t.data) + " ";
                    sizes += t.data.Length + " ";
                    quals += t.quality + " ";
                }

                User same;

                // Only the first template is checked against known users. No templates or no match
                // leaves the user fields empty.
                if (templates == null || templates.Count <= 0 || !Utils.TryIdentifyNewPalms(templates[0].data, out same))
                {
                    same = null;
                }

                sendExtentionMessage(_extSession, "SESSION_PALM_DATA", new Dictionary<String, Object>() { 
                    {"palm_template", datas.ToString()},
                    {"palm_size",     sizes.ToString()},
                    {"palm_quality",  quals.ToString()},
                    {"palm_user",     same == null ? String.Empty : same.Id},
                    {"palm_user_info", same == null ? String.Empty : String.Format("{0} {1} {2} ({3})", same.Name, same.ExtendedParams["surname"], same.ExtendedParams["patronymic"], same.Id)}
                });
            }
        }
    }



    class UnipassPro : Controller
    {
        public UnipassPro(DRAREREX.Misc.Msg prms) : base(prms)
        {
        }

        internal static Dictionary<String, Object> GetUpdateParamsDictionary(List<DSDK_SYS_PARAMETER> sysParams)
        {
            // Maps the device's card-number-length parameter to the "card_length" tree parameter.
            return new Dictionary<string, object>() { { "card_length", GetSysParameterByID(sysParams, SystemParametersKeys.SYS_KEY_CARD_NUMBER_LENGTH).value} };
        }

        internal override Dictionary<string, object> GetUpdateParamsDictionaryNative(List<DSDK_SYS_PARAMETER> sysParams)
        {
            return UnipassPro.GetUpdateParamsDictionary(sysParams);
        }

        private static DSDK_SYS_PARAMETER GetSysParameterByID(List<DSDK_SYS_PARAMETER> sysParams, SystemParametersKeys id)
        {
            return sysParams.Find(x => x.id == (Int32)id);
        }

        void handleAlarm()
        {
            // Acts only if a CRACKED state was present. If nothing is left, the current link state
            // is put back so the node never sends an empty state list.
            if (_currentStates.Remove("CRACKED"))
            {
                if (_currentStates.Count == 0)
                {
                    _currentStates.Add(_link.HasValue && _link.Value ? "LINK_OK" : "LINK_LOST");
                }

                TreeBase.SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, _currentStates.ToArray()));

                SendSysMessage(Properties.Resources.UnipassAlarmHandled);
            }    
        }

        protected override void onMessage(Msg message)
        {
            if (message.Action == "HANDLE_ALARM")
            {
                handleAlarm();
            }
            else
            {
                base.onMessage(message);
            }
        }

        protected override List<DSDK_SYS_PARAMETER> getCfgNative(List<DSDK_SYS_PARAMETER> currentParams)
        {
            bool writeNeed = false;

            // The desired config holds only the card length, taken from this node's parameters.
            var newPanams = new List<DSDK_SYS_PARAMETER>() { 
            
                new DSDK_SYS_PARAMETER() { id = (UInt32)SystemParametersKeys.SYS_KEY_CARD_NUMBER_LENGTH, value = (UInt32)DrarerexParams.GetParamAsInt32("card_length") }
            };

            foreach (var parameter in newPanams)
            {
                // An id the device does not report gives index -1 and is skipped.
                var index = currentParams.FindIndex(delegate(DSDK_SYS_PARAMETER p) { return p.id == parameter.id; });
                // Changed values are written into currentParams in place. The method, however,
                // returns only the list of desired parameters.
                if (index < 0)
                    continue;
                var currentParam = currentParams[index];

                if (currentParam.value != parameter.value)
                {
                    currentParams[index] = parameter;
                    writeNeed = true;
                }
            }

            // Returns null when every known value already matches, after telling the user the
            // write was rejected.
            if (!writeNeed)
            {
                SendSysMessage(Properties.Resources.UniPassConfigWriteRejectedFullMatchWithCurrentConfig);

                return null;
            }

            return newPanams;           
        }

        protected override List<DSDK_IO_EVENT> getIoEventNative()
        {
            return new List<DSDK_IO_EVENT>();
        }

        protected override void setIoEvents(List<DSDK_IO_EVENT> ioEventList, ref Dictionary<String, Object> paramList)
        {
        }
    }

    class UniPassRelay : UniPassNumberedBase
    {
        public UniPassRelay(Msg prms) : base(prms)
        {
        }

        /// <summary>
        /// Two relays, so valid numbers are 1 and 2.
        /// </summary>
        protected override byte maxNumber
        {
            get
            {
                return 2;
            }
        }

        protected override StateTypes stateType
        {
            get
            {
                return StateTypes.Relays;
            }
        }
    }

    class UniPassOutput : UniPassNumberedBase
    {
        public UniPassOutput(Msg prms)
            : base(prms)
        {
        }

        protected override byte maxNumber
        {
            get
            {
                return 6;
            }
        }

        protected override StateTypes stateType
        {
            get
            {
                return StateTypes.Outputs;
            }
        }
    }


    /// <summary>
    /// Base for a node that watches one numbered channel, relay, input or output, of a controller.
    /// Number is always set after construction: parsed or 1.
    /// </summary>
    abstract class UniPassNumberedBase : BsTreeBase
    {
        internal byte? Number { get; private set; }

        protected abstract byte maxNumber { get; }
        protected abstract StateTypes stateType { get; }

        public UniPassNumberedBase(Msg prms) : base(prms)
        {
            updateNumber(prms);
        }

        void updateNumber(Msg parameters)
        {
            var num = parameters.GetParam("number");

            byte tempNumber;
            // Accepts 1..maxNumber and never more than 8, the bits in one state byte. Anything
            // missing, non-numeric or out of range falls back to 1. Example: "7" on a relay node
            // (max 2) gives 1.
            if (!String.IsNullOrWhiteSpace(num) && Byte.TryParse(num, out tempNumber) &&
                (tempNumber > 0 && tempNumber <= this.maxNumber) && tempNumber <= 8)
            {
                this.Number = tempNumber;
            }
            else
            {
                this.Number = 1;
            }
        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);

            // The number is parsed again on init and after parameter changes, so it follows the
            // current settings.
            updateNumber(message);
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);

            updateNumber(DrarerexParams);
        }

        internal void CheckState(Dictionary<StateTypes, byte> allStates)
        {
            byte currentState;

            if (allStates.TryGetValue(this.stateType, out currentState))
            {
                // Tests bit Number−1 of the state byte. Example: Number 3 and state 0x04 give
                // (0x04 >> 2) & 1 = 1, which is ACTIVATED.
                var flagResult = ((currentState >> (Number.Value - 1)) & 0x01) != 0;

                // The message goes out only when compareAndSendNewState returns true.
                if (compareAndSendNewState(flagResult ? "ACTIVATED" : "DEACTIVATED"))
                {
                    SendMessage(flagResult ? "ACTIVATED" : "DEACTIVATED", String.Empty);
                }
            }
        }

        internal void CheckStateSDK(DSDK_RELAY_STATE relays_state)
        {
            bool result;

            switch (this.stateType)
            { 
                case StateTypes.Door:

                    // The door has a single state, so Number is not used here.
                    result = relays_state.door == DSDKRelayState.DSDK_RelayState_Opened;

                    break;
                
                case StateTypes.Relays:
                    
                    // Number is 1-based, so slot Number−1 of the SDK array is read.
                    result = relays_state.relays[Number.Value-1] == DSDKRelayState.DSDK_RelayState_Opened;

                    break;
                
                case StateTypes.Inputs:
                    
                    result =  relays_state.in_state[Number.Value - 1] == DSDKRelayState.DSDK_RelayState_Opened;

                    break;
                
                case StateTypes.Outputs:

                    result =  relays_state.out_state[Number.Value - 1] == DSDKRelayState.DSDK_RelayState_Opened;

                    break;

                default:
                    
                    // Other state types send nothing.
                    return;
            }

            if (compareAndSendNewState(result ? "ACTIVATED" : "DEACTIVATED"))
            {
                SendMessage(result ? "ACTIVATED" : "DEACTIVATED", String.Empty);
            }
        }
    }

    class UniPassInput : UniPassNumberedBase
    {
        public UniPassInput(Msg prms) : base(prms)
        {
        }

        protected override byte maxNumber
        {
            get
            {
                return 6;
            }
        }

        protected override StateTypes stateType
        {
            get
            {
                return StateTypes.Inputs;
            }
        }
    }
}

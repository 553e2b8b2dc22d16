/*
 * Defines the numbered device objects of a controller (doors, inputs, outputs, readers, and group
 * and configuration objects) and two controller classes, X26 and X28, that supply type names for
 * their child objects. Status flows in through HikNumberBase.CheckStates. It picks this object's
 * slot in the status arrays, and each subclass turns that slot into a list of state strings for
 * compareAndSendNewStates. Commands flow the other way: onMessage checks the number and the parent
 * KBase transport, then enqueues a control action. Readers hand their commands to the parent door
 * and derive their number from it, so the door's Number must already be set.
 */
using DalvaTo;
using DRAREREX.Misc;
using JaldeRen;
using System;
using System.Collections.Generic;

namespace QuadeDor
{
    /// <summary>
    /// Считыватель для "блочных" моделей
    /// </summary>
    internal class X26Reader : KBaseReader
    {
        /// <summary>
        /// Cached result of the description check. It stays false until onInit runs and is
        /// refreshed on every parameter change.
        /// </summary>
        private Boolean _biometrical;

        public X26Reader(Msg prms)
            : base(prms)
        {
            _biometrical = false;
        }

        internal override Boolean Biometrical
        {
            get
            {
                return _biometrical;
            }
        }

        private void checkBiometricalMode()
        {
            string description = DrarerexParams.GetParam("description");

            // Only these two description prefixes make the reader biometrical. Any other
            // description clears the flag.
            _biometrical = description.StartsWith("DS-K1201") || description.StartsWith("DS-K1200");
        }

        protected override void onInit(Msg message)
        {
            // The base class must run first so DrarerexParams is up to date before the description is
            // read.
            base.onInit(message);
            checkBiometricalMode();
        }
        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            // Runs after the base call for the same reason as in onInit, so a changed description
            // is picked up and the flag can also switch back to false.
            checkBiometricalMode();
        }
    }

    /// <summary>
    /// Базовый класс для "блочных" моделей
    /// </summary>
    internal class X26 : KBase
    {
        public X26(Msg prms)
            : base(prms)
        {
        }

        /// <summary>
        /// Type names this model returns for each kind of child object. ISAPISupport is false for
        /// it.
        /// </summary>
        internal override string DoorType
        {
            get { return "VELDEDOR_26X_DOOR"; }
        }
        internal override string CardGroupType
        {
            get { return "VELDEDOR_26X_CARD_GRP"; }
        }
        internal override string DoorMCFGType
        {
            get { return "VELDEDOR_26X_DOOR_MCFG"; }
        }
        internal override string ILockGrpType
        {
            get { return "VELDEDOR_26X_ILOCK_GRP"; }
        }
        internal override string InputType
        {
            get { return "VELDEDOR_26X_INPUT"; }
        }
        internal override string OutputType
        {
            get { return "VELDEDOR_26X_OUTPUT"; }
        }
        internal override string ReaderType
        {
            get { return "VELDEDOR_26X_READER"; }
        }
        internal override bool ISAPISupport
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Базовый класс для контроллеров дверей
    /// </summary>
    internal class X28 : KBase
    {
        public X28(Msg prms)
            : base(prms)
        {
        }

        internal override string DoorType
        {
            get { return "VELDEDOR_28X_DOOR"; }
        }
        /// <summary>
        /// Card group, multicard configuration, interlock group and input have empty type names on
        /// this model. Only door, output and reader get a named type.
        /// </summary>
        internal override string CardGroupType
        {
            get { return String.Empty; }
        }
        internal override string DoorMCFGType
        {
            get { return String.Empty; }
        }
        internal override string ILockGrpType
        {
            get { return String.Empty; }
        }
        internal override string InputType
        {
            get { return String.Empty; }
        }
        internal override string OutputType
        {
            get { return "VELDEDOR_28X_OUTPUT"; }
        }
        internal override string ReaderType
        {
            get { return "VELDEDOR_28X_READER"; }
        }
        internal override bool ISAPISupport
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Базовый класс для дверей.
    /// </summary>
    internal class KBaseDoor : HikNumberBase
    {
        public KBaseDoor(Msg prms)
            : base(prms)
        {
        }

        /// <summary>
        /// Upper bound checked by HikNumberBase.CheckStates, so a door numbered above 256 never
        /// reports states.
        /// </summary>
        internal override int MaxNumber
        {
            get { return 256; }
        }


        internal void Control(string action)
        {
            // Only doors 1 to 4 can be driven, because the number is cast straight to
            // SDKGatewayNumberEnum. Other numbers return without any message.
            if ((Number < 1) || (Number > 4))
                return;

            // The transport belongs to the parent controller. When it is missing or disconnected,
            // the command is dropped and a system message reports the skip instead.
            TransportBase theTransport = GetParent<KBase>().GetTransport();
            if ((theTransport == null) || !theTransport.Connected)
            {
                SendSysMessage(veldedor_run.Properties.Resources.SkippedOffline);
                return;
            }

            // Action names map one to one onto gateway commands, and any other action string is
            // ignored. The 1-based door number goes into both the command and the formatted
            // description.
            if (action == "OPEN")
                theTransport.EnqueueAction(new GatewayControlAction(this, (SDKGatewayNumberEnum)Number, SDKGatewayCtrlCmdEnum.OPEN, string.Format(veldedor_run.Properties.Resources.ActionGatewayOpen, Number)));
            else if (action == "CLOSE")
                theTransport.EnqueueAction(new GatewayControlAction(this, (SDKGatewayNumberEnum)Number, SDKGatewayCtrlCmdEnum.CLOSE, string.Format(veldedor_run.Properties.Resources.ActionGatewayClose, Number)));
            else if (action == "REMAIN_OPEN")
                theTransport.EnqueueAction(new GatewayControlAction(this, (SDKGatewayNumberEnum)Number, SDKGatewayCtrlCmdEnum.REMAIN_OPEN, string.Format(veldedor_run.Properties.Resources.ActionGatewayRemainOpen, Number)));
            else if (action == "REMAIN_CLOSE")
                theTransport.EnqueueAction(new GatewayControlAction(this, (SDKGatewayNumberEnum)Number, SDKGatewayCtrlCmdEnum.REMAIN_CLOSE, string.Format(veldedor_run.Properties.Resources.ActionGatewayRemainClose, Number)));
        }

        protected override void onMessage(Msg message)
        {
            // Door commands arrive here directly; KBaseReader.onMessage also forwards reader
            // commands to Control on its parent door.
            Control(message.Action);
        }

        protected override void checkStates(int index, StatusChangedArgs e)
        {

            List<string> states = new List<string>();

            // index is Number - 1, supplied by HikNumberBase.CheckStates, so door 1 reads slot 0
            // of each status array.
            DoorStatus aState = e.ActualStatus.byDoorStatus[index];
            // Each of the three switches adds at most one state, and values without a case add
            // nothing. For example, a door in NORMAL whose lock reports ABNORMAL_ALARM and whose
            // magnet matches no case yields DOOR_NORMAL and LOCK_EXCEPT.
            switch (aState)
            {
                case DoorStatus.NORMAL: states.Add("DOOR_NORMAL"); break;
                case DoorStatus.NORMALLY_CLOSED: states.Add("DOOR_P_CLOSED"); break;
                case DoorStatus.NORMALLY_OPEN: states.Add("DOOR_P_OPEN"); break;
                case DoorStatus.SLEEP: states.Add("DOOR_P_SLEEP"); break;
            }

            switch (e.ActualStatus.byDoorLockStatus[index])
            {
                case DoorLockStatus.ABNORMAL_ALARM: states.Add("LOCK_EXCEPT"); break;
                case DoorLockStatus.DAMAGE_BREAKING: states.Add("LOCK_BREAK"); break;
                case DoorLockStatus.DAMAGE_SHORT: states.Add("LOCK_SHORT"); break;
            }

            // The magnetic status is matched against the same DoorLockStatus values as the lock,
            // but reported with MAGNET_ names.
            switch (e.ActualStatus.byMagneticStatus[index])
            {
                case DoorLockStatus.ABNORMAL_ALARM: states.Add("MAGNET_EXCEPT"); break;
                case DoorLockStatus.DAMAGE_BREAKING: states.Add("MAGNET_BREAK"); break;
                case DoorLockStatus.DAMAGE_SHORT: states.Add("MAGNET_SHORT"); break;
            }

            compareAndSendNewStates(states);
        }

        internal void LinkLost()
        {
            // Reports the single DOOR_OFFLINE state in place of the regular door states. It has no
            // range check, so it applies to any door number.
            List<string> states = new List<string>() { "DOOR_OFFLINE" };
            compareAndSendNewStates(states);
        }
    }

    /// <summary>
    /// Базовый класс для входов
    /// </summary>
    internal class KBaseInput : HikNumberBase
    {
        public KBaseInput(Msg prms) : base(prms) { }
        internal override int MaxNumber
        {
            // Limits both status reporting and the commands accepted in onMessage to inputs 1 to
            // 512.
            get { return 512; }
        }

        protected override void checkStates(int index, StatusChangedArgs e)
        {
            List<string> states = new List<string>();

            // An arm value outside the two known cases returns without reporting anything, so the
            // alarm state is never sent on its own.
            switch (e.ActualStatus.bySetupAlarmStatus[index])
            {
                case ByteToArmDisarm.DISARMED: states.Add("INPUT_DISARMED"); break;
                case ByteToArmDisarm.ARMED: states.Add("INPUT_ARMED"); break;
                default: return;
            }

            // The alarm state is added on top of the arm state; ARMED with ALARM gives INPUT_ARMED
            // and INPUT_ALARM.
            if (e.ActualStatus.byAlarmInStatus[index] == ByteToAlarmEnum.ALARM)
            {
                states.Add("INPUT_ALARM");
            }

            compareAndSendNewStates(states);
        }

        protected override void onMessage(Msg message)
        {
            if ((Number < 1) || (Number > MaxNumber))
                return;

            TransportBase theTransport = GetParent<KBase>().GetTransport();
            if ((theTransport == null) || !theTransport.Connected)
            {
                SendSysMessage(veldedor_run.Properties.Resources.SkippedOffline);
                    return;

            }

            // Unlike doors, inputs pass the zero-based index Number - 1 to the action, so input 1
            // is addressed as 0. Actions other than GUARD and UNGUARD are ignored.
            switch (message.Action)
            {
                case "GUARD":
                    theTransport.EnqueueAction(new InputControlAction(this, Number - 1, ByteToArmDisarm.ARMED, veldedor_run.Properties.Resources.ActionArmInput));
                    break;
                case "UNGUARD":
                    theTransport.EnqueueAction(new InputControlAction(this, Number - 1, ByteToArmDisarm.DISARMED, veldedor_run.Properties.Resources.ActionDisarmInput));
                    break;
            }
        }



    }

    /// <summary>
    /// Базовый класс для выходов
    /// </summary>
    internal class KBaseOutput : HikNumberBase
    {
        public KBaseOutput(Msg prms) : base(prms) { }
        internal override int MaxNumber
        {
            get { return 512; }
        }

        protected override void checkStates(int index, StatusChangedArgs e)
        {
            List<string> states = new List<string>();

            // Only ALARM and NO_ALARM are reported, as ON and OFF; any other value skips the
            // update.
            switch (e.ActualStatus.byAlarmOutStatus[index])
            {
                case ByteToAlarmEnum.ALARM: states.Add("ON"); break;
                case ByteToAlarmEnum.NO_ALARM: states.Add("OFF"); break;
                default: return;
            }

            compareAndSendNewStates(states);
        }

        protected override void onMessage(Msg message)
        {
            if ((Number < 1) || (Number > MaxNumber))
                return;

            TransportBase theTransport = GetParent<KBase>().GetTransport();
            if ((theTransport == null) || !theTransport.Connected)
            {
                SendSysMessage(veldedor_run.Properties.Resources.SkippedOffline);
                    return;
            }

            // The action gets the zero-based index Number - 1, while the description text uses the
            // 1-based Number. Other action strings are ignored.
            switch (message.Action)
            {
                case "ON":
                    theTransport.EnqueueAction(new OutputControlAction(this, Number - 1, OutputControlState.ON, string.Format(veldedor_run.Properties.Resources.ActionOuputOn, Number)));
                    break;
                case "OFF":
                    theTransport.EnqueueAction(new OutputControlAction(this, Number - 1, OutputControlState.OFF, string.Format(veldedor_run.Properties.Resources.ActionOutputOff, Number)));
                    break;
            }
        }
    }

    /// <summary>
    /// Базовый класс для считывателей
    /// </summary>
    internal class KBaseReader : HikNumberBase
    {
        /// <summary>
        /// True only when the reader_485 parameter is exactly "1". Only then does checkStates look
        /// at the reader's online byte.
        /// </summary>
        internal Boolean Reader458 { get; private set; }
        /// <summary>
        /// Reader position within its door, taken from the number parameter; Number is derived from
        /// it.
        /// </summary>
        internal Int32 LocalNumber { get; private set; }

        public KBaseReader(Msg prms)
            : base(prms)
        {
        }

        internal override int MaxNumber
        {
            // With two reader slots per door, the bound of 8 lets only readers of doors 1 to 4
            // report states.
            get { return 8; }
        }
        internal virtual Boolean Biometrical
        {
            get { return false; }
        }

        protected override void onInit(Msg message)
        {
            // The base call first sets Number from the raw number parameter. The lines below must
            // follow it, or that local value would overwrite the derived global number.
            base.onInit(message);
            LocalNumber = DrarerexParams.GetParamAsInt32("number");
            // Global reader number with two slots per door: door 3 with local number 2 gives (3 -
            // 1) * 2 + 2 = 6, which is status index 5.
            Number = ((GetParent<KBaseDoor>().Number - 1) * 2) + LocalNumber;
            Reader458 = (DrarerexParams.GetParam("reader_485") == "1");
        }
        protected override void onMessage(Msg message)
        {
            // Readers have no commands of their own. The action runs on the parent door, with that
            // door's range and offline checks.
            GetParent<KBaseDoor>().Control(message.Action);
        }
        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            LocalNumber = DrarerexParams.GetParamAsInt32("number");
            // Recomputed on every parameter change, using the parent door's Number as it stands at
            // that moment.
            Number = ((GetParent<KBaseDoor>().Number - 1) * 2) + LocalNumber;
            Reader458 = (DrarerexParams.GetParam("reader_485") == "1");
        }

        protected override void checkStates(int index, StatusChangedArgs e)
        {

            List<string> states = new List<string>();

            // An offline 485 reader reports only READER_OFFLINE and skips tamper and mode. When
            // Reader458 is false, the online byte is never consulted.
            if ((Reader458 == true) && (((Byte)e.ActualStatus.byCardReaderOnlineStatus[index]) == 0))
            {
                states.Add("READER_OFFLINE");
            }
            else
            {
                if (e.ActualStatus.byCardReaderAntiDismantleStatus[index] == ByteToOpenCloseEnum.OPEN)
                    states.Add("READER_TAMPER");

                // Every verify mode other than CARD collapses into READER_MODE_OTHER, so this
                // branch always reports exactly one mode state.
                switch (e.ActualStatus.byCardReaderVerifyMode[index])
                {
                    case VerifyMethods.CARD: states.Add("READER_MODE_CARD"); break;
                    default: states.Add("READER_MODE_OTHER"); break;
                }
            }

            compareAndSendNewStates(states);
        }
    }

    /// <summary>
    /// Базовый класс для групп считывателей
    /// </summary>
    internal class KBaseCardGrp : HikNumberBase
    {
        public KBaseCardGrp(Msg prms)
            : base(prms)
        {
        }

        internal override int MaxNumber
        {
            get { return 32; }
        }

        /// <summary>
        /// Card groups report no states; MaxNumber only bounds the index that reaches this empty
        /// method.
        /// </summary>
        protected override void checkStates(int index, StatusChangedArgs e)
        {
        }
    }

    /// <summary>
    /// Базовый класс для настроек групп доступа считывателей
    /// </summary>
    internal class KBaseDoorMCFG : HikNumberBase
    {
        public KBaseDoorMCFG(Msg prms)
            : base(prms)
        {
        }

        internal override int MaxNumber
        {
            get { return 20; }
        }

        /// <summary>
        /// Reports no states; the bound of 20 only limits which numbers reach this empty method.
        /// </summary>
        protected override void checkStates(int index, StatusChangedArgs e)
        {
        }
    }

    /// <summary>
    /// Базовый класс для настроек эл/блокировок группы дверей
    /// </summary>
    internal class KBaseILockGrp : HikNumberBase
    {
        public KBaseILockGrp(Msg prms)
            : base(prms)
        {
        }

        internal override int MaxNumber
        {
            get { return 8; }
        }

        /// <summary>
        /// Reports no states; the bound of 8 only limits which numbers reach this empty method.
        /// </summary>
        protected override void checkStates(int index, StatusChangedArgs e)
        {
        }
    }
}

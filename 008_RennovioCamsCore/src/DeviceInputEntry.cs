using System;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// The <c>DeviceInputEntry</c> class is used to provide all the necessary settings for device inputs when a device (i/o module, external system, CAMS input switch / zone type / external system(BOB,BCU)) is being initialised.
    /// </summary>
    public class DeviceInputEntry
    {
        /// <summary>
        /// Address,i.e register or coil.However, there may be other items assigned to this number in the external system.
        /// This number is expected to be decoded, i.e. 0 ...
        /// </summary>
        public ushort Number { get; private set; }
        /// <summary>
        /// FMT is being triggered through either a high-low or low-high coil transition.
        /// </summary>
        public CoilInputTrigger Trigger { get; private set; }
        /// <summary>
        /// The number of seconds after FMT that discrete or register alarms are reset. A timer is started or restarted when a FMT is latched so that an ongoing alarm is reset after a fixed amount of time.
        /// o  	If the value is 0 the FMT is considered as a manual reset FMT
        /// o	If the value is >0 the FMT is considered as a automatic reset FMT
        /// </summary>
        public int Reset { get; private set; }
        /// <summary>
        /// Integer value defining the alarm type
        /// </summary>
        public InputAction Type { get; private set; }
        /// <summary>
        /// ID of the zone type, i/o port, BOB location assigned to the latched alarm. 
        /// </summary>
        public long Id { get; private set; }
        /// <summary>
        /// The name of the input - used to identify the originator of alarms.
        /// </summary>
        public string Description { get; private set; }
        /// <summary>
        /// The current value of the external system coil
        /// </summary>
        public bool CurrentValue { get;  set; }
        /// <summary>
        /// The current values from polling external system registers
        /// </summary>
        public ushort CurrentRegisterValue { get; set; }
        /// <summary>
        /// The value defining the action to be taken, e.g. a full complement alarm has a unique value as compared with other defined zones. 
        /// The value is expected to be an integer value and/or a user defined enumeration agreed with instructor.
        /// An special action value of zero , which when processed sends a CAMS 'Inhibit' alarm message which allows inhibiting of BOB, and ALC zone types
        /// </summary>
        public int ActionValue { get; private set; }
        /// <summary>
        /// For discrete coil inputs, True if a transition has been previously triggered by this coil, used to ensure that only one alarm is triggered, to ensure that only one alarm is triggered.
        /// </summary>
        public bool Triggered { get; set; }
        /// <summary>
        /// For discrete coil inputs, True if a transition has been previously reset for this coil, used to ensure that only one reset is triggered for a coil being reset, to ensure that only one reset is triggered.
        /// </summary>
        public bool Resetted { get; set; }
        /// <summary>
        /// For register inputs, a value that defines a minimum value in a range of values that will trigger an alarm. For alarms triggered on a specific value, set the high and low values to be the same.
        /// </summary>
        public ushort LowValue { get; set; }
        /// <summary>
        /// For register inputs, a value that defines a maximum value in a range of values that will trigger an alarm. For alarms triggered on a specific value, set the high and low values to be the same.
        ///  </summary>
        public ushort HighValue { get; set; }
        /// <summary>
        /// A delay period between device reading the trigger and running the response. 
        /// </summary>
        public int Delay { get; set; }
        /// <summary>
        /// The value used to determine whether
        /// </summary>
        public RegisterInputTrigger TriggerComparison { get; set; }
        /// <summary>
        /// When a discrete coil input trigger is confirmed, or the
        /// register value is recognised, this value is set to record how long the
        /// value condition has been met. When Delay seconds have passed since the
        /// coil was triggered or register value was recognised, the alarm is sent to
        /// CAMS.
        /// </summary>
        public DateTime HoldStart { get; set;}
        /// <summary>
        /// Set to true if the this device job is being polled by an external device (MillTronics zone engine, BOB, IO Sever etc). A Special BOB CAMS alarm message triggers CAMS to poll labels 
        /// Set to false if its is based around directly inputting intruder detection hardware into CAMS
        /// as triggers an alarm instantaneously (light on low going pulse from relay )
        /// </summary>
        public bool ExternalSystem { get; set; }
       

        /// <summary>
        /// Initialises key information to be used by the device when reading the external system's inputs.
        /// </summary>
        /// <param name="number">The Address of the external system being read</param>
        /// <param name="_type">The <c>InputAction</c> to be performed when this input is triggered</param>
        /// <param name="id">The Id of the CAMS zone type, o/p init...external system (BOB,BCU) alarm is being sourced from </param>
        public DeviceInputEntry(ushort number,  InputAction _type, long id)
        {
            // Every other constructor chains to this one, so Delay starts at 0 and HoldStart at
            // the construction time in UTC. ExternalSystem stays false unless the seven-argument
            // constructor runs.
            Number = number;
            Type = _type;
            Id = id;
            // 0 Seconds is the default delay between device talking to controller and running an alarm 
            Delay = 0;
            HoldStart = DateTime.UtcNow;
        }

        /// <summary>
        /// Initialises key information to be used by the device when reading the external system's inputs.
        /// </summary>
        /// <param name="number">The Address of the external system being read</param>
        /// <param name="reset">The maximum length of time that the generated alarm is to be latched for before manually being reset</param>
        /// <param name="delay">The number of seconds that the external input should be latched for before the CAMS alarm is triggered</param>
        /// <param name="_type">The <c>InputAction</c> to be performed when this input is triggered</param>
        /// <param name="id">The id of the input type that the external system is representing. False is actually a valid value for this, as the id for the zone types and i/o ports.
        /// This refers to the the CAMS id of the actual physical input, i.e. Zone Type, I/O Port, Camera to call</param>
        /// <param name="description">Detailed description of the input</param>
        /// <param name="actionValue">The value to log when the input is triggered</param>
        public DeviceInputEntry(ushort number, int reset, int delay, InputAction _type, long id, string description, int actionValue)
            : this(number, _type, id)
        {
            Reset = reset;
            Delay = delay;
            Description = description;
            ActionValue = actionValue;
            // Both the coil and register constructors chain through here, so they are always
            // marked as external-system inputs.
            ExternalSystem = true;
        }

        /// <summary>
        /// Initialises key information to be used by the device when reading the external 
        /// system's coil inputs.
        /// </summary>
        /// <param name="inputNumber">The Address of the coil to monitor</param>
        /// <param name="trigger">The type of FMT that triggers an alarm. This allows either the start of a FMT, or the end of a pulse to trigger an alarm</param>
        /// <param name="reset">The maximum length of time that the generated alarm is to be latched for before manually being reset</param>
        /// <param name="delay">The number of seconds that the external input should be latched for before the CAMS alarm is triggered</param>
        /// <param name="_type">The <c>InputAction</c> to be performed when this input is triggered</param>
        /// <param name="id">Assigned device input controller number</param>
        /// <param name="description">Detailed description of the input</param>
        /// <param name="actionValue">The value to log when the input is triggered</param>
        public DeviceInputEntry(ushort number, CoilInputTrigger trigger, int reset, int delay, InputAction _type, long id, string description, int actionValue)
            : this(number, reset, delay, _type, id, description, actionValue)
        {
            // Only coil entries set Trigger; register entries keep the enum default.
            Trigger = trigger;
        }

        /// <summary>
        /// Initialises key information to be used by the device when reading the external 
        /// system's register inputs.
        /// </summary>
        /// <param name="number">The Address of the external system being read</param>
        /// <param name="triggerComparison">The type of comparison used to determine whether a device is to trigger an input</param>
        /// <param name="reset">The maximum length of time that the generated alarm is to be latched for before manually being reset</param>
        /// <param name="_type">The <c>InputAction</c> to be performed when this input is triggered</param>
        /// <param name="id">The CAMS Id of the physicsl input , eg zone type/i/o port/camera to call assigned to this device/external system mapping </param>
        /// <param name="description">Detailed description of the input</param>
        /// <param name="actionValue">The value to log when the input is triggered</param>
        /// <param name="lowValue">The minimum value the register must contain to be considered in the range which trips an alarm</param>
        /// <param name="highValue">THe maximum value the register must contain in order to be in the range which trips an alarm</param>
        /// <param name="delay">The number of seconds that the external input should be latched for before the CAMS alarm is triggered</param>
        public DeviceInputEntry(ushort number, RegisterInputTrigger triggerComparison, int reset, InputAction _type, long id, string description, int actionValue, ushort lowValue, ushort highValue, int delay)
            : this(number, reset, delay, _type, id, description, actionValue)
        {
            // Only register entries set the comparison and range; coil entries keep defaults of 0
            // for LowValue and HighValue.
            TriggerComparison = triggerComparison;
            LowValue = lowValue;
            HighValue = highValue;
        }

        /// <summary>
        /// Production method that determines if the register value matches the alarm condition when checking inputs
        /// </summary>
        /// <returns></returns>
        public bool TriggerRegisterConditionsMatch()
        {
            bool comparison = false;
            // With LowValue = 10 and HighValue = 20: On matches only 10, Below matches 0..9, Above
            // matches 21 and up, InRange matches 10..20 inclusive, OutsideOfRange matches 0..9 and
            // 21 and up. Any other comparison value returns false.
            switch (TriggerComparison)
            {
                case RegisterInputTrigger.On:
                    // On compares with LowValue only; HighValue is ignored.
                    comparison = CurrentRegisterValue == LowValue;
                    break;
                case RegisterInputTrigger.Below:
                    comparison = CurrentRegisterValue < LowValue;
                    break;
                case RegisterInputTrigger.Above:
                    comparison = CurrentRegisterValue > HighValue;
                    break;
                case RegisterInputTrigger.InRange:
                    comparison = (CurrentRegisterValue >= LowValue && CurrentRegisterValue <= HighValue);
                    break;
                case RegisterInputTrigger.OutsideOfRange:
                    comparison = (CurrentRegisterValue < LowValue || CurrentRegisterValue > HighValue);
                    break;
            }
            return comparison;
        }

        /// <summary>
        /// Production method that determines if the register value matches the alarm condition when checking inputs
        /// </summary>
        /// <returns></returns>
        public bool TriggerDiscreteConditionsMatch( CoilInputTrigger transition )
        {
            // A coil matches only when the observed transition equals the configured Trigger.
            return Trigger == transition;  
        }

        /// <summary>
        /// Checks to se whether the input has been sustained for long enough to trigger a CAMS alarm.
        /// </summary>
        /// <param name="now">The start time rounded to the nearest second</param>
        /// <returns>True if the coil or register meets the trigger criteria for long enough, otherwise false</returns>
        public bool HeldEnough(DateTime now)
        {
            // Do not need to hold the value for a time, then the alarm can be triggered immediately.
            if (Delay == 0) { return true; }

            // Strictly later than HoldStart plus Delay, e.g. HoldStart 12:00:00 with Delay 5 is
            // false at 12:00:05 and true at 12:00:06. HoldStart is set in UTC, so now must be UTC
            // as well.
            bool heldEnough = now > HoldStart.AddSeconds(Delay);
            if (heldEnough)
            {
                return true;
            }
            return false;
        }
    }
}

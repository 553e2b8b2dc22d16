/*
 * Models device actions as nested mutable objects. BS2NetAction holds a device id, an action type,
 * a stop flag and a delay, and its constructor builds one instance of each action kind: relay,
 * output port, display, sound, LED, buzzer and lift. Relay and output-port actions each own a
 * BS2NetSignal. LED and buzzer actions own fixed three-slot arrays of their own signal types, with
 * a separate count. Every nested object and array is exposed through a get-only property, so
 * callers change the existing instances in place instead of swapping them.
 */
using System;
using System.Runtime.InteropServices;

namespace BS2Net
{
    /// <summary>
    /// Timing values for one signal are kept as raw ushort numbers, so each lies between 0 and
    /// 65535. Nothing here checks or scales them, and all start at zero.
    /// </summary>
    public class BS2NetSignal
    {
        public BS2NetSignal()
        {
            m_signalId = 0;
            m_count = 0;
            m_onDuration = 0;
            m_offDuration = 0;
            m_delay = 0;
        }

        uint m_signalId;
        ushort m_count;
        ushort m_onDuration;
        ushort m_offDuration;
        ushort m_delay;
        public uint SignalId
        {
            get
            {
                return m_signalId;
            }
            set
            {
                m_signalId = value;
            }
        }
        public ushort Count
        {
            get
            {
                return m_count;
            }
            set
            {
                m_count = value;
            }
        }
        public ushort OnDuration
        {
            get
            {
                return m_onDuration;
            }
            set
            {
                m_onDuration = value;
            }
        }
        public ushort OffDuration
        {
            get
            {
                return m_offDuration;
            }
            set
            {
                m_offDuration = value;
            }
        }
        public ushort Delay
        {
            get
            {
                return m_delay;
            }
            set
            {
                m_delay = value;
            }
        }
    }

    public class BS2NetRelayAction
    {
        public BS2NetRelayAction()
        {
            m_relayIndex = 0;
            // Created here so Signal is never null. The property has no setter, so the same
            // BS2NetSignal is kept for the object's whole life.
            m_signal = new BS2NetSignal();
        }

        byte m_relayIndex;
        BS2NetSignal m_signal;
        public byte RelayIndex
        {
            get
            {
                return m_relayIndex;
            }
            set
            {
                m_relayIndex = value;
            }
        }
        /// <summary>
        /// Get-only: change the signal through its own properties, as in action.Relay.Signal.Count
        /// = 3.
        /// </summary>
        public BS2NetSignal Signal
        {
            get
            {
                return m_signal;
            }
        }
    }

    /// <summary>
    /// Same shape as BS2NetRelayAction, with a port index in place of a relay index. It has its own
    /// BS2NetSignal instance, not one shared with the relay action.
    /// </summary>
    public class BS2NetOutputPortAction
    {
        public BS2NetOutputPortAction()
        {
            m_portIndex = 0;
            m_signal = new BS2NetSignal();
        }

        byte m_portIndex;
        BS2NetSignal m_signal;
        public byte PortIndex
        {
            get
            {
                return m_portIndex;
            }
            set
            {
                m_portIndex = value;
            }
        }
        public BS2NetSignal Signal
        {
            get
            {
                return m_signal;
            }
        }
    }

    /// <summary>
    /// Duration is a byte, so 0 to 255, while the two ids are uint; all three start at zero.
    /// </summary>
    public class BS2NetDisplayAction
    {
        public BS2NetDisplayAction()
        {
            m_duration = 0;
            m_displayId = 0;
            m_resourceId = 0;
        }

        byte m_duration;
        uint m_displayId;
        uint m_resourceId;
        public byte Duration
        {
            get
            {
                return m_duration;
            }
            set
            {
                m_duration = value;
            }
        }
        public uint DisplayId
        {
            get
            {
                return m_displayId;
            }
            set
            {
                m_displayId = value;
            }
        }
        public uint ResourceId
        {
            get
            {
                return m_resourceId;
            }
            set
            {
                m_resourceId = value;
            }
        }
    }

    /// <summary>
    /// Count is a byte while SoundIndex and Delay are ushort, so a count above 255 cannot be
    /// stored.
    /// </summary>
    public class BS2NetSoundAction
    {
        public BS2NetSoundAction()
        {
            m_count = 0;
            m_soundIndex = 0;
            m_delay = 0;
        }

        byte m_count;
        ushort m_soundIndex;
        ushort m_delay;
        public byte Count
        {
            get
            {
                return m_count;
            }
            set
            {
                m_count = value;
            }
        }
        public ushort SoundIndex
        {
            get
            {
                return m_soundIndex;
            }
            set
            {
                m_soundIndex = value;
            }
        }
        public ushort Delay
        {
            get
            {
                return m_delay;
            }
            set
            {
                m_delay = value;
            }
        }
    }

    /// <summary>
    /// One step of an LED pattern: a byte color code plus a ushort duration and delay, all zero by
    /// default.
    /// </summary>
    public class BS2NetLedSignal
    {
        public BS2NetLedSignal()
        {
            m_color = 0;
            m_duration = 0;
            m_delay = 0;
        }

        byte m_color;
        ushort m_duration;
        ushort m_delay;
        public byte Color
        {
            get
            {
                return m_color;
            }
            set
            {
                m_color = value;
            }
        }
        public ushort Duration
        {
            get
            {
                return m_duration;
            }
            set
            {
                m_duration = value;
            }
        }
        public ushort Delay
        {
            get
            {
                return m_delay;
            }
            set
            {
                m_delay = value;
            }
        }
    }

    public class BS2NetLedAction
    {
        public BS2NetLedAction()
        {
            m_count = 0;
            // Always three slots, each holding its own BS2NetLedSignal. Count is a separate ushort
            // and is neither limited to 3 nor checked against Signal.Count.
            m_signal = new BS2NetRefArray<BS2NetLedSignal>(3);
        }

        ushort m_count;
        BS2NetRefArray<BS2NetLedSignal> m_signal;
        public ushort Count
        {
            get
            {
                return m_count;
            }
            set
            {
                m_count = value;
            }
        }
        public BS2NetRefArray<BS2NetLedSignal> Signal
        {
            get
            {
                return m_signal;
            }
        }
    }

    /// <summary>
    /// The only signal type here with a bool, Fadeout. The U1 attributes on its accessors mark that
    /// bool as a single byte wherever it is marshalled.
    /// </summary>
    public class BS2NetBuzzerSignal
    {
        public BS2NetBuzzerSignal()
        {
            m_tone = 0;
            m_fadeout = false;
            m_duration = 0;
            m_delay = 0;
        }

        byte m_tone;
        bool m_fadeout;
        ushort m_duration;
        ushort m_delay;
        public byte Tone
        {
            get
            {
                return m_tone;
            }
            set
            {
                m_tone = value;
            }
        }
        public bool Fadeout
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_fadeout;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_fadeout = value;
            }
        }
        public ushort Duration
        {
            get
            {
                return m_duration;
            }
            set
            {
                m_duration = value;
            }
        }
        public ushort Delay
        {
            get
            {
                return m_delay;
            }
            set
            {
                m_delay = value;
            }
        }
    }

    public class BS2NetBuzzerAction
    {
        public BS2NetBuzzerAction()
        {
            m_count = 0;
            // As with LED actions, there are three pre-built signal slots and an unlinked ushort
            // Count. A Count of 5 still leaves only Signal[0] to Signal[2] to read.
            m_signal = new BS2NetRefArray<BS2NetBuzzerSignal>(3);
        }

        ushort m_count;
        BS2NetRefArray<BS2NetBuzzerSignal> m_signal;
        public ushort Count
        {
            get
            {
                return m_count;
            }
            set
            {
                m_count = value;
            }
        }
        public BS2NetRefArray<BS2NetBuzzerSignal> Signal
        {
            get
            {
                return m_signal;
            }
        }
    }

    public class BS2NetLiftAction
    {
        public BS2NetLiftAction()
        {
            m_liftId = 0;
            // A new lift action already carries the ActivateFloors type; only the lift id starts
            // at zero.
            m_type = BS2NetLiftActionType.ActivateFloors;
        }

        uint m_liftId;
        BS2NetLiftActionType m_type;
        public uint LiftId
        {
            get
            {
                return m_liftId;
            }
            set
            {
                m_liftId = value;
            }
        }
        public BS2NetLiftActionType Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }
    }

    /// <summary>
    /// Holds every action kind at once. The constructor builds all seven sub-objects eagerly, so
    /// Relay, OutputPort, Display, Sound, Led, Buzzer and Lift can each be read without a null
    /// check.
    /// </summary>
    public class BS2NetAction
    {
        public BS2NetAction()
        {
            m_deviceId = 0;
            // Type and StopFlag both start at None and Delay at zero, so an untouched action
            // carries the None type even though all its sub-objects exist.
            m_type = BS2NetActionType.None;
            m_stopFlag = BS2NetStopFlag.None;
            m_delay = 0;
            m_relay = new BS2NetRelayAction();
            m_outputPort = new BS2NetOutputPortAction();
            m_display = new BS2NetDisplayAction();
            m_sound = new BS2NetSoundAction();
            // The LED and buzzer sub-actions each bring three signal objects, so one BS2NetAction
            // builds six of those, plus two BS2NetSignal instances for relay and output port.
            m_led = new BS2NetLedAction();
            m_buzzer = new BS2NetBuzzerAction();
            m_lift = new BS2NetLiftAction();
        }

        uint m_deviceId;
        BS2NetActionType m_type;
        BS2NetStopFlag m_stopFlag;
        /// <summary>
        /// A ushort delay, 0 to 65535, separate from the per-signal delays held inside Relay,
        /// OutputPort, Sound, Led and Buzzer.
        /// </summary>
        ushort m_delay;
        BS2NetRelayAction m_relay;
        BS2NetOutputPortAction m_outputPort;
        BS2NetDisplayAction m_display;
        BS2NetSoundAction m_sound;
        BS2NetLedAction m_led;
        BS2NetBuzzerAction m_buzzer;
        BS2NetLiftAction m_lift;
        public uint DeviceId
        {
            get
            {
                return m_deviceId;
            }
            set
            {
                m_deviceId = value;
            }
        }
        public BS2NetActionType Type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }
        public BS2NetStopFlag StopFlag
        {
            get
            {
                return m_stopFlag;
            }
            set
            {
                m_stopFlag = value;
            }
        }
        public ushort Delay
        {
            get
            {
                return m_delay;
            }
            set
            {
                m_delay = value;
            }
        }
        /// <summary>
        /// Like every sub-action property below, this is get-only. The instance made in the
        /// constructor is the one kept for the object's lifetime, so edits go through its
        /// properties.
        /// </summary>
        public BS2NetRelayAction Relay
        {
            get
            {
                return m_relay;
            }
        }
        public BS2NetOutputPortAction OutputPort
        {
            get
            {
                return m_outputPort;
            }
        }
        public BS2NetDisplayAction Display
        {
            get
            {
                return m_display;
            }
        }
        public BS2NetSoundAction Sound
        {
            get
            {
                return m_sound;
            }
        }
        public BS2NetLedAction Led
        {
            get
            {
                return m_led;
            }
        }
        public BS2NetBuzzerAction Buzzer
        {
            get
            {
                return m_buzzer;
            }
        }
        public BS2NetLiftAction Lift
        {
            get
            {
                return m_lift;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace Protocol
{
    /// <summary>
    /// Descriptors of the tracker's I/O elements by element ID (size, range, multiplier, units or
    /// value table). Built once and only read afterwards, so lookups from the transport's threads
    /// need no lock. Elements of variable length (text, trace data) have no descriptor.
    /// </summary>
    internal static class EventIOSync
    {
        private const ParamGroup P = ParamGroup.Permanent;
        private const ParamGroup E = ParamGroup.Eventual;

        private static readonly Dictionary<EventIOIDs, EventIOParamsBase> _params = build();

        internal static bool TryGetParametersSync(EventIOIDs id, out EventIOParamsBase result)
        {
            return _params.TryGetValue(id, out result);
        }

        /// <summary>Table entries first..first+n-1, e.g. seq(0, "Off", "On").</summary>
        private static KeyValuePair<byte, string>[] seq(byte first, params string[] texts)
        {
            return texts.Select((t, i) => new KeyValuePair<byte, string>((byte)(first + i), t)).ToArray();
        }

        private static Dictionary<EventIOIDs, EventIOParamsBase> build()
        {
            var d = new Dictionary<EventIOIDs, EventIOParamsBase>
            {
                { EventIOIDs.Ignition, new EventIOParamsValuesByte("Ignition", P, seq(0, "Off", "On")) },
                { EventIOIDs.Movement, new EventIOParamsValuesByte("Movement", P, seq(0, "Off", "On")) },
                { EventIOIDs.InstantMovement, new EventIOParamsValuesByte("Instant Movement", P, seq(0, "Off", "On")) },
                { EventIOIDs.DataMode, new EventIOParamsValuesByte("Data Mode", P, seq(0, "Home On Stop", "Home On Moving", "Roaming On Stop", "Roaming On Moving", "Unknown On Stop", "Unknown On Moving")) },
                { EventIOIDs.GSMSignal, new EventIOParamsByte("GSM Signal", null, P, 0, 5) },
                { EventIOIDs.SleepMode, new EventIOParamsValuesByte("Sleep Mode", P, seq(0, "No Sleep", "GPS Sleep", "Deep Sleep", "Online Sleep", "Ultra Sleep")) },
                { EventIOIDs.GNSSStatus, new EventIOParamsValuesByte("GNSS Status", P, seq(0, "GNSS OFF", "GNSS ON with fix", "GNSS ON without fix", "GNSS sleep")) },
                { EventIOIDs.GNSSPDOP, new EventIOParamsUShort("GNSS PDOP", null, P, 0, 500, 0.1) },
                { EventIOIDs.GNSSHDOP, new EventIOParamsUShort("GNSS HDOP", null, P, 0, 500, 0.1) },
                { EventIOIDs.ExternalVoltage, new EventIOParamsUShort("External Voltage", "V", P, 0.001) },
                { EventIOIDs.Speed, new EventIOParamsUShort("Speed", "km/h", P, 0, 350) },
                { EventIOIDs.GSMCellID, new EventIOParamsUShort("GSM Cell ID", null, P) },
                { EventIOIDs.GSMAreaCode, new EventIOParamsUShort("GSM Area Code", null, P) },
                { EventIOIDs.UMTS_LTECellID, new EventIOParamsUInt("UMTS/LTE Cell ID", null, P) },
                { EventIOIDs.BatteryVoltage, new EventIOParamsUShort("Battery Voltage", "V", P, 0.001) },
                { EventIOIDs.BatteryCurrent, new EventIOParamsUShort("Battery Current", "A", P, 0.001) },
                { EventIOIDs.BatteryLevel, new EventIOParamsByte("Battery Level", "%", P, 0, 100) },
                { EventIOIDs.ActiveGSMOperator, new EventIOParamsUInt("Active GSM Operator", null, P) },
                { EventIOIDs.NetworkType, new EventIOParamsValuesByte("Network Type", P, seq(0, "3G", "GSM", "4G", "LTE CAT M1", "LTE CAT NB1").Concat(seq(99, "Unknown")).ToArray()) },
                { EventIOIDs.TripOdometer, new EventIOParamsUInt("Trip Odometer", "m", P) },
                { EventIOIDs.TotalOdometer, new EventIOParamsUInt("Total Odometer", "m", P) },
                { EventIOIDs.DigitalInput, new EventIOParamsByte("Digital Input 1", null, P, 0, 1) },
                { EventIOIDs.DigitalInput2, new EventIOParamsByte("Digital Input 2", null, P, 0, 1) },
                { EventIOIDs.DigitalInput3, new EventIOParamsByte("Digital Input 3", null, P, 0, 1) },
                { EventIOIDs.AnalogInput1, new EventIOParamsUShort("Analog Input 1", "V", P, 0.001) },
                { EventIOIDs.AnalogInput2, new EventIOParamsUShort("Analog Input 2", "V", P, 0.001) },
                { EventIOIDs.DigitalOutput, new EventIOParamsByte("Digital Output 1", null, P, 0, 1) },
                { EventIOIDs.DigitalOutput2, new EventIOParamsByte("Digital Output 2", null, P, 0, 1) },
                { EventIOIDs.DigitalOutput3, new EventIOParamsByte("Digital Output 3", null, P, 0, 1) },
                { EventIOIDs.GroundSense, new EventIOParamsValuesByte("Ground Sense", P, seq(0, "Not ground", "Ground")) },
                { EventIOIDs.PulseCounterDin1, new EventIOParamsUInt("Pulse Counter Din1", null, P) },
                { EventIOIDs.PulseCounterDin2, new EventIOParamsUInt("Pulse Counter Din2", null, P) },
                { EventIOIDs.FuelUsedGPS, new EventIOParamsUInt("Fuel Used GPS", "l", P, 0.001) },
                { EventIOIDs.FuelRateGPS, new EventIOParamsUShort("Fuel Rate GPS", "l/100km", P, 0.01) },
                { EventIOIDs.AxisX, new EventIOParamsShort("Axis X", "mG", P, -8000, 8000) },
                { EventIOIDs.AxisY, new EventIOParamsShort("Axis Y", "mG", P, -8000, 8000) },
                { EventIOIDs.AxisZ, new EventIOParamsShort("Axis Z", "mG", P, -8000, 8000) },
                { EventIOIDs.ICCID1, new EventIOParamsULong("ICCID1", null, P) },
                { EventIOIDs.ICCID2, new EventIOParamsULong("ICCID2", null, P) },
                { EventIOIDs.SDStatus, new EventIOParamsValuesByte("SD Status", P, seq(0, "Not present", "Present")) },
                { EventIOIDs.IButton, new EventIOParamsULong("iButton", null, P) },
                { EventIOIDs.AuthorizedIButton, new EventIOParamsULong("Authorized iButton", null, E) },
                { EventIOIDs.RFID, new EventIOParamsULong("RFID", null, P) },
                { EventIOIDs.UserID, new EventIOParamsULong("User ID", null, P) },
                { EventIOIDs.EcoScore, new EventIOParamsUShort("Eco Score", null, P, 0.01) },
                { EventIOIDs.BTStatus, new EventIOParamsValuesByte("BT Status", P, seq(0, "BT is disabled", "BT enabled, no device connected", "Device connected, BTv3 only", "Device connected, BLE only", "Device connected, BLE + BT")) },
                { EventIOIDs.UL202_02SensorFuelLevel, new EventIOParamsShort("UL202-02 Sensor Fuel Level", "mm", P, short.MinValue, short.MaxValue, 0.1) },
                { EventIOIDs.BloodAlcoholContent, new EventIOParamsConvertUShort("Blood Alcohol Content", P, Converters.TryConvertsToAlcoInBlood) },
                { EventIOIDs.PrivateMode, new EventIOParamsValuesByte("Private Mode", P, seq(0, "Off", "On")) },
                { EventIOIDs.CrashEventCounter, new EventIOParamsByte("Crash Event Counter", null, P, 0, 255) },
                { EventIOIDs.AutoGeofence, new EventIOParamsValuesByte("Auto Geofence", E, seq(0, "Target left zone", "Target entered zone")) },
                { EventIOIDs.Trip, new EventIOParamsValuesByte("Trip", E, seq(0, "Trip stop", "Trip start")) },
                { EventIOIDs.OverSpeeding, new EventIOParamsByte("Over Speeding", "km/h", E, 0, 255) },
                { EventIOIDs.Idling, new EventIOParamsValuesByte("Idling", E, seq(0, "Moving", "Idling")) },
                { EventIOIDs.GreenDrivingType, new EventIOParamsValuesByte("Green Driving Type", E, seq(1, "Harsh acceleration", "Harsh braking", "Harsh cornering")) },
                { EventIOIDs.GreenDrivingValue, new EventIOParamsByte("Green Driving Value", "g", E, 0, 255, 0.01) },
                { EventIOIDs.GreenDrivingEventDuration, new EventIOParamsUShort("Green Driving Event Duration", "ms", E) },
                { EventIOIDs.Towing, new EventIOParamsValuesByte("Towing", E, seq(0, "Steady", "Towing")) },
                { EventIOIDs.Unplug, new EventIOParamsValuesByte("Unplug", E, seq(0, "Battery present", "Battery unplugged")) },
                { EventIOIDs.CrashDetection, new EventIOParamsValuesByte("Crash Detection", E, seq(1, "Crash detected", "Limited crash trace (device not calibrated)", "Limited crash trace (device calibrated)", "Full crash trace (device not calibrated)", "Full crash trace (device calibrated)", "Crash detected (device not calibrated)")) },
                { EventIOIDs.Immobilizer, new EventIOParamsValuesByte("Immobilizer", E, seq(0, "iButton not connected", "iButton connected (immobilizer)", "iButton connected (authorized driving)")) },
                { EventIOIDs.Jamming, new EventIOParamsValuesByte("Jamming", E, seq(0, "Jamming stop", "Jamming start")) },
                { EventIOIDs.Alarm, new EventIOParamsValuesByte("Alarm", E, seq(0, "Reserved", "Alarm event occurred")) },
                { EventIOIDs.EcoMaximum, new EventIOConvertULong("Eco Maximum", E, Converters.TryConvertToEcoMixedAxis) },
                { EventIOIDs.EcoAverage, new EventIOConvertULong("Eco Average", E, Converters.TryConvertToEcoMixedAxis) },
                { EventIOIDs.EcoDuration, new EventIOParamsUShort("Eco Duration", "ms", E) },
                { EventIOIDs.DrivingState, new EventIOParamsValuesByte("Driving State", E, seq(1, "Ignition ON", "Driving", "Ignition OFF")) },
                { EventIOIDs.DrivingRecords, new EventIOParamsUShort("Driving Records", null, E) },
            };
            // Numbered elements: IDs 1..n of a kind, looked up by member name since their numbers
            // are scattered.
            for (int n = 1; n <= 50; n++)
            {
                d[parse("GeofenceZone{0:D2}", n)] = new EventIOParamsValuesByte(string.Format("Geofence Zone {0:D2}", n), E, seq(0, "Target left zone", "Target entered zone"));
            }
            for (int n = 1; n <= 5; n++)
            {
                d[parse("LLS{0}FuelLevel", n)] = new EventIOParamsShort(string.Format("LLS {0} Fuel Level", n), "l", P, short.MinValue, short.MaxValue);
                d[parse("LLS{0}Temperature", n)] = new EventIOParamsSByte(string.Format("LLS {0} Temperature", n), "°C", P, sbyte.MinValue, sbyte.MaxValue);
            }
            for (int n = 1; n <= 4; n++)
            {
                d[parse("DallasTemperature{0}", n)] = new EventIOConvertInt(string.Format("Dallas Temperature {0}", n), P, Converters.TryConvertToDallasTemperature);
                d[parse("DallasTemperatureID{0}", n)] = new EventIOParamsULong(string.Format("Dallas Temperature ID {0}", n), null, P);
                d[parse("EscortLLSTemperature{0}", n)] = new EventIOParamsSByte(string.Format("Escort LLS Temperature {0}", n), "°C", P, sbyte.MinValue, sbyte.MaxValue);
                d[parse("EscortLLSFuelLevel{0}", n)] = new EventIOParamsUShort(string.Format("Escort LLS Fuel Level {0}", n), "l", P);
                d[parse("EscortLLSBatteryVoltage{0}", n)] = new EventIOParamsByte(string.Format("Escort LLS Battery Voltage {0}", n), "V", P, 0, 255, 0.01);
            }
            return d;
        }

        private static EventIOIDs parse(string nameFormat, int n)
        {
            return (EventIOIDs)Enum.Parse(typeof(EventIOIDs), string.Format(nameFormat, n));
        }
    }
}

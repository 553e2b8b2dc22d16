namespace QuadeDor
{
    /// <summary>
    /// Message type codes. They are explicit and not contiguous, for example 0x0E and 0x10.
    /// </summary>
    enum MessageType
    {
        // Loopback, Firmware, Force Read Input Data
        NM_MT_LOOPBACK = 0x01,

        // Device type
        NM_MT_DEVC_TYPE = 0x02,

        // Communications Status
        NM_MT_COMM_STAT = 0x03,

        // Diagnostic Alarm Input state control
        NM_MT_DIAG_ALARM = 0x04,

        // Diagnostic Alarm Inputs state control
        NM_MT_DIAG_ALARMS = 0x05,

        // Sensor Module alarm input state control
        NM_MT_SENSOR_ALARM = 0x06,

        // Sensor Module alarm inputs state control
        NM_MT_SENSOR_ALARMS = 0x07,

        // Filter Input state control
        NM_MT_FILTER_ALARM = 0x10,

        // Filter Inputs state control
        NM_MT_FILTER_ALARMS = 0x11,
        // Shunt
        NM_MT_SHUNT = 0x0E,

        // Codes of the control and diagnostic messages the manager may send; they are only
        // accepted and ignored, so any codes not used above do.
        NM_MT_OUTPUTDIAG = 0x08,
        NM_MT_SENS_ACTIVATE = 0x09,
        NM_MT_SENS_DEACTIVATE = 0x0A,
        NM_MT_SENS_TESTACT = 0x0B,
        NM_MT_SENS_TESTDEACT = 0x0C,
        NM_MT_SENS_RESET = 0x0D,
        NM_MT_SENS_ACTIVATE_ALARMDSP = 0x0F,
        NM_MT_SENS_ENABLE = 0x12,
        NM_MT_SENS_ENABLE_DSP = 0x13,
    }
}

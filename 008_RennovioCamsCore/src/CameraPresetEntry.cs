namespace Rennovio.Cams.Core
{
    /// <summary>
    /// The <c>CameraPresetEntry</c> class allows specification of the ascii command that is to be sent to a device to move the camera to a associated preset when an alarm is received.
    /// </summary>
    public class CameraPresetEntry
    {
        /// <summary>
        /// Id of the zone type whose alarm is to trigger the camera move
        /// </summary>
        public long ZoneId { get; set; }
        /// <summary>
        /// Id of the camera to be moved
        /// </summary>
        public int CameraId { get; set; }
        /// <summary>
        /// Id of the preset to move the camera to when the zone triggers
        /// </summary>
        public int PresetNumber { get; set; }
        /// <summary>
        /// Id of the monitor from which the call would be initiated - this field is 
        /// populated by the monitor when the call is to be sent, and ensures that the 
        /// correct camera is tracked.
        /// </summary>
        public int MonitorId { get; set; }
        /// <summary>
        /// Id of the alarm that generated the camera call - this field is populated by 
        /// the device when triggering the camera
        /// </summary>
        public int AlarmId { get; set; }
        /// <summary>
        /// Camera call no longer in use
        /// </summary>
        public int Decoder { get; set; }
        /// <summary>
        /// Camera call no longer in use
        /// </summary>
        public int Tile { get; set; }
        /// <summary>
        /// Whether the camera is to be homed after a presset number specified in this record has been observed. Will intelligenetly track events if th alarm is currently presetn.
        /// </summary>
        public bool ReturnToHome { get; set; }
        /// <summary>
        /// The action condition that is to be used when testing whether a device 
        /// message received from the external system is an ascii ack message.
        /// </summary>
        public PelcoAsciiAckAction AckAction { get; set; }
        /// <summary>
        /// Determines whether (1-64) or (65-255)(CAMS alarm) commands are to be sent to the external device
        /// </summary>
        public bool SendCameraToPresetIfValid
        {
            get
            {
                // Setting either CameraId or PresetNumber to CamsId.NotSet suppresses the preset
                // call. The parameterless constructor leaves both at 0.
                return (CameraId != CamsId.NotSet && PresetNumber != CamsId.NotSet);
            }
        }

        public CameraPresetEntry()
        {
        }

        /// <summary>
        /// Initialises all the required fields for a CameraPreset object.
        /// </summary>
        /// <param name="zoneId">Id of the zone type whose alarm is to trigger the camera move</param>
        /// <param name="cameraId">Id of the camera to be moved</param>
        /// <param name="presetNumber">Id of the preset to move the camera to when the zone triggers</param>
        public CameraPresetEntry(long zoneId, int cameraId, int presetNumber)
        {
            // Every other constructor chains to this one; it leaves Decoder and Tile at 0, and
            // only the returnToHome constructors change them.
            ZoneId = zoneId;
            CameraId = cameraId;
            PresetNumber = presetNumber;
        }

        /// <summary>
        /// Initialises all the required fields for a CameraPreset object.
        /// </summary>
        /// <param name="zoneId">Id of the zone type whose alarm is to trigger the camera move</param>
        /// <param name="cameraId">Id of the camera to be moved</param>
        /// <param name="presetNumber">Id of the preset to move the camera to when the zone triggers</param>
        /// <param name="returnToHome">Whether the camera is to be homed after a presset number specified in this record has been observed. Will intelligenetly track events if th alarm is currently presetn</param>
        public CameraPresetEntry(long zoneId, int cameraId, int presetNumber, bool returnToHome)
            :this(zoneId, cameraId, presetNumber)
        {
            ReturnToHome = returnToHome;
            // Decoder and Tile are set to NotSet here, and the six-argument constructor then
            // overwrites them with its own values.
            Decoder = CamsId.NotSet;
            Tile = CamsId.NotSet;
        }

        /// <summary>
        /// Initialises all the required fields for a CameraPreset object.
        /// </summary>
        /// <param name="zoneId">Id of the zone type whose alarm is to trigger the camera move</param>
        /// <param name="cameraId">Id of the camera to be moved</param>
        /// <param name="presetNumber">Id of the preset to move the camera to when the zone triggers</param>
        /// <param name="returnToHome">Whether the camera is to be homed after a presset number specified in this record has been observed. Will intelligenetly track events if th alarm is currently presetn</param>
        /// <param name="decoder">Not used in Rennovio.Cams.Devices</param>
        /// <param name="tile">Not used in Rennovio.Cams.Devices</param>
        public CameraPresetEntry(long zoneId, int cameraId, int presetNumber, bool returnToHome, int decoder, int tile) 
            : this(zoneId, cameraId, presetNumber, returnToHome)
        {
            Decoder = decoder;
            Tile = tile;
        }

        /// <summary>
        /// Initialises all the required fields for a CameraPreset object.
        /// </summary>
        /// <param name="zoneId">Id of the zone type whose alarm is to trigger the camera move</param>
        /// <param name="cameraId">Id of the camera to be moved</param>
        /// <param name="presetNumber">Id of the preset to move the camera to when the zone triggers</param>
        /// <param name="monitorId">Not used in Rennovio.Cams.Devices</param>
        /// <param name="alarmId">Not used in Rennovio.Cams.Devices</param>
        public CameraPresetEntry(long zoneId, int cameraId, int presetNumber, int monitorId, int alarmId)
            : this(zoneId, cameraId, presetNumber)
        {
            // This constructor chain does not pass through the returnToHome constructor, so
            // Decoder and Tile stay 0 rather than NotSet, and ReturnToHome stays false.
            MonitorId = monitorId;
            AlarmId = alarmId;
        }

        /// <summary>
        /// Initialises all the required fields for a CameraPreset object.
        /// </summary>
        /// <param name="zoneId">Id of the zone type whose alarm is to trigger the camera move</param>
        /// <param name="cameraId">Id of the camera to be moved</param>
        /// <param name="presetNumber">Id of the preset to move the camera to when the zone triggers</param>
        /// <param name="monitorId">Not used in Rennovio.Cams.Devices</param>
        /// <param name="alarmId">Not used in Rennovio.Cams.Devices</param>
        /// <param name="ackAction">Not used in Rennovio.Cams.Devices (list of modes in <c>PelcoAsciiAckAction</c> class</param>
        public CameraPresetEntry(long zoneId, int cameraId, int presetNumber, int monitorId, int alarmId, PelcoAsciiAckAction ackAction)
            : this(zoneId, cameraId, presetNumber, monitorId, alarmId)
        {
           // Also used by the five-argument chain, so entries built this way have no ReturnToHome,
           // Decoder or Tile values set.
           AckAction = ackAction;
        }
    }
}

/*
 * Drives an alarm panel over a serial transport. It connects and logs in, turns flash-block reads
 * into state snapshots and event callbacks, and sends arm, bypass and programming commands.
 * Initialize must run first: it fills PanelSerial, PanelType and PanelVersion, records the panel's
 * event pointer and subscribes to live transport events. EventBufferLength and ReadBufferedEvents
 * depend on those values. ReadBufferedEvents and ReadState share a registry value, keyed by the
 * source id, that holds the last event pointer seen. ReadState writes that value only after
 * ReadBufferedEvents has run once. Most command methods build one Packet through a factory and
 * send it with the transport's DoCommand.
 */
namespace QuadeDor
{
    using System;
    using System.Collections;
    using JaldeRen.Extensions;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using DRAREREX.Misc;
    using paradox_run.Properties;

    internal class LowLevelAPI : IParadoxAPI, IDisposable
    {
        private const int EVENT_BUFFER_LENGTH_V701 = 3584;
        private const int EVENT_BUFFER_LENGTH_V463 = 2047;

        #region Props

        /// <summary>
        /// Picks the event ring size from the panel's major version: Major 6 gives 2047 and Major 7
        /// or higher gives 3584. PanelVersion is null until Initialize sets it, so reading this
        /// earlier throws NullReferenceException.
        /// </summary>
        public int EventBufferLength
        {
            get
            {
                if (this.PanelVersion.Major < 7)
                {
                    return EVENT_BUFFER_LENGTH_V463;
                }

                return EVENT_BUFFER_LENGTH_V701;
            }
        }

        public Version PanelVersion { get; private set; }

        public EVOHWType PanelType { get; private set; }

        public int PanelSerial { get; private set; }

        public bool IsConnected
        {
            get
            {
                return this._transport.IsConnected;
            }
        }

        #endregion

        #region Events

        public event NoticeEventHandler Notice;
        public event APIEventHandler EventReceived;

        #endregion

        #region Constrs.

        /// <summary>
        /// Builds the port name by prefixing "COM" to the port parameter, so "3" becomes "COM3".
        /// The transport is created here but not connected; Initialize opens it.
        /// </summary>
        public LowLevelAPI(Msg parms)
        {
            string port = $"COM{parms.GetParam("port")}";
            int baudRate = parms.GetParamAsInt32("baud_rate");
            string userCode = parms.GetParam("user_code");

            if (string.IsNullOrWhiteSpace(port))
            {
                throw new ArgumentException("Argumnent is not set", "comPort");
            }

            this._id = parms.SourceId;
            this._transport = new Transport(port, baudRate);
            this._userCode = userCode;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Initializing the API, has to be called before any request
        /// </summary>
        /// <param name="token">Cancellation token</param>
        public void Initialize(CancellationToken token)
        {
            // The sequence is connect, pre-init, init and then login. The login packet is built
            // from the init reply, so these steps cannot be reordered.
            this._transport.Connect(token);
            Packet p = this._transport.DoCommand(Packet.PreInit(), token);

            // The serial is read big-endian from bytes 11 to 14 of the pre-init reply's data.
            this.PanelSerial = unpackSerial(p.Data, 11);

            p = this._transport.DoCommand(Packet.Init(), token);

            // The hardware type comes from data byte 3, and the major and minor version from bytes
            // 4 and 5.
            this.PanelType = (EVOHWType)p.Data[3];
            this.PanelVersion = new Version(p.Data[4], p.Data[5]);

            p = this._transport.DoCommand(Packet.Login(p, this._userCode), token);
            // A login reply with command 0x00 or 0x70 is treated as a rejected user code and
            // raises a critical exception. Any other reply is accepted.
            switch (p.Command)
            {
                case 0x00:
                case 0x70:
                    throw new ParadoxException(Resources.SDK_CODE_E_PID0004_ERROR_AUTHFAIL_USRID, SeverityLevel.Critical);
            }

            p = this._transport.DoCommand(Packet.ReadFlash(4, 64, true), token);
            // The event pointer is little-endian across bytes 22 (low) and 23 (high) of flash
            // block 4. For example, 0x34 and 0x12 give 0x1234. It is captured once here and later
            // used by ReadBufferedEvents.
            this._eventPointer = (ushort)((p.Data[23] << 8) | p.Data[22]);

            // Live events from the transport are converted and re-raised as EventReceived. Events
            // whose conversion returns null are dropped.
            this._transport.ParadoxEvent += (s, e) =>
            {
                var evt = e.Event.AsAPIEvent();

                if (evt != null)
                {
                    this.EventReceived?.Invoke(this, new APIEventArgs(evt));
                }
            };
        }

        /// <summary>
        /// Reading controller configuration 
        /// </summary>
        /// <param name="token">Cancellation token</param>
        /// <returns>Paradox configuration object</returns>
        public ParadoxConfig ReadConfig(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            var reader = new CfgReader(this._transport);

            return reader.ReadAsync(this.PanelSerial, token);
        }

        /// <summary>
        /// Read state of a controller
        /// </summary>
        /// <param name="token">Cancellation token</param>
        /// <returns></returns>
        public EvoState ReadState(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            var buffer = new List<byte>();

            // Reads eight flash blocks, drops the 5-byte header of each reply and concatenates the
            // rest. All offsets below refer to this combined buffer: block 1 fills 0–63, block 2
            // fills 64–127, and so on, with block 9 starting at 256.
            foreach (ushort ix in new ushort[] { 1, 2, 3, 4, 9, 10, 11, 16 })
            {
                token.ThrowIfCancellationRequested();
                Packet req = Packet.ReadFlash(ix, 64, true);
                Packet res = this._transport.DoCommand(req, token);
                buffer.AddRange(res.Data.Skip(5));
            }

            // Eight 64-byte payloads must give exactly 512 bytes. Anything else is reported as a
            // failure that needs a reconnect.
            if (buffer.Count != 512)
            {
                throw new ParadoxException(Resources.StateReadFail, SeverityLevel.NeedReconnect);
            }

            // The year is built from two bytes, century and year within the century, so 20 and 24
            // give 2024. Out-of-range values make the DateTime constructor throw
            // ArgumentOutOfRangeException.
            var state = new EvoState
            {
                Date = new DateTime(
                    year: buffer[18] * 100 + buffer[19],
                    month: buffer[20],
                    day: buffer[21],
                    hour: buffer[22],
                    minute: buffer[23],
                    second: buffer[24]),

                EventPointer = (ushort)((buffer[210] << 8) | buffer[209]),
                EventBusPointer = (ushort)((buffer[212] << 8) | buffer[211]),

                ACLevel = buffer[25],
                BattLevel = buffer[26],
                DCLevel = buffer[27]
            };

            // Bytes 13–17 supply 40 system bits, each mapped through StateMap.System. Names that
            // are blank are skipped, and if no name remains the result is the single entry
            // "LINK_OK".
            var sysFailBits = new BitArray(buffer.GetRange(13, 5).ToArray());
            state.System = Enumerable.Range(0, sysFailBits.Count)
                .Where(sysFailBits.Get)
                .Select(b => StateMap.System[b])
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .DefaultIfEmpty("LINK_OK")
                .ToArray();

            // Areas
            for (int i = 0; i < 8; i++)
            {
                // Each area owns 6 bytes starting at 160 + 6·i, so area 1 reads 160–165 and area 8
                // reads 202–207, giving 48 bits.
                var arm = new BitArray(buffer.GetRange(160 + (i * 6), 6).ToArray());

                // When bit 0 is set, bits 8 and 40–44 are left out of the area's status.
                IEnumerable<int> excluded = arm.Get(0)
                    ? new[] { 8, 40, 41, 42, 43, 44 }
                    : Enumerable.Empty<int>();

                // Range(0, Count − 1) covers bits 0–46, so bit 47 of each area never appears. An
                // area with no set bits gets an empty array.
                List<string> areas = Enumerable
                    .Range(0, arm.Count - 1)
                    .Except(excluded)
                    .Where(arm.Get)
                    .Select(b => StateMap.Area[b])
                    .ToList();

                state.Areas.Add(i + 1, areas.ToArray());
            }

            // Each zone bitmap joins 12 bytes from the first block group with 12 from the second.
            // That gives 24 bytes, or 192 bits: zones 1–96 come from the first part and 97–192
            // from the second.
            byte[] tEntry = buffer
                .Where((v, i) => i >= 28 && i < 40 || i >= 256 && i < 268)
                .ToArray();

            byte[] lEntry = buffer
                .Where((v, i) => i >= 40 && i < 52 || i >= 268 && i < 280)
                .ToArray();

            byte[] tExit = buffer
                .Where((v, i) => i >= 52 && i < 64 || i >= 280 && i < 292)
                .ToArray();

            // The EOL data holds one whole byte per zone: 96 + 96 = 192 bytes.
            byte[] eol = buffer
                .Where((v, i) => i >= 64 && i < 160 || i >= 292 && i < 388)
                .ToArray();

            // Zone i uses bit i % 8 of byte i / 8 in each bitmap. For example, i = 9 (zone 10)
            // reads byte 1, bit 1. The 11-bit array holds entry, second entry and exit flags in
            // positions 0–2, and the zone's EOL byte in 3–10.
            for (var i = 0; i < 192; i++)
            {
                int byt = i / 8;
                int bit = i % 8;

                var states = new BitArray(11);

                states.Set(0, (tEntry[byt] & (1 << bit)) != 0);
                states.Set(1, (lEntry[byt] & (1 << bit)) != 0);
                states.Set(2, (tExit[byt] & (1 << bit)) != 0);

                byte eolState = eol[i];

                for (int ix = 0; ix < 8; ix++)
                {
                    states.Set(3 + ix, (eolState & (1 << ix)) != 0);
                }

                // Range(0, Count − 1) stops at position 9, so EOL bit 7 never shows up as a name.
                // A zone with no set bits reports "CLOSED".
                string[] zone = Enumerable
                    .Range(0, states.Count - 1)
                    .Where(states.Get)
                    .Select(b => StateMap.Zone[b])
                    .DefaultIfEmpty("CLOSED")
                    .ToArray();

                state.Zones.Add(i + 1, zone);
            }

            // Doors 1–32 are always listed with empty status arrays.
            for (int i = 0; i < 32; i++)
            {
                state.Doors.Add(i + 1, new string[0]);
            }

            // Bytes 5–8 give 32 bits, where key switch n is bit n − 1, counted from the low bit of
            // byte 5 upward.
            var keysw = new BitArray(buffer.GetRange(5, 4).ToArray());
            for (int i = 0; i < 32; i++)
            {
                bool on = keysw.Get(i);
                state.KeySw.Add(i + 1, new[] { on ? "ON" : "OFF" });
            }

            // Stores the panel's current event pointer only after ReadBufferedEvents has run once.
            // This moves the start point for the next buffered read.
            if (this._logRead)
            {
                DRAREREXRegInfo.SetValue("Paradox", this._id, state.EventPointer.ToString(), false);
            }

            return state;
        }

        /// <summary>
        /// Reading buffered events and raising APIEvetn
        /// </summary>
        /// <param name="token">Cancellation token</param>
        public void ReadBufferedEvents(CancellationToken token)
        {
            // Reads the stored pointer for this source, using −1 when none exists. A stored value
            // that is not numeric makes int.Parse throw.
            int from = int.Parse(DRAREREXRegInfo.GetValue("Paradox", this._id, "-1"));

            int count = this._eventPointer - from;
            // A missing (−1) or out-of-range start pointer skips the read entirely. The current
            // pointer is still stored below.
            if (from >= 0 && from <= this.EventBufferLength)
            {
                // The count wraps around the ring and is capped at 5, and the read is cut at the
                // buffer end. With a length of 2047, from = 2040 and pointer = 3: −2037 becomes
                // 10, is capped at 5, and 2045 fits. With from = 2045, the cap gives 5 but 2050
                // exceeds 2047, so the count becomes 2.
                count = count < 0 ? this.EventBufferLength + count : count;
                count = count > 5 ? 5 : count;
                count = (from + count) > this.EventBufferLength ? (this.EventBufferLength - from) : count;

                Packet req = Packet.ReadEvents(from, count, this.EventBufferLength);
                Packet res = this._transport.DoCommand(req, token);

#pragma warning disable CS0618 // Type or member is obsolete
                // Strips the 5-byte reply header. Each event is 12 bytes, and if the payload
                // length is not a multiple of 12, no events are parsed.
                List<byte> eventsData = res.Data.Skip(5).ToList();

                Enumerable
                    .Range(0, eventsData.Count % 12 == 0 ? eventsData.Count / 12 : 0)
                    .Select(i =>
                    {
                        List<byte> eventPayload = eventsData.GetRange(i * 12, 12);
                        // from++ gives each parsed event its sequential ring index, starting at
                        // the stored pointer.
                        return ParadoxEvent.Parse(eventPayload, from++);
                    })
                    .Select(e => e.AsAPIEvent())
                    .ForEach(e =>
                    {
                        this.EventReceived?.Invoke(this, new APIEventArgs(e));
                    });
#pragma warning restore CS0618 // Type or member is obsolete
            }

            // Saves the pointer captured in Initialize, however many events were actually read.
            // The next call starts from there unless ReadState overwrites the value.
            DRAREREXRegInfo.SetValue("Paradox", this._id, this._eventPointer.ToString(), false);
            // From now on ReadState also updates the stored pointer.
            this._logRead = true;
        }

        /// <summary>
        /// Set current time on panel
        /// </summary>
        /// <param name="dateTime">New time</param>
        /// <param name="token">Cancellation token</param>
        public void WriteTime(DateTime dateTime, CancellationToken token)
        {
            Packet req = Packet.SetTime(dateTime);
            this._transport.DoCommand(req, token);
        }

        /// <summary>
        /// Returns bus dump. Each bit tells us if the modules with correspondimg serial is phisycally connected
        /// </summary>
        /// <param name="token">Cancellation token</param>
        /// <returns></returns>
        public BitArray MakeBusDump(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            Packet req = Packet.ReadFlash(16, 64, true);
            Packet res = this._transport.DoCommand(req, token);

            // Takes the first 32 payload bytes after the header, which gives 256 bits indexed from
            // the low bit of the first byte.
            return new BitArray(res.Data.Skip(5).Take(32).ToArray());
        }

        /// <summary>
        /// Arm region in regular mode
        /// </summary>
        /// <param name="number">Area number</param>
        /// <param name="token">Cancellation token</param>
        public void AreaRegularArm(int number, CancellationToken token)
        {
            // The per-area action codes are 0x02 regular, 0x03 stay, 0x04 instant, 0x05 force and
            // 0x06 disarm. The broadcast variants below use 0x22, 0x33, 0x44, 0x55 and 0x66.
            this.doMonitoringCommand(0x02, number, token);
        }

        /// <summary>
        /// Arm region in stay mode
        /// </summary>
        /// <param name="number">Area number</param>
        /// <param name="token">Cancellation token</param>
        public void AreaStayArm(int number, CancellationToken token)
        {
            this.doMonitoringCommand(0x03, number, token);
        }

        /// <summary>
        /// Arm region in instant mode
        /// </summary>
        /// <param name="number">Area number</param>
        /// <param name="token">Cancellation token</param>
        public void AreaInstantArm(int number, CancellationToken token)
        {
            this.doMonitoringCommand(0x04, number, token);
        }

        /// <summary>
        /// Arm region in force mode
        /// </summary>
        /// <param name="number">Area number</param>
        /// <param name="token">Cancellation token</param>
        public void AreaForceArm(int number, CancellationToken token)
        {
            this.doMonitoringCommand(0x05, number, token);
        }

        /// <summary>
        /// Disarm a region
        /// </summary>
        /// <param name="number">Area number</param>
        /// <param name="token">Cancellation token</param>
        public void AreaDisarm(int number, CancellationToken token)
        {
            this.doMonitoringCommand(0x06, number, token);
        }

        /// <summary>
        /// Arm all regions in regular mode
        /// </summary>
        /// <param name="token">Cancellation token</param>
        public void FullRegularArm(CancellationToken token)
        {
            this.doBroadcastMonitoringCommand(0x22, token);
        }

        /// <summary>
        /// Arm all regions in stay mode
        /// </summary>
        /// <param name="token">Cancellation token</param>
        public void FullStayArm(CancellationToken token)
        {
            this.doBroadcastMonitoringCommand(0x33, token);
        }

        /// <summary>
        /// Arm all regions in instant mode
        /// </summary>
        /// <param name="token">Cancellation token</param>
        public void FullInstantArm(CancellationToken token)
        {
            this.doBroadcastMonitoringCommand(0x44, token);
        }

        /// <summary>
        /// Arm all regions in force mode
        /// </summary>
        /// <param name="token">Cancellation token</param>
        public void FullForceArm(CancellationToken token)
        {
            this.doBroadcastMonitoringCommand(0x55, token);
        }

        /// <summary>
        /// Disarm all regions
        /// </summary>
        /// <param name="token">Cancellation token</param>
        public void FullDisarm(CancellationToken token)
        {
            this.doBroadcastMonitoringCommand(0x66, token);
        }

        /// <summary>
        /// Executes a broadcast monitoring command
        /// </summary>
        /// <param name="action">Arm mode code</param>
        /// <param name="token">Cancellation token</param>
        private void doBroadcastMonitoringCommand(byte action, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            var req = Packet.BroadcastMonitoring(action);
            this._transport.DoCommand(req, token);
        }

        /// <summary>
        /// Executes a monitoring command
        /// </summary>
        /// <param name="action">Arm mode code</param>
        /// <param name="number">Area number</param>
        /// <param name="token">Cancellation token</param>
        private void doMonitoringCommand(byte action, int number, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            var req = Packet.Monitoring(action, number);
            this._transport.DoCommand(req, token);
        }

        /// <summary>
        /// Not supported
        /// </summary>
        /// <param name="number">Door number</param>
        /// <param name="cmd">Door opening command</param>
        /// <param name="timerSeconds">Command timeout</param>
        /// <param name="token">Cancellation token</param>
        /// <exception cref="ParadoxException">Always raises an exception</exception>
        public void ControlDoor(int number, DoorCmd cmd, int timerSeconds, CancellationToken token)
        {
            throw new ParadoxException(Resources.CmdNotSupported, SeverityLevel.General);
        }

        /// <summary>
        /// Zone bypass
        /// </summary>
        /// <param name="number">Zone numner</param>
        /// <param name="onOff">On/Off value</param>
        /// <param name="token">Cancellation token</param>
        public void ZoneBypass(int number, bool onOff, CancellationToken token)
        {
            // Action 0x08 sets or clears the zone's bypass bit according to onOff.
            this.doSetStateBit(0x08, onOff, number, token);
        }

        /// <summary>
        /// Removes a zone event from from memory
        /// </summary>
        /// <param name="number">Zone number</param>
        /// <param name="token">Cancellation token</param>
        public void ZoneClearAlarmMem(int number, CancellationToken token)
        {
            // Action 0x80 is always sent with the bit value false.
            this.doSetStateBit(0x80, false, number, token);
        }

        /// <summary>
        /// Executes a set bit command
        /// </summary>
        /// <param name="action">Action code</param>
        /// <param name="isOn">On/Off</param>
        /// <param name="number">Index</param>
        /// <param name="token">Cancellation token</param>
        private void doSetStateBit(byte action, bool isOn, int number, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            this._transport.DoCommand(Packet.SetStateBit(action, isOn, number), token);
        }

        /// <summary>
        /// Writes a full SPR data into panel & flash
        /// </summary>
        /// <param name="sprData">SPR Data</param>
        /// <param name="token">Cancellation token</param>
        public void WriteFullSpr(PdxSprData sprData, CancellationToken token)
        {
            if (sprData == null)
            {
                throw new ArgumentNullException(nameof(sprData));
            }

            token.ThrowIfCancellationRequested();

            // Write timezones
            foreach (Packet p in Packet.WriteMultipleTimezones(sprData.TimeZones))
            {
                this._transport.DoCommand(p, token);
            }

            NoticeEventExt.Raise(this.Notice, this, Resources.EvoSprTzWritten);

            foreach (Packet p in Packet.WriteMultipleLevels(sprData.Levels))
            {
                this._transport.DoCommand(p, token);
            }

            NoticeEventExt.Raise(this.Notice, this, Resources.EvoSprAlWritten);

            List<Packet> packets = Packet
                .WriteMultipleUsers(sprData.Users)
                .ToList();

            // Progress is reported about every tenth of the user packets. For example, 250 packets
            // give progCount 25, with notices at packets 25, 50 and so on, carrying 10, 20 and
            // onward. Fewer than 10 packets give progCount 0 and no progress notices.
            int progCount = packets.Count / 10;

            var parts = packets
                .Select((p, i) => new { Progress = i + 1, Packet = p });

            foreach (var p in parts)
            {
                this._transport.DoCommand(p.Packet, token);

                if (progCount > 0 && p.Progress % progCount == 0)
                {
                    NoticeEventExt.Raise(this.Notice, this, string.Format(Resources.EvoSprUserProgressFmt, p.Progress / progCount * 10));
                }
            }

            NoticeEventExt.Raise(this.Notice, this, Resources.EvoSprUsrCompleted);
        }

        /// <summary>
        /// Sends one user record to the given panel index as a single packet.
        /// </summary>
        public void UpdateUser(int paradoxIndex, PdxUser user, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            Packet p = Packet.WriteUser(paradoxIndex, user);
            this._transport.DoCommand(p, token);
        }

        public void UpdateAccessLevel(int number, PdxLevel level, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            Packet p = Packet.WriteAccessLevel(number, level);
            this._transport.DoCommand(p, token);
        }

        public void UpdateTimezone(int number, PdxTimeZone timezone, CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            Packet p = Packet.WriteTimeZone(number, timezone);
            this._transport.DoCommand(p, token);
        }

        /// <summary>
        /// Generates serial number from provided byte array
        /// </summary>
        /// <param name="raw">Byte array</param>
        /// <param name="startIndex">Start index</param>
        /// <returns>32 bit serial number</returns>
        private static int unpackSerial(List<byte> raw, int startIndex)
        {
            // Combines four bytes big-endian, so 0x01 0x02 0x03 0x04 becomes 0x01020304. A first
            // byte above 0x7F gives a negative int.
            return ((raw[startIndex] << 24) |
                (raw[startIndex + 1] << 16) |
                (raw[startIndex + 2] << 8) |
                (raw[startIndex + 3]));
        }

        #endregion

        #region Private members

        /// <summary>
        /// Guards Dispose so the transport is released at most once.
        /// </summary>
        private bool _isDisposed;

        private readonly Transport _transport;
        private readonly string _userCode;

        private readonly string _id;
        /// <summary>
        /// Set only by Initialize, and never advanced by the reads that follow.
        /// </summary>
        private ushort _eventPointer;
        /// <summary>
        /// Stays false until ReadBufferedEvents has run, which keeps ReadState from touching the
        /// stored pointer.
        /// </summary>
        private bool _logRead;

        #endregion

        #region Dispose code

        /// <summary>
        /// The transport is disposed only on an explicit Dispose call. With disposing false, the
        /// method just sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._isDisposed)
            {
                this._isDisposed = true;
                if (disposing)
                {
                    this._transport?.Dispose();
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}

/*
 * Implements the controller command set over a packet connection, for a COM-port link judging by
 * its own comments. Each public operation asks the IAbcVersion object to build a request packet
 * and sends it through SendAndReceive. The reply goes to that version object's matching Parse
 * method, and the parse result becomes the return value. The version object owns all packet layout
 * and reply interpretation, while this class owns only the link, the timeouts and the retries.
 * Reading events is left to derived classes, and Connect and Disonnect simply forward to the
 * packet connection.
 */
using System;
using System.Collections.Generic;
using abc_2_run.Communication.Versions;
using System.Threading;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Derived classes must supply GetEvents; every other member is virtual, so a subclass can
    /// replace one command while keeping the build-send-parse pattern for the rest.
    /// </summary>
    internal abstract class AbcRS232Connection : IAbcConnection
    {
        /// <summary>
        /// Receive limit per attempt, in milliseconds, for ordinary commands. With three retries
        /// and 100 ms pauses, a silent device blocks a command for up to 4 × 1000 + 3 × 100 = 4300
        /// ms before the timeout exception reaches the caller.
        /// </summary>
        protected const int TIME_RECEIVE = 1000;
        /// <summary>
        /// Used only by EraseCardDB; the retry loop multiplies it too, so a silent device holds the
        /// caller for up to 4 × 10000 + 3 × 100 = 40300 ms.
        /// </summary>
        protected const int TIME_RECEIVE_ERASE_CARD_DB = 10000;
        /// <summary>
        /// Used only by EraseEventDB, with the same 40300 ms worst case as the card erase.
        /// </summary>
        protected const int TIME_RECEIVE_ERASE_EVENT_DB = 10000;

        /// <summary>
        /// Assigned once in the constructor and never replaced, so every command and both Connect
        /// and Disonnect act on the same underlying link.
        /// </summary>
        public PacketConnection<AbcPacket, AbcPacket> PacketConnection { get; private set; }

        /// <summary>
        /// Protocol-specific builder and parser; this class never reads packet contents itself, so
        /// another firmware needs another IAbcVersion rather than changes here.
        /// </summary>
        protected IAbcVersion AbcVersion { get; private set; }

        /// <summary>
        /// Both dependencies are required; a null for either fails here with ArgumentNullException
        /// rather than later, at the first command.
        /// </summary>
        public AbcRS232Connection(PacketConnection<AbcPacket, AbcPacket> packetConnection, IAbcVersion abcVersion)
        {
            if (packetConnection == null) throw new ArgumentNullException("packetConnection");
            if (abcVersion == null) throw new ArgumentNullException("abcVersion");

            this.PacketConnection = packetConnection;
            this.AbcVersion = abcVersion;
        }

        #region IAbcConnection Members
        /// <summary>
        /// Read from the version object on every access, so the options always match the protocol
        /// used to build the packets.
        /// </summary>
        public IAbcOptions Options { get { return this.AbcVersion.Options; } }

        public virtual void Connect()
        {
            this.PacketConnection.Connect();
        }

        public virtual void Disonnect()
        {
            this.PacketConnection.Disconnect();
        }

        /// <summary>
        /// The tuple comes unchanged from ParseCheckVersion; what its two items mean is decided
        /// there, not in this class.
        /// </summary>
        public virtual Tuple<bool, byte> CheckVersion()
        {
            AbcPacket Packet_Response_CHECK_VERSION = this.SendAndReceive(this.AbcVersion.BuildCheckVersion(), TIME_RECEIVE);

            return this.AbcVersion.ParseCheckVersion(Packet_Response_CHECK_VERSION);
        }

        public virtual bool SetWorkMode()
        {
            AbcPacket Packet_Response_SET_WORK_MODE = this.SendAndReceive(this.AbcVersion.BuildSetWorkMode(), TIME_RECEIVE);

            return this.AbcVersion.ParseSetWorkMode(Packet_Response_SET_WORK_MODE);
        }

        public virtual bool SetProgrammMode()
        {
            AbcPacket Packet_Response_SET_PROGRAMM_MODE = this.SendAndReceive(this.AbcVersion.BuildSetProgrammMode(), TIME_RECEIVE);

            return this.AbcVersion.ParseSetProgrammMode(Packet_Response_SET_PROGRAMM_MODE);
        }

        public virtual byte GetVersion()
        {
            AbcPacket Packet_Response_GET_VERSION = this.SendAndReceive(this.AbcVersion.BuildGetVersion(), TIME_RECEIVE);

            return this.AbcVersion.ParseGetVersion(Packet_Response_GET_VERSION);
        }

        public virtual bool SetRamMap(byte ramMap)
        {
            AbcPacket Packet_Response_SET_RAM_MAP = this.SendAndReceive(this.AbcVersion.BuildSetRamMap(ramMap), TIME_RECEIVE);

            return this.AbcVersion.ParseSetRamMap(Packet_Response_SET_RAM_MAP);
        }
        #endregion

        #region SettingsCommand Members
        /// <summary>
        /// Every setting method below follows one pattern: build with the matching Build method,
        /// exchange with the default timeout and retries, and return the parser's bool. Arguments
        /// pass through untouched, so any range or list-length limits are whatever the builder
        /// enforces.
        /// </summary>
        public virtual bool SetFireSensorMode(AbcFireSensor fireSensorMode)
        {
            return this.AbcVersion.ParseSetFireSensor(this.SendAndReceive(this.AbcVersion.BuildSetFireSensor(fireSensorMode), TIME_RECEIVE));
        }

        public virtual bool SetUartLineType(AbcUsartLine uartLine)
        {
            return this.AbcVersion.ParseSetUsartLine(this.SendAndReceive(this.AbcVersion.BuildSetUsartLine(uartLine), TIME_RECEIVE));
        }

        public virtual bool SetReader(AbcReader abcReader)
        {
            return this.AbcVersion.ParseSetReader(this.SendAndReceive(this.AbcVersion.BuildSetReader(abcReader), TIME_RECEIVE));
        }

        public virtual bool SetLiftList(List<AbcLift> abcLifts)
        {
            return this.AbcVersion.ParseSetLiftList(this.SendAndReceive(this.AbcVersion.BuildSetLiftList(abcLifts), TIME_RECEIVE));
        }

        public virtual bool SetTambourList(List<AbcTambour> abcTambours)
        {
            return this.AbcVersion.ParseSetTambourList(this.SendAndReceive(this.AbcVersion.BuildSetTambourList(abcTambours), TIME_RECEIVE));
        }

        public virtual bool SetGrc(AbcGrc grc)
        {
            return this.AbcVersion.ParseSetGrc(this.SendAndReceive(this.AbcVersion.BuildSetGrc(grc), TIME_RECEIVE));
        }

        public virtual bool SetGip(AbcGip gip)
        {
            return this.AbcVersion.ParseSetGip(this.SendAndReceive(this.AbcVersion.BuildSetGip(gip), TIME_RECEIVE));
        }

        public virtual bool SetAccessLevel(AbcAccessLevel abcAccessLevel)
        {
            return this.AbcVersion.ParseSetAccessLevel(this.SendAndReceive(this.AbcVersion.BuildSetAccessLevel(abcAccessLevel), TIME_RECEIVE));
        }

        public virtual bool SetDaySchedule(AbcDaySchedule abcDaySchedule)
        {
            return this.AbcVersion.ParseSetDaySchedule(this.SendAndReceive(this.AbcVersion.BuildSetDaySchedule(abcDaySchedule), TIME_RECEIVE));
        }

        public virtual bool SetTimeZone(AbcTimeZone abcTimeZone)
        {
            return this.AbcVersion.ParseSetTimeZone(this.SendAndReceive(this.AbcVersion.BuildSetTimeZone(abcTimeZone), TIME_RECEIVE));
        }

        public virtual bool SetTimeZoneCorrect(AbcTimeZoneCorrect abcTimeZoneCorrect)
        {
            return this.AbcVersion.ParseSetTimeZoneCorrect(this.SendAndReceive(this.AbcVersion.BuildSetTimeZoneCorrect(abcTimeZoneCorrect), TIME_RECEIVE));
        }

        public virtual bool SetLiftAccessLevel(AbcLiftAccessLevel liftAccessLevel)
        {
            return this.AbcVersion.ParseSetLiftAccessLevel(this.SendAndReceive(this.AbcVersion.BuildSetLiftAccessLevel(liftAccessLevel), TIME_RECEIVE));
        }

        public virtual bool SetAccessZoneMode(List<AbcAccessZone> abcAccessZoneModeList)
        {
            return this.AbcVersion.ParseSetAccessZoneMode(this.SendAndReceive(this.AbcVersion.BuildSetAccessZoneMode(abcAccessZoneModeList), TIME_RECEIVE));
        }

        public virtual bool SetMaster(AbcMaster masterList)
        {
            return this.AbcVersion.ParseSetMasterList(this.SendAndReceive(this.AbcVersion.BuildSetMasterList(masterList), TIME_RECEIVE));
        }

        public virtual bool SetGuardLevelList(List<AbcGuardLevel> guardLevelList)
        {
            return this.AbcVersion.ParseSetGuardLevelList(this.SendAndReceive(this.AbcVersion.BuildSetGuardLevelList(guardLevelList), TIME_RECEIVE));
        }

        /// <summary>
        /// Unlike the other setters, this returns nothing. The reply still passes through
        /// ParseSetAutoCorrectSeasonTime, so its checks apply, but the caller gets no success flag.
        /// </summary>
        public virtual void SetAutoCorrectSeasonTime(bool value)
        {
            this.AbcVersion.ParseSetAutoCorrectSeasonTime(this.SendAndReceive(this.AbcVersion.BuildSetAutoCorrectSeasonTime(value), TIME_RECEIVE));
        }

        /// <summary>
        /// Page, address and data reach the builder as given; this level does no bounds or length
        /// check.
        /// </summary>
        public virtual bool WriteMemory(byte page, UInt16 address, List<byte> data)
        {
            return this.AbcVersion.ParseWriteMemory(this.SendAndReceive(this.AbcVersion.BuildWriteMemory(page, address, data), TIME_RECEIVE));
        }

        /// <summary>
        /// How many bytes come back is decided by ParseReadMemory, not by any argument here.
        /// </summary>
        public virtual List<byte> ReadMemory(byte page, UInt16 address)
        {
            return this.AbcVersion.ParseReadMemory(this.SendAndReceive(this.AbcVersion.BuildReadMemory(page, address), TIME_RECEIVE));
        }
        #endregion

        #region Datetime members
        /// <summary>
        /// Void, like the action commands; the failure this class itself guarantees to report is
        /// the timeout exception once the retries are spent.
        /// </summary>
        public virtual void SetTime(DateTime dateTime)
        {
            this.AbcVersion.ParseSetTime(this.SendAndReceive(this.AbcVersion.BuildSetTime(dateTime), TIME_RECEIVE));
        }

        public virtual DateTime GetTime()
        {
            return this.AbcVersion.ParseGetTime(this.SendAndReceive(this.AbcVersion.BuildGetTime(), TIME_RECEIVE));
        }
        #endregion

        #region Udp members
        /// <summary>
        /// The port number goes to BuildSetEventPort as given, and the parse result of the reply is
        /// not returned.
        /// </summary>
        public virtual void SetEventPort(UInt16 port)
        {
            this.AbcVersion.ParseSetEventPort(this.SendAndReceive(this.AbcVersion.BuildSetEventPort(port), TIME_RECEIVE));
        }
        #endregion

        #region CardCommands Members
        /// <summary>
        /// Writes the card into the slot named by bank and record, so the caller chooses the slot.
        /// CardRecordErase clears a slot by the same pair, while CardDelete finds a card by
        /// facility and code instead.
        /// </summary>
        public virtual bool CardRegister(byte bank, byte record, AbcCard abcCard)
        {
            return this.AbcVersion.ParseCardRegister(this.SendAndReceive(this.AbcVersion.BuildCardRegister(bank, record, abcCard), TIME_RECEIVE));
        }

        /// <summary>
        /// Passes the 10000 ms limit explicitly, overriding the default parameter of
        /// SendAndReceive.
        /// </summary>
        public virtual bool EraseCardDB()
        {
            /* COM: Из-за низкой скорости обмена(по COM-порту)
                    предельное время приема пакета увеличины до 10 000 мс. */
            return this.AbcVersion.ParseEraseCardDB(this.SendAndReceive(this.AbcVersion.BuildEraseCardDB(), TIME_RECEIVE_ERASE_CARD_DB));
        }

        public virtual bool CardDelete(byte facility, UInt16 code)
        {
            return this.AbcVersion.ParseCardDelete(this.SendAndReceive(this.AbcVersion.BuildCardDelete(facility, code), TIME_RECEIVE));
        }

        public virtual bool CardDescriptChangeMask(AbcCardChangeMask cardChangeMask, AbcCard abcCard)
        {
            return this.AbcVersion.ParseCardDescriptChangeMask(this.SendAndReceive(this.AbcVersion.BuildCardDescriptChangeMask(cardChangeMask, abcCard), TIME_RECEIVE));
        }

        public virtual void CardRecordErase(byte bank, byte record)
        {
            this.AbcVersion.ParseCardRecordErase(this.SendAndReceive(this.AbcVersion.BuildCardRecordErase(bank, record), TIME_RECEIVE));
        }
        #endregion

        #region StatusCommands
        /// <summary>
        /// Uses the RS232-specific build and parse pair for controller status, unlike the other
        /// status queries here, whose names carry no link suffix.
        /// </summary>
        public virtual AbcStatus GetAbcStatus()
        {
            return this.AbcVersion.ParseGetAbcStatusRS232(this.SendAndReceive(this.AbcVersion.BuildGetAbcStatusRS232(), TIME_RECEIVE));
        }

        public virtual AbcReaderStatus GetReaderStatus(byte address)
        {
            return this.AbcVersion.ParseGetReaderStatus(this.SendAndReceive(this.AbcVersion.BuildGetReaderStatus(address), TIME_RECEIVE));
        }

        /// <summary>
        /// Gets all reader states in one exchange rather than one call per address; the length of
        /// the list is set by the parser.
        /// </summary>
        public virtual List<AbcReaderStatus> GetReaderStatusList()
        {
            return this.AbcVersion.ParseGetReaderStatusList(this.SendAndReceive(this.AbcVersion.BuildGetReaderStatusList(), TIME_RECEIVE));
        }

        public virtual AbcAccessZoneStatus GetAccessZoneStatus(byte address)
        {
            return this.AbcVersion.ParseGetAccessZoneStatus(this.SendAndReceive(this.AbcVersion.BuildGetAccessZoneStatus(address), TIME_RECEIVE));
        }

        public virtual AbcLiftSatatus GetLiftStatus(byte address)
        {          
            return this.AbcVersion.ParseGetLiftStatus(this.SendAndReceive(this.AbcVersion.BuildGetLiftStatus(address), TIME_RECEIVE));
        }

        public virtual List<AbcLiftSatatus> GetLiftStatusList()
        {
            return this.AbcVersion.ParseGetLiftStatusList(this.SendAndReceive(this.AbcVersion.BuildGetLiftStatusList(), TIME_RECEIVE));
        }

        public virtual AbcTambourStatus GetTambourStatus(byte address)
        {
            return this.AbcVersion.ParseGetTambourStatus(this.SendAndReceive(this.AbcVersion.BuildGetTambourStatus(address), TIME_RECEIVE));
        }

        public virtual List<AbcTambourStatus> GetTambourStatusList()
        {
            return this.AbcVersion.ParseGetTambourStatusList(this.SendAndReceive(this.AbcVersion.BuildGetTambourStatusList(), TIME_RECEIVE));
        }

        public virtual AbcGrcStatus GetGrcStatus(byte address)
        {
            return this.AbcVersion.ParseGetGrcStatus(this.SendAndReceive(this.AbcVersion.BuildGetGrcStatus(address), TIME_RECEIVE));
        }

        public virtual AbcGipStatus GetGipStatus()
        {
            return this.AbcVersion.ParseGetGipStatus(this.SendAndReceive(this.AbcVersion.BuildGetGipStatus(), TIME_RECEIVE));
        }
        #endregion

        #region CommandCommands
        /// <summary>
        /// Action commands from here on return void. The parser sees every reply, but the only
        /// failure this class itself surfaces is the timeout after the retries.
        /// </summary>
        public virtual void FireAlarmDeactivate()
        {
            this.AbcVersion.ParseFireAlarmDeactivate(this.SendAndReceive(this.AbcVersion.BuildFireAlarmDeactivate(), TIME_RECEIVE));
        }

        public virtual void ReaderDuty(byte address)
        {
            this.AbcVersion.ParseReaderDuty(this.SendAndReceive(this.AbcVersion.BuildReaderDuty(address), TIME_RECEIVE));
        }

        public virtual void ReaderClose(byte address)
        {
            this.AbcVersion.ParseReaderClose(this.SendAndReceive(this.AbcVersion.BuildReaderClose(address), TIME_RECEIVE));
        }

        public virtual void ReaderOpen(byte address)
        {
            this.AbcVersion.ParseReaderOpen(this.SendAndReceive(this.AbcVersion.BuildReaderOpen(address), TIME_RECEIVE));
        }

        public virtual void ReaderForcedAccess(byte address)
        {
            this.AbcVersion.ParseReaderForcedAccess(this.SendAndReceive(this.AbcVersion.BuildReaderForcedAccess(address), TIME_RECEIVE));
        }

        public virtual void ReaderArcOn(byte address)
        {
            this.AbcVersion.ParseReaderArcOn(this.SendAndReceive(this.AbcVersion.BuildReaderArcOn(address), TIME_RECEIVE));
        }

        public virtual void ReaderArcOff(byte address)
        {
            this.AbcVersion.ParseReaderArcOff(this.SendAndReceive(this.AbcVersion.BuildReaderArcOff(address), TIME_RECEIVE));
        }

        public virtual void SetAccessZoneStatus(byte address, AbcAccessZoneStatus status)
        {
            this.AbcVersion.ParseSetAccessZoneStatus(this.SendAndReceive(this.AbcVersion.BuildSetAccessZoneStatus(address, status), TIME_RECEIVE));
        }

        public virtual void LiftDuty(byte address)
        {
            this.AbcVersion.ParseLiftDuty(this.SendAndReceive(this.AbcVersion.BuildLiftDuty(address), TIME_RECEIVE));
        }

        public virtual void LiftClose(byte address)
        {
            this.AbcVersion.ParseLiftClose(this.SendAndReceive(this.AbcVersion.BuildLiftClose(address), TIME_RECEIVE));
        }

        public virtual void LiftOpen(byte address)
        {
            this.AbcVersion.ParseLiftOpen(this.SendAndReceive(this.AbcVersion.BuildLiftOpen(address), TIME_RECEIVE));
        }

        public virtual void TambourDuty(byte address)
        {
            this.AbcVersion.ParseTambourDuty(this.SendAndReceive(this.AbcVersion.BuildTambourDuty(address), TIME_RECEIVE));
        }

        public virtual void TambourClose(byte address)
        {
            this.AbcVersion.ParseTambourClose(this.SendAndReceive(this.AbcVersion.BuildTambourClose(address), TIME_RECEIVE));
        }

        public virtual void TambourOpen(byte address)
        {
            this.AbcVersion.ParseTambourOpen(this.SendAndReceive(this.AbcVersion.BuildTambourOpen(address), TIME_RECEIVE));
        }

        public virtual void TambourReset(byte address)
        {
            this.AbcVersion.ParseTambourReset(this.SendAndReceive(this.AbcVersion.BuildTambourReset(address), TIME_RECEIVE));
        }

        public virtual void GrcUnmask(byte address)
        {
            this.AbcVersion.ParseGrcUnmask(this.SendAndReceive(this.AbcVersion.BuildGrcUnmask(address), TIME_RECEIVE));
        }

        public virtual void GrcMask(byte address)
        {
            this.AbcVersion.ParseGrcMask(this.SendAndReceive(this.AbcVersion.BuildGrcMask(address), TIME_RECEIVE));
        }

        public virtual void GrcRocOn(byte address)
        {
            this.AbcVersion.ParseGrcRocOn(this.SendAndReceive(this.AbcVersion.BuildGrcRocOn(address), TIME_RECEIVE));
        }

        public virtual void GrcRocOff(byte address)
        {
            this.AbcVersion.ParseGrcRocOff(this.SendAndReceive(this.AbcVersion.BuildGrcRocOff(address), TIME_RECEIVE));
        }
        #endregion

        #region EventCommands Members
        /// <summary>
        /// The only member without a body here; each derived class decides how events are fetched.
        /// </summary>
        public abstract List<AbcEvent> GetEvents();

        /// <summary>
        /// Uses TIME_RECEIVE_ERASE_EVENT_DB for each attempt; the bool comes from
        /// ParseEraseEventDB.
        /// </summary>
        public virtual bool EraseEventDB()
        {
            /* COM: Из-за низкой скорости обмена(по COM-порту)
                    предельное время приема пакета увеличины до 10 000 мс. */
            return this.AbcVersion.ParseEraseEventDB(this.SendAndReceive(this.AbcVersion.BuildEraseEventDB(), TIME_RECEIVE_ERASE_EVENT_DB));
        }
        #endregion

        #region Utility methods
        /// <summary>
        /// Resends the same request packet on each retry. timeReceive bounds each attempt
        /// separately, not the whole call.
        /// </summary>
        protected AbcPacket SendAndReceive(AbcPacket request, int timeReceive = TIME_RECEIVE)
        {
            // Counts retries, not attempts. It is checked before it is incremented, so the first
            // try plus three retries gives four sends in total.
            int repeatCount = 0;
            while (true)
            {
                try
                {
                    // A successful reply returns at once and ends the loop.
                    return this.PacketConnection.SendAndReceive(request, timeReceive);
                }
                catch (PacketReciveTimeoutException)
                {
                    // When the third retry also times out, a bare throw rethrows the original
                    // timeout with its stack trace. Any other exception type is never caught and
                    // leaves on the first attempt.
                    if (repeatCount >= 3) throw;
                    repeatCount++;
                    // A short pause before resending. It blocks the calling thread, so a caller on
                    // a UI thread stalls for the whole retry sequence.
                    System.Threading.Thread.Sleep(100);
                }
            }
        }
        #endregion
    }
}

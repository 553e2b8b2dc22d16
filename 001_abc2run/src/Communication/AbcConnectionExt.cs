/*
 * Wraps an IAbcConnection and adds multi-step operations on top of its single commands. SetConfig
 * and SetAcs push each non-null part of a configuration object in a fixed order and return false
 * at the first write the device rejects, leaving earlier writes in place. Day-schedule bytes go to
 * a 256-byte window in memory bank 0 through setDayScheduleArray. It writes whole 32-byte blocks
 * and merges a shorter tail into a block it reads back first. The remaining methods forward status
 * queries and control commands unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace abc_2_run.Communication
{
    internal class AbcConnectionExt
    {
        /// <summary>
        /// Length in bytes of the day-schedule window; the bound check in setDayScheduleArray
        /// compares against the same value written as the literal 256.
        /// </summary>
        private const int MAX_DAY_SCHEDULE = 256;
        /// <summary>
        /// Bank 0 address of the window's first byte, so the window spans 32064 to 32319 and every
        /// computed address fits the UInt16 casts below.
        /// </summary>
        private const int BANK0_DAY_SCHEDULE_ARRAY_ADDRESS = 32064;

        internal IAbcConnection AbcConnection;

        public AbcConnectionExt(IAbcConnection connection)
        {
            if (connection == null) { throw new ArgumentNullException("connection"); }

            AbcConnection = connection;
        }

        public IAbcOptions Options { get { return AbcConnection.Options; } }

        public void Connect() { AbcConnection.Connect(); }

        public void Disonnect() { AbcConnection.Disonnect(); }

        public Tuple<bool, byte> CheckVersion() { return AbcConnection.CheckVersion(); }

        public void SetProgrammMode() { AbcConnection.SetProgrammMode(); }

        public void SetWorkMode() { AbcConnection.SetWorkMode(); }

        /// <summary>
        /// Erases the event store, then the card store, then sets the map. It returns false at the
        /// first failed step, and erasures already done are not undone.
        /// </summary>
        public bool SetRamMap(byte ramMap)
        {
            if (!AbcConnection.EraseEventDB()) { return false; }

            if (!AbcConnection.EraseCardDB()) { return false; }

            if (!AbcConnection.SetRamMap(ramMap)) { return false; }

            return true;
        }

        /// <summary>
        /// On false, the parts ahead of the failing one are already on the device, so a repeat call
        /// writes them again.
        /// </summary>
        public bool SetConfig(AbcConfig config)
        {
            if (config == null) { throw new ArgumentNullException("config"); }

            if (config.FireSensorMode != null) { if (!AbcConnection.SetFireSensorMode(config.FireSensorMode)) { return false; } }

            if (config.UsartLine != null) { if (!AbcConnection.SetUartLineType(config.UsartLine)) { return false; } }

            if (config.ReaderList != null)
                foreach (AbcReader item in config.ReaderList)
                {
                    if (!AbcConnection.SetReader(item)) { return false; }
                }

            if (config.LiftList != null) { if (!AbcConnection.SetLiftList(config.LiftList)) { return false; } }

            if (config.TambourList != null) { if (!AbcConnection.SetTambourList(config.TambourList)) { return false; } }

            // GRC entries are sent only when the device options report support; otherwise they are
            // skipped and the method can still return true.
            if ((config.GrcList != null) && (AbcConnection.Options.SupportGrc))
                foreach (AbcGrc item in config.GrcList)
                {
                    if (!AbcConnection.SetGrc(item)) { return false; }
                }

            if (config.Gip != null) { if (!AbcConnection.SetGip(config.Gip)) { return false; } }

            if (config.AccessZoneModeList != null) { if (!AbcConnection.SetAccessZoneMode(config.AccessZoneModeList)) { return false; } }

            if (config.MasterList != null)
                foreach (AbcMaster item in config.MasterList)
                {
                    if (!AbcConnection.SetMaster(item)) { return false; }
                }

            if (config.GuardLevelList != null) { if (!AbcConnection.SetGuardLevelList(config.GuardLevelList)) { return false; } }

            // The season-time setting is sent without a success check, so it is the one part that
            // can never make SetConfig return false.
            if (config.AutoCorrectSeasonTime != null) { AbcConnection.SetAutoCorrectSeasonTime((Boolean)config.AutoCorrectSeasonTime); }

            return true;
        }

        /// <summary>
        /// Sends day schedules, the day-schedule array from index 0, time zones, time-zone
        /// corrections, access levels, lift access levels and finally cards. It stops with false at
        /// the first rejected write.
        /// </summary>
        public bool SetAcs(AbcAcs acs)
        {
            if (acs == null) { throw new ArgumentNullException("acs"); }

            if (acs.DayScheduleList != null)
                foreach (AbcDaySchedule item in acs.DayScheduleList)
                {
                    if (!AbcConnection.SetDaySchedule(item)) { return false; }
                }

            if (acs.DayScheduleArray != null)
            {
                if (!setDayScheduleArray(0, acs.DayScheduleArray)) { return false; }
            }

            if (acs.TimeZoneList != null)
                foreach (AbcTimeZone item in acs.TimeZoneList)
                {
                    if (!AbcConnection.SetTimeZone(item)) { return false; }
                }

            if (acs.TimeZoneCorrectList != null)
                foreach (AbcTimeZoneCorrect item in acs.TimeZoneCorrectList)
                {
                    if (!AbcConnection.SetTimeZoneCorrect(item)) { return false; }
                }

            if (acs.AccessLevelList != null)
                foreach (AbcAccessLevel item in acs.AccessLevelList)
                {
                    if (!AbcConnection.SetAccessLevel(item)) { return false; }
                }

            if (acs.LiftAccessLevelList != null)
                foreach (AbcLiftAccessLevel item in acs.LiftAccessLevelList)
                {
                    if (!AbcConnection.SetLiftAccessLevel(item)) { return false; }
                }

            if (acs.CardList != null)
            {
                // The card store is erased before registering, so a non-null list replaces all
                // stored cards, and an empty list just clears them.
                if (!AbcConnection.EraseCardDB()) { return false; }

                foreach (Tuple<byte, byte, AbcCard> item in acs.CardList)
                {
                    // With a budget of 3, a card gets up to four registration attempts, with its
                    // record erased between them. After the fourth failure countTry is 0 and the
                    // method returns false.
                    byte countTry = 3;
                    while (!AbcConnection.CardRegister(item.Item1, item.Item2, item.Item3))
                    {
                        if (countTry <= 0) { return false; }

                        // The bank/record slot is erased before the next attempt; the erase result
                        // itself is not checked.
                        AbcConnection.CardRecordErase(item.Item1, item.Item2);

                        countTry--;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the given day schedules, then the array bytes at start index Item1 (0 to 255),
        /// then the zone, stopping with false at the first rejected write. Null arguments are not
        /// checked here.
        /// </summary>
        public bool SetTimeZone(List<AbcDaySchedule> dayScheduleList, Tuple<byte, List<byte>> dayScheduleArray, AbcTimeZone timeZone)
        {
            foreach (AbcDaySchedule item in dayScheduleList)
            {
                if (!AbcConnection.SetDaySchedule(item)) { return false; }
            }

            if (!setDayScheduleArray(dayScheduleArray.Item1, dayScheduleArray.Item2)) { return false; }

            if (!AbcConnection.SetTimeZone(timeZone)) { return false; }

            return true;
        }

        public bool SetAccessLevel(AbcAccessLevel accessLevel)
        {
            return AbcConnection.SetAccessLevel(accessLevel);
        }

        public bool RegisterCard(byte bank, byte record, AbcCard card)
        {
            return AbcConnection.CardRegister(bank, record, card);
        }

        public void CardRecordErase(byte bank, byte record)
        {
            AbcConnection.CardRecordErase(bank, record);
        }

        public bool CardDelete(byte facility, ushort code)
        {
            return AbcConnection.CardDelete(facility, code);
        }

        /// <summary>
        /// Copies array into the window starting at index. Example: index 10 with 50 bytes passes
        /// the check (60 ≤ 256) and writes bytes 0–31 as one block at 32074. That leaves an 18-byte
        /// tail at index 42. An empty array writes nothing and returns true.
        /// </summary>
        private bool setDayScheduleArray(int index, List<byte> array)
        {
            // Rejects data that would run past the window's end; ending exactly at 256 is allowed.
            if ((index + array.Count) > 256)
            {
                throw new ArgumentException(String.Format("index + array.Count greater than {0}", MAX_DAY_SCHEDULE), "index / array");
            }

            // Largest multiple of 32 not above the count: 50 gives 32, and 31 gives 0.
            int writeCount = (array.Count / 32) * 32;

            for (int i = 0; i < writeCount; i += 32)
            {
                UInt16 address = (UInt16)(BANK0_DAY_SCHEDULE_ARRAY_ADDRESS + index + i);
                List<byte> data = array.GetRange(i, 32);

                if (!AbcConnection.WriteMemory(0, address, data)) { return false; }
            }

            // From here on, index and array describe only the leftover tail, which is shorter than
            // 32 bytes.
            index += writeCount;
            array = array.GetRange(writeCount, array.Count - writeCount);

            if (array.Count > 0)
            {
                // A full 32-byte block starting at the tail fits inside the window, so the code
                // reads it, overwrites its first bytes with the tail and writes it back. Bytes
                // past the tail keep their device values. In the example, 42 + 32 = 74 < 256, so
                // the block at 32106 is read and its first 18 bytes are replaced.
                if ((index + 32) < 256)
                {
                    UInt16 address = (UInt16)(BANK0_DAY_SCHEDULE_ARRAY_ADDRESS + index);
                    List<byte> data = AbcConnection.ReadMemory(0, address);

                    for (int i = 0; i < array.Count; i++) { data[i] = array[i]; }

                    if (!AbcConnection.WriteMemory(0, address, data)) { return false; }
                }
                else
                {
                    // Near the end, the last 32 bytes of the window are read and the tail is
                    // placed into them at its own offset.
                    UInt16 address = (UInt16)(BANK0_DAY_SCHEDULE_ARRAY_ADDRESS + MAX_DAY_SCHEDULE - 32);
                    List<byte> data = AbcConnection.ReadMemory(0, address);

                    // The tail's offset inside that last block is index - 224; index 230 with 20
                    // bytes lands at offsets 6 to 25 of the block at 32288.
                    for (int j = 0; j < array.Count; j++) { data[index - (MAX_DAY_SCHEDULE - 32) + j] = array[j]; }

                    if (!AbcConnection.WriteMemory(0, address, data)) { return false; }
                }
            }

            return true;
        }

        public void SetTime(DateTime dateTime) { AbcConnection.SetTime(dateTime); }

        public void SetEventPort(UInt16 port) { AbcConnection.SetEventPort(port); }

        /// <summary>
        /// The status queries below return whatever the wrapped connection returns, with no checks
        /// of their own.
        /// </summary>
        public AbcStatus GetAbcStatus()
        {
            return AbcConnection.GetAbcStatus();
        }

        public AbcReaderStatus GetReaderStatus(byte address)
        {
            return AbcConnection.GetReaderStatus(address);
        }

        public List<AbcReaderStatus> GetReaderStatusList()
        {
            return AbcConnection.GetReaderStatusList();
        }

        public void SetReaderStatusList(List<AbcReaderStatus> readerStatusList)
        {
            if (readerStatusList == null) { throw new ArgumentNullException("readerStatusList"); }

            // Each list position doubles as the reader address passed to the commands.
            for (byte i = 0; i < readerStatusList.Count; i++)
            {
                // A null entry throws only when it is reached, after earlier readers have already
                // been commanded.
                if (readerStatusList[i] == null) { throw new ArgumentException(String.Format("readerStatusList[{0}] is equal to null", i), "readerStatusList"); }

                // Readers without a connection get no commands at all.
                if (readerStatusList[i].Connect)
                {
                    // Only Open, Close and Duty send a mode command. Any other value, such as
                    // Unknown, sends none, yet the arc state below is still set.
                    switch (readerStatusList[i].Mode)
                    {
                        case AbcReaderMode.Open:
                            AbcConnection.ReaderOpen(i);
                            break;

                        case AbcReaderMode.Close:
                            AbcConnection.ReaderClose(i);
                            break;

                        case AbcReaderMode.Duty:
                            AbcConnection.ReaderDuty(i);
                            break;
                    }

                    // Every connected reader gets either ArcOn or ArcOff, so the arc state is
                    // always set to match RarControl.
                    if (readerStatusList[i].RarControl) { AbcConnection.ReaderArcOn(i); }
                    else { AbcConnection.ReaderArcOff(i); }
                }
            }
        }

        public AbcAccessZoneStatus GetAccessZoneStatus(byte address)
        {
            return AbcConnection.GetAccessZoneStatus(address);
        }

        public AbcLiftSatatus GetLiftStatus(byte address)
        {
            return AbcConnection.GetLiftStatus(address);
        }

        public List<AbcLiftSatatus> GetLiftStatusList()
        {
            return AbcConnection.GetLiftStatusList();
        }

        public AbcTambourStatus GetTambourStatus(byte address)
        {
            return AbcConnection.GetTambourStatus(address);
        }

        public List<AbcTambourStatus> GetTambourStatusList()
        {
            return AbcConnection.GetTambourStatusList();
        }

        public AbcGrcStatus GetGrcStatus(byte address)
        {
            return AbcConnection.GetGrcStatus(address);
        }

        public AbcGipStatus GetGipStatus()
        {
            return AbcConnection.GetGipStatus();
        }


        /// <summary>
        /// The control commands below forward the address or status unchanged and report no result.
        /// </summary>
        public void FireAlarmDeactivate() { AbcConnection.FireAlarmDeactivate(); }

        public void ReaderDuty(byte address) { AbcConnection.ReaderDuty(address); }

        public void ReaderClose(byte address) { AbcConnection.ReaderClose(address); }

        public void ReaderOpen(byte address) { AbcConnection.ReaderOpen(address); }

        public void ReaderForcedAccess(byte address) { AbcConnection.ReaderForcedAccess(address); }

        public void ReaderArcOn(byte address) { AbcConnection.ReaderArcOn(address); }

        public void ReaderArcOff(byte address) { AbcConnection.ReaderArcOff(address); }

        public void SetAccessZoneStatus(byte address, AbcAccessZoneStatus status) { AbcConnection.SetAccessZoneStatus(address, status); }

        public void LiftDuty(byte address) { AbcConnection.LiftDuty(address); }

        public void LiftClose(byte address) { AbcConnection.LiftClose(address); }

        public void LiftOpen(byte address) { AbcConnection.LiftOpen(address); }

        public void TambourDuty(byte address) { AbcConnection.TambourDuty(address); }

        public void TambourClose(byte address) { AbcConnection.TambourClose(address); }

        public void TambourOpen(byte address) { AbcConnection.TambourOpen(address); }

        public void TambourReset(byte address) { AbcConnection.TambourReset(address); }

        public void GrcUnmask(byte address) { AbcConnection.GrcUnmask(address); }

        public void GrcMask(byte address) { AbcConnection.GrcMask(address); }

        public void GrcRocOn(byte address) { AbcConnection.GrcRocOn(address); }

        public void GrcRocOff(byte address) { AbcConnection.GrcRocOff(address); }

        public List<AbcEvent> GetEvents()
        {
            return AbcConnection.GetEvents();
        }
    }


}

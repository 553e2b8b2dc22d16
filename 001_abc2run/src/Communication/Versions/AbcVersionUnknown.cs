/*
 * Implements IAbcVersion so that every command fails: each packet builder and parser throws
 * AbcUnsupportedException, and only Options returns a value, the one static AbcOptionsUnknown
 * object shared by all instances. Members come in Build/Parse pairs, where a builder returns an
 * AbcPacket and the matching parser takes an AbcPacket and returns a typed result or nothing. All
 * members are public virtual, so a subclass can override the commands it supports and inherit the
 * exception for the rest. No member keeps per-instance state and no argument is ever read, so
 * calls need no particular order.
 */
using System;
using System.Collections.Generic;
using abc_2_run.abc_2_run.Properties;

namespace abc_2_run.Communication.Versions
{
  /// <summary>
  /// Because each half of a pair is overridden on its own, a subclass that overrides only the
  /// builder still throws from the parser, and the reverse; override both when adding a command.
  /// </summary>
  internal class AbcVersionUnknown  : IAbcVersion
  {
      /// <summary>
      /// Static, so one AbcOptionsUnknown object serves every instance of this class and of any
      /// subclass that does not override Options.
      /// </summary>
      private static  AbcOptionsUnknown _abcOptions = new AbcOptionsUnknown();

      /// <summary>
      /// The only member that returns instead of throwing, so options can be read from this type
      /// even though no command can be built or parsed.
      /// </summary>
      public virtual IAbcOptions Options
      {
          get { return _abcOptions; }
      }

      /// <summary>
      /// Throws before any packet exists, so the paired parser is never reached through this type;
      /// the string handed to the exception is the command name.
      /// </summary>
      public virtual AbcPacket BuildCheckVersion()
      {
          throw new AbcUnsupportedException("CheckVersion");
      }

      /// <summary>
      /// The Tuple&lt;bool, byte&gt; return lets an override report a flag and a byte together; the
      /// base produces neither.
      /// </summary>
      public virtual Tuple<bool, byte> ParseCheckVersion(AbcPacket packet)
      {
          throw new AbcUnsupportedException("CheckVersion");
      }

      /// <summary>
      /// Builders without parameters fail the same way as those with arguments; nothing about the
      /// call changes the outcome.
      /// </summary>
      public virtual AbcPacket BuildSetWorkMode()
      {
          throw new AbcUnsupportedException("SetWorkMode");
      }

      public virtual bool ParseSetWorkMode(AbcPacket packet)
      {
          throw new AbcUnsupportedException("");
      }

      public virtual AbcPacket BuildSetProgrammMode()
      {
          throw new AbcUnsupportedException("SetProgrammMode");
      }

      public virtual bool ParseSetProgrammMode(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetProgrammMode");
      }

      public virtual AbcPacket BuildGetVersion()
      {
          throw new AbcUnsupportedException("GetVersion");
      }

      /// <summary>
      /// The packet is never read, so a null packet and a well-formed one both end in the same
      /// exception.
      /// </summary>
      public virtual byte ParseGetVersion(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GetVersion");
      }

      /// <summary>
      /// ramMap is ignored, so every value from 0 to 255 gives the same result.
      /// </summary>
      public virtual AbcPacket BuildSetRamMap(byte ramMap)
      {
          throw new AbcUnsupportedException("SetRamMap");
      }

      public virtual bool ParseSetRamMap(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetRamMap");
      }

      public virtual AbcPacket BuildSetFireSensor(AbcFireSensor fireSensorMode)
      {
          throw new AbcUnsupportedException("SetFireSensor");
      }

      public virtual bool ParseSetFireSensor(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetFireSensor");
      }

      public virtual AbcPacket BuildSetUsartLine(AbcUsartLine uartLine)
      {
          throw new AbcUnsupportedException("SetUsartLine");
      }

      public virtual bool ParseSetUsartLine(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetUsartLine");
      }

      /// <summary>
      /// One AbcReader is passed per call, whereas lifts and tambours below are passed as lists;
      /// the base ignores all of them.
      /// </summary>
      public virtual AbcPacket BuildSetReader(AbcReader reader)
      {
          throw new AbcUnsupportedException("SetReader");
      }

      public virtual bool ParseSetReader(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetReader");
      }

      /// <summary>
      /// The lifts list is never touched, so null, empty and populated lists all lead to the same
      /// exception, and no reference to it is kept.
      /// </summary>
      public virtual AbcPacket BuildSetLiftList(List<AbcLift> lifts)
      {
          throw new AbcUnsupportedException("SetLiftList");
      }

      public virtual bool ParseSetLiftList(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetLiftList");
      }

      public virtual AbcPacket BuildSetTambourList(List<AbcTambour> tambours)
      {
          throw new AbcUnsupportedException("SetTambourList");
      }

      public virtual bool ParseSetTambourList(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetTambourList");
      }

      public virtual AbcPacket BuildSetGrc(AbcGrc grc)
      {
          throw new AbcUnsupportedException("SetGRC");
      }

      public virtual bool ParseSetGrc(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetGRC");
      }

      public virtual AbcPacket BuildSetGip(AbcGip gip)
      {
          throw new AbcUnsupportedException("SetGip");
      }

      public virtual bool ParseSetGip(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetGip");
      }

      public virtual AbcPacket BuildSetAccessLevel(AbcAccessLevel accessLevel)
      {
          throw new AbcUnsupportedException("SetAccessLevel");
      }

      public virtual bool ParseSetAccessLevel(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetAccessLevel");
      }

      public virtual AbcPacket BuildSetDaySchedule(AbcDaySchedule daySchedule)
      {
          throw new AbcUnsupportedException("SetDaySchedule");
      }

      public virtual bool ParseSetDaySchedule(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetDaySchedule");
      }

      public virtual AbcPacket BuildSetTimeZone(AbcTimeZone timeZone)
      {
          throw new AbcUnsupportedException("SetTimeZone");
      }

      public virtual bool ParseSetTimeZone(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetTimeZone");
      }

      public virtual AbcPacket BuildSetTimeZoneCorrect(AbcTimeZoneCorrect timeZoneCorrect)
      {
          throw new AbcUnsupportedException("SetTimeZoneCorrect");
      }

      public virtual bool ParseSetTimeZoneCorrect(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetTimeZoneCorrect");
      }

      public virtual AbcPacket BuildSetLiftAccessLevel(AbcLiftAccessLevel liftAccessLevel)
      {
          throw new AbcUnsupportedException("SetLiftAccessLevel");
      }

      public virtual bool ParseSetLiftAccessLevel(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetLiftAccessLevel");
      }

      /// <summary>
      /// accessZoneModeList is a list, while BuildSetMasterList below takes a single AbcMaster;
      /// both are ignored here.
      /// </summary>
      public virtual AbcPacket BuildSetAccessZoneMode(List<AbcAccessZone> accessZoneModeList)
      {
          throw new AbcUnsupportedException("SetAccessZoneMode");
      }

      public virtual bool ParseSetAccessZoneMode(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetAccessZoneMode");
      }

      public virtual AbcPacket BuildSetMasterList(AbcMaster masterList)
      {
          throw new AbcUnsupportedException("SetMaster");
      }

      public virtual bool ParseSetMasterList(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetMaster");
      }

      public virtual AbcPacket BuildSetGuardLevelList(List<AbcGuardLevel> guardLevelList)
      {
          throw new AbcUnsupportedException("SetGuardLevelList");
      }

      public virtual bool ParseSetGuardLevelList(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetGuardLevelList");
      }

      public virtual AbcPacket BuildSetAutoCorrectSeasonTime(bool value)
      {
          throw new AbcUnsupportedException("SetAutoCorrectSeasonTime");
      }

      /// <summary>
      /// Returns void, so an override cannot report a rejected reply through a return value and
      /// would have to throw to signal it.
      /// </summary>
      public virtual void ParseSetAutoCorrectSeasonTime(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetAutoCorrectSeasonTime");
      }

      /// <summary>
      /// page is a byte (0 to 255) and address a UInt16 (0 to 65535); a call such as
      /// BuildWriteMemory(1, 0x0100, data) throws before the page, the address or the length of
      /// data is considered.
      /// </summary>
      public virtual AbcPacket BuildWriteMemory(byte page, UInt16 address, List<byte> data)
      {
          throw new AbcUnsupportedException("WriteMemory");
      }

      public virtual bool ParseWriteMemory(AbcPacket packet)
      {
          throw new AbcUnsupportedException("WriteMemory");
      }

      public virtual AbcPacket BuildReadMemory(byte page, UInt16 address)
      {
          throw new AbcUnsupportedException("ReadMemory");
      }

      /// <summary>
      /// The only parser here that returns List&lt;byte&gt;; the base never creates one, so callers
      /// get the exception, not an empty list.
      /// </summary>
      public virtual List<byte> ParseReadMemory(AbcPacket packet)
      {
          throw new AbcUnsupportedException("ReadMemory");
      }

      public virtual AbcPacket BuildSetTime(DateTime dateTime)
      {
          throw new AbcUnsupportedException("SetTime");
      }

      public virtual void ParseSetTime(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetTime");
      }

      public virtual AbcPacket BuildGetTime()
      {
          throw new AbcUnsupportedException("GetTime");
      }

      /// <summary>
      /// Throws instead of returning a default DateTime, so a caller cannot mistake an unsupported
      /// reply for DateTime.MinValue.
      /// </summary>
      public virtual DateTime ParseGetTime(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GetTime");
      }

      /// <summary>
      /// port as a UInt16 covers 0 to 65535; it is not read.
      /// </summary>
      public virtual AbcPacket BuildSetEventPort(UInt16 port)
      {
          throw new AbcUnsupportedException("SetEventPort");
      }

      public virtual void ParseSetEventPort(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetEventPort");
      }

      /// <summary>
      /// bank and record are two bytes that address a slot; the same pair is taken by
      /// BuildCardRecordErase, whose parser returns void rather than bool.
      /// </summary>
      public virtual AbcPacket BuildCardRegister(byte bank, byte record, AbcCard card)
      {
          throw new AbcUnsupportedException("CardRegister");
      }

      public virtual bool ParseCardRegister(AbcPacket packet)
      {
          throw new AbcUnsupportedException("CardRegister");
      }

      public virtual AbcPacket BuildEraseCardDB()
      {
          throw new AbcUnsupportedException("EraseCardDB");
      }

      public virtual bool ParseEraseCardDB(AbcPacket packet)
      {
          throw new AbcUnsupportedException("EraseCardDB");
      }

      /// <summary>
      /// Takes a byte facility and a UInt16 code; neither is read.
      /// </summary>
      public virtual AbcPacket BuildCardDelete(byte facility, UInt16 code)
      {
          throw new AbcUnsupportedException("CardDelete");
      }

      public virtual bool ParseCardDelete(AbcPacket packet)
      {
          throw new AbcUnsupportedException("CardDelete");
      }

      /// <summary>
      /// Takes a change mask together with a card; both are ignored, and
      /// ParseCardDescriptChangeMask would report the outcome as a bool in an override.
      /// </summary>
      public virtual AbcPacket BuildCardDescriptChangeMask(AbcCardChangeMask cardChangeMask, AbcCard card)
      {
          throw new AbcUnsupportedException("CardDescriptChangeMask");
      }

      public virtual bool ParseCardDescriptChangeMask(AbcPacket packet)
      {
          throw new AbcUnsupportedException("CardDescriptChangeMask");
      }

      public virtual AbcPacket BuildCardRecordErase(byte bank, byte record)
      {
          throw new AbcUnsupportedException("CardRecordErase");
      }

      public virtual void ParseCardRecordErase(AbcPacket packet)
      {
          throw new AbcUnsupportedException("CardRecordErase");
      }

      /// <summary>
      /// RS232 and UDP status requests are separate pairs, although both parsers return AbcStatus;
      /// overriding one leaves the other throwing.
      /// </summary>
      public virtual AbcPacket BuildGetAbcStatusRS232()
      {
          throw new AbcUnsupportedException("GetAbcStatusRS232");
      }

      public virtual AbcStatus ParseGetAbcStatusRS232(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GetAbcStatusRS232");
      }

      public virtual AbcPacket BuildGetAbcStatusUDP()
      {
          throw new AbcUnsupportedException("GetAbcStatusUDP");
      }

      public virtual AbcStatus ParseGetAbcStatusUDP(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GetAbcStatusUDP");
      }

      public virtual AbcPacket BuildGetReaderStatus(byte address)
      {
          throw new AbcUnsupportedException("GetReaderStatus");
      }

      public virtual AbcReaderStatus ParseGetReaderStatus(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GetReaderStatus");
      }

      /// <summary>
      /// Single-item and list variants are separate methods here and for lifts and tambours below,
      /// so overriding BuildGetReaderStatus does not make BuildGetReaderStatusList work.
      /// </summary>
      public virtual AbcPacket BuildGetReaderStatusList()
      {
          throw new AbcUnsupportedException("GetReaderStatusList");
      }

      public virtual List<AbcReaderStatus> ParseGetReaderStatusList(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GetReaderStatusList");
      }

      public virtual AbcPacket BuildGetAccessZoneStatus(byte address)
      {
          throw new AbcUnsupportedException("GetAccessZoneStatus");
      }

      public virtual AbcAccessZoneStatus ParseGetAccessZoneStatus(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GetAccessZoneStatus");
      }

      public virtual AbcPacket BuildGetLiftStatus(byte address)
      {
          throw new AbcUnsupportedException("GetLiftStatus");
      }

      /// <summary>
      /// The returned type AbcLiftSatatus is also the element type of ParseGetLiftStatusList, so an
      /// override of both parsers can share the per-lift decoding.
      /// </summary>
      public virtual AbcLiftSatatus ParseGetLiftStatus(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GetLiftStatus");
      }

      public virtual AbcPacket BuildGetLiftStatusList()
      {
          throw new AbcUnsupportedException("GetLiftStatusList");
      }

      public virtual List<AbcLiftSatatus> ParseGetLiftStatusList(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GetLiftStatusList");
      }

      public virtual AbcPacket BuildGetTambourStatus(byte address)
      {
          throw new AbcUnsupportedException("GetTambourStatus");
      }

      public virtual AbcTambourStatus ParseGetTambourStatus(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GetTambourStatus");
      }

      public virtual AbcPacket BuildGetTambourStatusList()
      {
          throw new AbcUnsupportedException("GetTambourStatusList");
      }

      public virtual List<AbcTambourStatus> ParseGetTambourStatusList(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GetTambourStatusList");
      }

      /// <summary>
      /// BuildGetGrcStatus takes an address byte, while BuildGetGipStatus below takes none.
      /// </summary>
      public virtual AbcPacket BuildGetGrcStatus(byte address)
      {
          throw new AbcUnsupportedException("GetGrcStatus");
      }

      public virtual AbcGrcStatus ParseGetGrcStatus(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GetGrcStatus");
      }

      public virtual AbcPacket BuildGetGipStatus()
      {
          throw new AbcUnsupportedException("GetGipStatus");
      }

      public virtual AbcGipStatus ParseGetGipStatus(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GetGipStatus");
      }

      /// <summary>
      /// From FireAlarmDeactivate through GrcRocOff every parser returns void, so a refused command
      /// cannot be reported by a return value.
      /// </summary>
      public virtual AbcPacket BuildFireAlarmDeactivate()
      {
          throw new AbcUnsupportedException("FireAlarmDeactivate");
      }

      public virtual void ParseFireAlarmDeactivate(AbcPacket packet)
      {
          throw new AbcUnsupportedException("FireAlarmDeactivate");
      }

      /// <summary>
      /// Reader, lift, tambour and GRC commands each take one address byte, 0 to 255, which is
      /// never read here; BuildReaderDuty(3) and BuildReaderDuty(200) throw alike.
      /// </summary>
      public virtual AbcPacket BuildReaderDuty(byte address)
      {
          throw new AbcUnsupportedException("ReaderDuty");
      }

      public virtual void ParseReaderDuty(AbcPacket packet)
      {
          throw new AbcUnsupportedException("ReaderDuty");
      }

      public virtual AbcPacket BuildReaderClose(byte address)
      {
          throw new AbcUnsupportedException("ReaderClose");
      }

      public virtual void ParseReaderClose(AbcPacket packet)
      {
          throw new AbcUnsupportedException("ReaderClose");
      }

      public virtual AbcPacket BuildReaderOpen(byte address)
      {
          throw new AbcUnsupportedException("ReaderOpen");
      }

      public virtual void ParseReaderOpen(AbcPacket packet)
      {
          throw new AbcUnsupportedException("ReaderOpen");
      }

      public virtual AbcPacket BuildReaderForcedAccess(byte address)
      {
          throw new AbcUnsupportedException("ReaderForcedAccess");
      }

      public virtual void ParseReaderForcedAccess(AbcPacket packet)
      {
          throw new AbcUnsupportedException("ReaderForcedAccess");
      }

      public virtual AbcPacket BuildReaderArcOn(byte address)
      {
          throw new AbcUnsupportedException("ReaderArcOn");
      }

      public virtual void ParseReaderArcOn(AbcPacket packet)
      {
          throw new AbcUnsupportedException("ReaderArcOn");
      }

      public virtual AbcPacket BuildReaderArcOff(byte address)
      {
          throw new AbcUnsupportedException("ReaderArcOff");
      }

      public virtual void ParseReaderArcOff(AbcPacket packet)
      {
          throw new AbcUnsupportedException("ReaderArcOff");
      }

      /// <summary>
      /// Unlike the other device commands, this one also carries an AbcAccessZoneStatus, the same
      /// type ParseGetAccessZoneStatus returns; both arguments are ignored.
      /// </summary>
      public virtual AbcPacket BuildSetAccessZoneStatus(byte address, AbcAccessZoneStatus status)
      {
          throw new AbcUnsupportedException("SetAccessZoneStatus");
      }

      public virtual void ParseSetAccessZoneStatus(AbcPacket packet)
      {
          throw new AbcUnsupportedException("SetAccessZoneStatus");
      }

      public virtual AbcPacket BuildLiftDuty(byte address)
      {
          throw new AbcUnsupportedException("LiftDuty");
      }

      public virtual void ParseLiftDuty(AbcPacket packet)
      {
          throw new AbcUnsupportedException("LiftDuty");
      }

      public virtual AbcPacket BuildLiftClose(byte address)
      {
          throw new AbcUnsupportedException("LiftClose");
      }

      public virtual void ParseLiftClose(AbcPacket packet)
      {
          throw new AbcUnsupportedException("LiftClose");
      }

      public virtual AbcPacket BuildLiftOpen(byte address)
      {
          throw new AbcUnsupportedException("LiftOpen");
      }

      public virtual void ParseLiftOpen(AbcPacket packet)
      {
          throw new AbcUnsupportedException("LiftOpen");
      }

      public virtual AbcPacket BuildTambourDuty(byte address)
      {
          throw new AbcUnsupportedException("TambourDuty");
      }

      public virtual void ParseTambourDuty(AbcPacket packet)
      {
          throw new AbcUnsupportedException("TambourDuty");
      }

      public virtual AbcPacket BuildTambourClose(byte address)
      {
          throw new AbcUnsupportedException("TambourClose");
      }

      public virtual void ParseTambourClose(AbcPacket packet)
      {
          throw new AbcUnsupportedException("TambourClose");
      }

      public virtual AbcPacket BuildTambourOpen(byte address)
      {
          throw new AbcUnsupportedException("TambourOpen");
      }

      public virtual void ParseTambourOpen(AbcPacket packet)
      {
          throw new AbcUnsupportedException("TambourOpen");
      }

      /// <summary>
      /// TambourReset has a command that the reader and lift groups lack; like them it takes only
      /// the address byte.
      /// </summary>
      public virtual AbcPacket BuildTambourReset(byte address)
      {
          throw new AbcUnsupportedException("TambourReset");
      }

      public virtual void ParseTambourReset(AbcPacket packet)
      {
          throw new AbcUnsupportedException("TambourReset");
      }

      public virtual AbcPacket BuildGrcUnmask(byte address)
      {
          throw new AbcUnsupportedException("GrcUnmask");
      }

      public virtual void ParseGrcUnmask(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GrcUnmask");
      }

      public virtual AbcPacket BuildGrcMask(byte address)
      {
          throw new AbcUnsupportedException("GrcMask");
      }

      public virtual void ParseGrcMask(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GrcMask");
      }

      public virtual AbcPacket BuildGrcRocOn(byte address)
      {
          throw new AbcUnsupportedException("GrcRelayOn");
      }

      public virtual void ParseGrcRocOn(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GrcRelayOn");
      }

      public virtual AbcPacket BuildGrcRocOff(byte address)
      {
          throw new AbcUnsupportedException("GrcRelayOff");
      }

      public virtual void ParseGrcRocOff(AbcPacket packet)
      {
          throw new AbcUnsupportedException("GrcRelayOff");
      }

      /// <summary>
      /// ParseEraseEventDB returns bool, unlike the void parsers above, so an override can return
      /// whether the erase succeeded.
      /// </summary>
      public virtual AbcPacket BuildEraseEventDB()
      {
          throw new AbcUnsupportedException("EraseEventDB");
      }

      public virtual bool ParseEraseEventDB(AbcPacket packet)
      {
          throw new AbcUnsupportedException("EraseEventDB");
      }

      /// <summary>
      /// BuildGetEventRS232 and BuildGetNextEventRS232 have no parsers of their own; ParseEvent,
      /// which takes any AbcPacket, is the only event parser here.
      /// </summary>
      public virtual AbcPacket BuildGetEventRS232()
      {
          throw new AbcUnsupportedException("GetEventRS232");
      }

      public virtual AbcPacket BuildGetNextEventRS232()
      {
          throw new AbcUnsupportedException("GetEventRS232");
      }

      /// <summary>
      /// Returns one AbcEvent per packet in an override; here it throws for every packet, so no
      /// event can be read through this type.
      /// </summary>
      public virtual AbcEvent ParseEvent(AbcPacket packet)
      {
          throw new AbcUnsupportedException("Event");
      }
  }
}

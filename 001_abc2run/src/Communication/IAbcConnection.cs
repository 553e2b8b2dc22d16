/*
 * Synchronous contract for one controller: it connects, switches modes, writes configuration
 * tables, manages cards, reads and writes memory and time, queries device status, sends control
 * commands and reads stored events. Configuration and card setters mostly return a bool. Control
 * commands, SetTime, SetEventPort, CardRecordErase and SetAutoCorrectSeasonTime return void and
 * give the caller no result.
 */
using System;
using System.Collections.Generic;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Интерфейс подключения контроллера АБС.
    /// </summary>
    internal interface IAbcConnection
    {
        IAbcOptions Options { get; }

        // Привязки.
        void Connect();

        /// <summary>
        /// Spelled Disonnect here, unlike IConnection.Disconnect. Implementers must use this exact
        /// name.
        /// </summary>
        void Disonnect();

        // Базовые команды.
        Tuple<bool, byte> CheckVersion();
     
        bool SetWorkMode();

        bool SetProgrammMode();

        /// <summary>
        /// Returns only the version byte, whereas CheckVersion also returns a status flag as Item1
        /// of its tuple.
        /// </summary>
        byte GetVersion();

        /// <summary>
        /// Takes the same kind of byte that IAbcOptions.GetNumberOfBanksCards maps to a card-bank
        /// count.
        /// </summary>
        bool SetRamMap(byte ramMap);

        bool SetFireSensorMode(AbcFireSensor fireSensorMode);

        bool SetUartLineType(AbcUsartLine uartLine);

        // Настроечные команды и ответы.
        bool SetReader(AbcReader reader);

        bool SetLiftList(List<AbcLift> lifts);

        bool SetTambourList(List<AbcTambour> tambours);

        bool SetGrc(AbcGrc grc);

        bool SetGip(AbcGip gip);

        bool SetAccessLevel(AbcAccessLevel accessLevel);

        bool SetDaySchedule(AbcDaySchedule daySchedule);

        bool SetTimeZone(AbcTimeZone timeZone);

        bool SetTimeZoneCorrect(AbcTimeZoneCorrect timeZoneCorrect);

        bool SetLiftAccessLevel(AbcLiftAccessLevel liftAccessLevel);

        bool SetAccessZoneMode(List<AbcAccessZone> accessZoneModeList);

        bool SetMaster(AbcMaster master);

        bool SetGuardLevelList(List<AbcGuardLevel> guardLevelList);

        void SetAutoCorrectSeasonTime(bool value);

        // Универсальные функции.
        bool WriteMemory(byte page, ushort address, List<byte> data);

        /// <summary>
        /// Takes no length, so the implementation decides how many bytes are returned, not the
        /// caller.
        /// </summary>
        List<byte> ReadMemory(byte page, ushort address);

        void SetTime(DateTime dateTime);

        DateTime GetTime();

        void SetEventPort(ushort port);

        // Карточные команды.
        bool CardRegister(byte bank, byte record, AbcCard card);

        bool EraseCardDB();

        /// <summary>
        /// Deletes a card by facility and code, while CardRegister and CardRecordErase address a
        /// bank and record slot.
        /// </summary>
        bool CardDelete(byte facility, ushort code);

        bool CardDescriptChangeMask(AbcCardChangeMask cardChangeMask, AbcCard card);

        void CardRecordErase(byte bank, byte record);

        // Команда запроса состояния основного модуля.
        AbcStatus GetAbcStatus();


        // Команда запроса состояния прохода.
        AbcReaderStatus GetReaderStatus(byte address);

        /// <summary>
        /// The list forms return status for all devices in one call. The single forms take a byte
        /// address.
        /// </summary>
        List<AbcReaderStatus> GetReaderStatusList();

        AbcAccessZoneStatus GetAccessZoneStatus(byte address);

        // Команды запроса состояния лифтов.
        AbcLiftSatatus GetLiftStatus(byte address);

        List<AbcLiftSatatus> GetLiftStatusList();

        // Команда запроса состояния тамбуров.
        AbcTambourStatus GetTambourStatus(byte address);

        List<AbcTambourStatus> GetTambourStatusList();

        // Команда запроса состоянии групповых устройств
        AbcGrcStatus GetGrcStatus(byte address);

        AbcGipStatus GetGipStatus();

        // Команды управления.
        void FireAlarmDeactivate();
        
        void ReaderDuty(byte address);

        void ReaderClose(byte address);

        void ReaderOpen(byte address);

        void ReaderForcedAccess(byte address);

        void ReaderArcOn(byte address);

        void ReaderArcOff(byte address);

        /// <summary>
        /// Takes the same AbcAccessZoneStatus type that GetAccessZoneStatus returns, so a value
        /// that was read can be passed back.
        /// </summary>
        void SetAccessZoneStatus(byte address, AbcAccessZoneStatus status);

        void LiftDuty(byte address);

        void LiftClose(byte address);
        
        void LiftOpen(byte address);

        void TambourDuty(byte address);

        void TambourClose(byte address);

        void TambourOpen(byte address);

        void TambourReset(byte address);     

        void GrcUnmask(byte address);

        void GrcMask(byte address);

        void GrcRocOn(byte address);

        void GrcRocOff(byte address);     

        // Функция чтения событий.
        bool EraseEventDB();

        // Считывает все накопенные события.
        List<AbcEvent> GetEvents();
    }
}

using System;
using System.Collections.Generic;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Протокол обмена данными с контроллером.
    /// </summary>
    internal interface IAbcVersion
    {
        IAbcOptions Options { get; }

        // Команда Проверки связи
        // Запрос.
        AbcPacket BuildCheckVersion();
        // Ответ. Item1 - это статус ответа. Item2 - это версия контроллера.
        Tuple<bool, byte> ParseCheckVersion(AbcPacket packet);

        // Команда Перевода в Рабочий режим.
        // Запрос.
        AbcPacket BuildSetWorkMode();
        // Ответ. true - OK.
        bool ParseSetWorkMode(AbcPacket packet);

        // Команда Перевода в Программный режим.
        // Запрос.
        AbcPacket BuildSetProgrammMode();
        // Ответ. true - OK.
        bool ParseSetProgrammMode(AbcPacket packet);

        // Команда чтения версии ПО контроллера и его аппаратной спецификации.
        // Запрос.
        AbcPacket BuildGetVersion();
        // Ответ. Ответ - это версия контроллера.
        byte ParseGetVersion(AbcPacket packet);

        // Команда установки карты ОЗУ.
        // Запрос.
        AbcPacket BuildSetRamMap(byte ramMap);
        // Ответ. true - OK.
        bool ParseSetRamMap(AbcPacket packet);

        // Команда настройки режима датчика задымления.
        // Запрос.
        AbcPacket BuildSetFireSensor(AbcFireSensor fireSensorMode);
        // Ответ. true - OK.
        bool ParseSetFireSensor(AbcPacket packet);

        // Команда настройки типа линии RS485.
        // Запрос.
        AbcPacket BuildSetUsartLine(AbcUsartLine uartLine);
        // Ответ. true - OK.
        bool ParseSetUsartLine(AbcPacket packet);

        // Команда установки режимов работы проходов.
        // Запрос.
        AbcPacket BuildSetReader(AbcReader abcReader);
        // Ответ. true - OK.
        bool ParseSetReader(AbcPacket packet);

        // Команда установки списка лифтов.
        // Запрос.
        AbcPacket BuildSetLiftList(List<AbcLift> abcLifts);
        // Ответ. true - OK.
        bool ParseSetLiftList(AbcPacket packet);

        // Команда установки списка тамбуров.
        // Запрос.
        AbcPacket BuildSetTambourList(List<AbcTambour> abcTambours);
        // Ответ. true - OK.
        bool ParseSetTambourList(AbcPacket packet);

        // Команда настройки режимов работы ПКУ.
        // Запрос.
        AbcPacket BuildSetGrc(AbcGrc grc);
        // Ответ. true - OK.
        bool ParseSetGrc(AbcPacket packet);

        // Команда установки списка ГИС.
        // Запрос.
        AbcPacket BuildSetGip(AbcGip gip);
        // Ответ. true - OK.
        bool ParseSetGip(AbcPacket packet);

        // Команда заполнения массива уровней доступа таблицей уровней доступа.
        // Запрос.
        AbcPacket BuildSetAccessLevel(AbcAccessLevel abcAccessLevel);
        // Ответ. true - OK.
        bool ParseSetAccessLevel(AbcPacket packet);

        // Команда заполнения массива временных зон таблицей суточных графиков.
        // Запрос.
        AbcPacket BuildSetDaySchedule(AbcDaySchedule abcDaySchedule);
        // Ответ. true - OK.
        bool ParseSetDaySchedule(AbcPacket packet);

        // Команда заполнения списка временных зон.
        // Запрос.
        AbcPacket BuildSetTimeZone(AbcTimeZone abcTimeZone);
        // Ответ. true - OK.
        bool ParseSetTimeZone(AbcPacket packet);

        // Команда заполнения списка Корректировки ВЗ.
        // Запрос.
        AbcPacket BuildSetTimeZoneCorrect(AbcTimeZoneCorrect abcTimeZoneCorrect);
        // Ответ. true - OK.
        bool ParseSetTimeZoneCorrect(AbcPacket packet);

        // Команда заполнения списка уровней доступа для лифтового считывателя.
        // Запрос.
        AbcPacket BuildSetLiftAccessLevel(AbcLiftAccessLevel liftAccessLevel);
        // Ответ. true - OK.
        bool ParseSetLiftAccessLevel(AbcPacket packet);

        // Команда заполнения массива режимов работы временных зон зон доступа.
        // Запрос.
        AbcPacket BuildSetAccessZoneMode(List<AbcAccessZone> abcAccessZoneModeList);
        // Ответ. true - OK.
        bool ParseSetAccessZoneMode(AbcPacket packet);

        // Команда записи списка ведущих карт.
        // Запрос.
        AbcPacket BuildSetMasterList(AbcMaster masterList);
        // Ответ. true - OK.
        bool ParseSetMasterList(AbcPacket packet);

        // Команда записи перечня зон доступа, которыми управляет группа пользователей.
        // Запрос.
        AbcPacket BuildSetGuardLevelList(List<AbcGuardLevel> guardLevelList);
        // Ответ. true - OK.
        bool ParseSetGuardLevelList(AbcPacket packet);

        // Команда установки режима автоматической коррекции сезонного времени.
        // Запрос.
        AbcPacket BuildSetAutoCorrectSeasonTime(bool value);
        // Ответ.
        void ParseSetAutoCorrectSeasonTime(AbcPacket packet);

        // Команда записи данных в RAM АБС.
        // Запрос.
        AbcPacket BuildWriteMemory(byte page, ushort address, List<byte> data);
        // Ответ. true - OK.
        bool ParseWriteMemory(AbcPacket packet);

        // Команда чтения данных из RAM АБС
        // Запрос.
        AbcPacket BuildReadMemory(byte page, ushort address);
        // Ответ.
        List<byte> ParseReadMemory(AbcPacket packet);

        // Команда записи Календарной Даты и Системного Времени АБС.
        // Запрос.
        AbcPacket BuildSetTime(DateTime dateTime);
        // Ответ.
        void ParseSetTime(AbcPacket packet);

        // Команда чтения Календарной Даты и Системного Времени
        // Запрос.
        AbcPacket BuildGetTime();
        // Ответ.
        DateTime ParseGetTime(AbcPacket packet);

        // Команда установка UDP порта для событий.
        // Запрос.
        AbcPacket BuildSetEventPort(ushort port);
        // Ответ.
        void ParseSetEventPort(AbcPacket packet);

        // Команда записи карты в БД
        // Запрос.
        AbcPacket BuildCardRegister(byte bank, byte record, AbcCard abcCard);
        // Ответ. true - OK.
        bool ParseCardRegister(AbcPacket packet);

        // Команда очистки карточной базы
        // Запрос.
        AbcPacket BuildEraseCardDB();
        // Ответ. true - OK.
        bool ParseEraseCardDB(AbcPacket packet);

        // Команда удаления записи о карте в банках RAM
        // Запрос.
        AbcPacket BuildCardDelete(byte facility, ushort code);
        // Ответ. true - OK.
        bool ParseCardDelete(AbcPacket packet);

        // Команда записи/изменения карты в БД
        // Запрос.
        AbcPacket BuildCardDescriptChangeMask(AbcCardChangeMask cardChangeMask, AbcCard abcCard);
        // Ответ. true - OK.
        bool ParseCardDescriptChangeMask(AbcPacket packet);

        // Команда удаления записи с картой
        // Запрос.
        AbcPacket BuildCardRecordErase(byte bank, byte record);
        // Ответ.
        void ParseCardRecordErase(AbcPacket packet);

        // Команда запроса основных параметров.
        // Запрос.
        AbcPacket BuildGetAbcStatusRS232();
        // Ответ.
        AbcStatus ParseGetAbcStatusRS232(AbcPacket packet);

        // Команда запроса основных параметров по UDP.
        // Запрос.
        AbcPacket BuildGetAbcStatusUDP();
        // Ответ.
        AbcStatus ParseGetAbcStatusUDP(AbcPacket packet);

        // Команда запроса состояния прохода.
        // Запрос.
        AbcPacket BuildGetReaderStatus(byte address);
        // Ответ.
        AbcReaderStatus ParseGetReaderStatus(AbcPacket packet);

        // Команда запроса состояния всех проходов.
        // Запрос.
        AbcPacket BuildGetReaderStatusList();
        // Ответ.
        List<AbcReaderStatus> ParseGetReaderStatusList(AbcPacket packet);

        // Команда запроса состояний зоны доступа.
        // Запрос.
        AbcPacket BuildGetAccessZoneStatus(byte address);
        // Ответ.
        AbcAccessZoneStatus ParseGetAccessZoneStatus(AbcPacket packet);

        // Команда запроса состояния лифта.
        // Запрос.
        AbcPacket BuildGetLiftStatus(byte address);
        // Ответ.
        AbcLiftSatatus ParseGetLiftStatus(AbcPacket packet);

        // Команда запроса состояния всех лифтов.
        // Запрос.
        AbcPacket BuildGetLiftStatusList();
        // Ответ.
        List<AbcLiftSatatus> ParseGetLiftStatusList(AbcPacket packet);

        // Команда запроса состояния тамбура.
        // Запрос.
        AbcPacket BuildGetTambourStatus(byte address);
        // Ответ.
        AbcTambourStatus ParseGetTambourStatus(AbcPacket packet);

        // Команда запроса состояния всех тамбуров.
        // Запрос.
        AbcPacket BuildGetTambourStatusList();
        // Ответ.
        List<AbcTambourStatus> ParseGetTambourStatusList(AbcPacket packet);

        // Команда запроса состояний зон одного ПКУ.
        // Запрос.
        AbcPacket BuildGetGrcStatus(byte address);
        // Ответ.
        AbcGrcStatus ParseGetGrcStatus(AbcPacket packet);

        // Команда запроса состояний 9-ти сторожевых зон ГИС.
        // Запрос.
        AbcPacket BuildGetGipStatus();
        // Ответ.
        AbcGipStatus ParseGetGipStatus(AbcPacket packet);

        // Команда деактивации прожарки.
        // Запрос.
        AbcPacket BuildFireAlarmDeactivate();
        // Ответ.
        void ParseFireAlarmDeactivate(AbcPacket packet);

        // Команда перевода индивидуального прохода в режим «Зона доступа».
        // Запрос.
        AbcPacket BuildReaderDuty(byte address);
        // Ответ.
        void ParseReaderDuty(AbcPacket packet);

        // Команда перевода индивидуального прохода в режим «Закрыт».
        // Запрос.
        AbcPacket BuildReaderClose(byte address);
        // Ответ.
        void ParseReaderClose(AbcPacket packet);

        // Команда перевода индивидуального прохода в режим «Открыт».
        // Запрос.
        AbcPacket BuildReaderOpen(byte address);
        // Ответ.
        void ParseReaderOpen(AbcPacket packet);

        // Команда перевода индивидуального прохода в режим «Управление по карте».
        // Запрос.
        AbcPacket BuildReaderForcedAccess(byte address);
        // Ответ.
        void ParseReaderForcedAccess(AbcPacket packet);

        // Команда установки режима «Блокировка считывателя».
        // Запрос.
        AbcPacket BuildReaderArcOn(byte address);
        // Ответ.
        void ParseReaderArcOn(AbcPacket packet);

        // Команда снятия индивидуального прохода с шунтирования.
        // Запрос.
        AbcPacket BuildReaderArcOff(byte address);
        // Ответ.
        void ParseReaderArcOff(AbcPacket packet);

        // Команда установки состояния зоны доступа.
        // Запрос.
        AbcPacket BuildSetAccessZoneStatus(byte address, AbcAccessZoneStatus status);
        // Ответ.
        void ParseSetAccessZoneStatus(AbcPacket packet);

        // Команда перевода индивидуального лифта в режим «Зона доступа».
        // Запрос.
        AbcPacket BuildLiftDuty(byte address);
        // Ответ.
        void ParseLiftDuty(AbcPacket packet);

        // Команда перевода индивидуального лифта в режим «Закрыт».
        // Запрос.
        AbcPacket BuildLiftClose(byte address);
        // Ответ.
        void ParseLiftClose(AbcPacket packet);

        // Команда перевода индивидуального лифта в режим «Открыт».
        // Запрос.
        AbcPacket BuildLiftOpen(byte address);
        // Ответ.
        void ParseLiftOpen(AbcPacket packet);

        // Команда перевода индивидуального тамбура в режим «Зона доступа».
        // Запрос.
        AbcPacket BuildTambourDuty(byte address);
        // Ответ.
        void ParseTambourDuty(AbcPacket packet);

        // Команда перевода индивидуального тамбура в режим «Закрыт».
        // Запрос.
        AbcPacket BuildTambourClose(byte address);
        // Ответ.
        void ParseTambourClose(AbcPacket packet);

        // Команда перевода индивидуального тамбура в режим «Открыт».
        // Запрос.
        AbcPacket BuildTambourOpen(byte address);
        // Ответ.
        void ParseTambourOpen(AbcPacket packet);

        // Команда каскадного ручного сброса индивидуального тамбура.
        // Запрос.
        AbcPacket BuildTambourReset(byte address);
        // Ответ.
        void ParseTambourReset(AbcPacket packet);

        // Команда дистанционного корректного снятия одного или группы ПКУ с охраны.
        // Запрос.
        AbcPacket BuildGrcUnmask(byte address);
        // Ответ.
        void ParseGrcUnmask(AbcPacket packet);

        // Команда дистанционного корректного взятия одного или группы ПКУ на охрану.
        // Запрос.
        AbcPacket BuildGrcMask(byte address);
        // Ответ.
        void ParseGrcMask(AbcPacket packet);

        // Команда включения реле тревоги.
        // Запрос.
        AbcPacket BuildGrcRocOn(byte address);
        // Ответ.
        void ParseGrcRocOn(AbcPacket packet);

        // Команда выключения реле тревоги.
        // Запрос.
        AbcPacket BuildGrcRocOff(byte address);
        // Ответ.
        void ParseGrcRocOff(AbcPacket packet);

        // Функция стирания базы Событий.
        // Запрос.
        AbcPacket BuildEraseEventDB();
        // Ответ.
        bool ParseEraseEventDB(AbcPacket packet);

        // Команда Подтверждения Событий RS232
        // Запрос.
        AbcPacket BuildGetEventRS232();
        // Запрос.
        AbcPacket BuildGetNextEventRS232();

        // Разбор события.
        AbcEvent ParseEvent(AbcPacket packet);
    }
}

using AM.Extension.Infrastructure;
using DRAREREX.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;
using System.Xml.Serialization;
using DRAREREX.Serialization;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.StorageObjects
{
    /// <summary>
    /// Настройки доступа для точки входа,
    /// </summary>
    class AccessSetting : ICloneable
    {
        /// <summary>
        /// Создаёт объект настроек точки входа по умолчанию
        /// </summary>
        /// <param name="timezone">временной интервал настройки</param>
        /// <returns>объект настроек точки входа по умолчанию</returns>
        internal static AccessSetting Create(Timezone timezone)
        {
            return new AccessSetting(null, timezone, false, false, false);
        }

        private AccessSetting(Reader reader, Timezone timezone, bool arm, bool disarm, bool ndc)
        {
            Reader = reader;
            TimeZone = timezone;
            Arm = arm;
            Disarm = disarm;
            DownloadCards = ndc;
        }

        /// <summary>
        /// Точка доступа
        /// </summary>
        internal Reader Reader { get; set; }

        /// <summary>
        /// Временной интервал действия настроек
        /// </summary>
        internal Timezone TimeZone { get; set; }

        /// <summary>
        /// Флаг игнорирования постановки на охрану для обычных пользователей в данное время
        /// </summary>
        internal bool Arm { get; set; }

        /// <summary>
        /// Флаг игнорирования снятия с охраны для обычных пользователей в данное время
        /// </summary>
        internal bool Disarm { get; set; }

        /// <summary>
        /// Флаг загрузки карт в точку входа
        /// </summary>
        internal bool DownloadCards { get; set; }


        /// <summary>
        /// Разбор списка строк (является ответом от сервера в запросе) в объект из представленных обхектов точек входов,
        /// временных интервалов и 
        /// </summary>
        /// <param name="values">список строк - ответ от сервера в запросе</param>
        /// <param name="allReaders">список со всеми известными точками входа</param>
        /// <param name="allTimezones">список со всеми известными временными интервалами</param>
        /// <param name="levelId">выходной параметр - id уровня доступа</param>
        /// <returns>объект настроек точки входа для уровня доступа <paramref name="levelId"/></returns>
        internal static AccessSetting Parse(List<string> values, IEnumerable<Reader> allReaders, IEnumerable<Timezone> allTimezones, out string levelId)
        {
            // Only a reply of exactly seven columns is parsed; any other length yields null and a
            // null level id, and the caller must check for both.
            if (values.Count != 7)
            {
                levelId = null;
                return null;
            }

            levelId = values[2];
            // Reply columns as read here: 0 arm, 1 disarm, 2 level id, 3 not-download flag, 4
            // reader id, 5 reader type, 6 time zone. The order passed on differs from the column
            // order, so keep the two in step.
            return Parse(values[5], values[4], values[6], values[0], values[1], CoreUtils.ParseInt(values[3], 0), allReaders, allTimezones);
        }


        internal void InjectDatabaseParams(Dictionary<string, object> prms, int index)
        {
            // Reader is dereferenced without a check, so callers must pass only settings that have
            // a reader. GetDatabaseParams filters on this.
            prms.Add(string.Format("READER.reader_id.{0}", index), Reader.CoreId);
            prms.Add(string.Format("READER.reader_type.{0}", index), Reader.CoreType);
            prms.Add(string.Format("READER.time_zone.{0}", index), TimeZone.CoreId);
            // Arm and Disarm are written as "*" or an empty string. Parse also accepts "1" and
            // "-1" as set.
            prms.Add(string.Format("READER.arm.{0}", index), Arm ? "*" : "");
            prms.Add(string.Format("READER.disarm.{0}", index), Disarm ? "*" : "");
            // The database stores the inverse of DownloadCards, so true is written as 0 and false
            // as 1. Parse reverses this with downloadCards == 0.
            prms.Add(string.Format("READER.not_download_cards.{0}", index), DownloadCards ? 0 : 1);

        }

        /// <summary>
        /// Разбор строк в настройку входа
        /// </summary>
        /// <param name="readerType">тип точки входа</param>
        /// <param name="readerId">ID точки входа</param>
        /// <param name="timeZoneId">ID временного интервала</param>
        /// <param name="arm">настройка входа - игнорирование постановки на охрану</param>
        /// <param name="disarm">настройка входа - игнорирование снятия с охраны</param>
        /// <param name="downloadCards">настройка входа - загрузка карт в точку входа</param>
        /// <param name="allReaders">список со всеми известными точками входа</param>
        /// <param name="allTimezones">список со всеми известными временными интервалами</param>
        /// <returns></returns>
        internal static AccessSetting Parse(string readerType, string readerId, string timeZoneId,
            string arm, string disarm, int downloadCards,
            IEnumerable<Reader> allReaders, IEnumerable<Timezone> allTimezones)
        {
            Timezone timezone = null;
            switch (timeZoneId)
            {
                // "*" stands for the always time zone, and "-" or an empty string for the never
                // time zone. Any other value is looked up by CoreId among the known time zones.
                case "*":
                    timezone = Timezone.Always;
                    break;
                case "-":
                case "":
                    timezone = Timezone.Never;
                    break;
                default:
                    timezone = allTimezones.FirstOrDefault(tz => tz.CoreId == timeZoneId); break;
            }
            // An id missing from allTimezones falls back to Never rather than null, so a parsed
            // setting always has a time zone.
            if (timezone == null)
            {
                timezone = Timezone.Never;
            }

            // Reader may be null when no known reader matches both type and id. Such settings are
            // kept in the list but skipped when writing to the database.
            return new AccessSetting(allReaders.FirstOrDefault(r => r.CoreType == readerType && r.CoreId == readerId),
                timezone, arm == "*" || arm == "1" || arm == "-1",
                disarm == "*" || disarm == "1" || disarm == "-1",
                downloadCards == 0);
        }

        public object Clone()
        {
            // The copy is shallow: the new setting shares the same Reader and Timezone objects.
            return new AccessSetting(Reader, TimeZone, Arm, Disarm, DownloadCards);
        }
    }

    /// <summary>
    /// Уровень доступа - показывает возможность доступа посетителя, результат работы логики выдачи прав
    /// </summary>
    class AccessLevel : ObjectWithFolder, IStorageObject
    {

        /// <summary>
        /// Всегда доступный уровень
        /// </summary>
        internal static AccessLevel Everywhere = new AccessLevel("*", QuadeDor.account_manager_run.Properties.Resources.AccessLevelEverywhere, Guid.Empty, Guid.Empty) { Settings = new List<AccessSetting>() { AccessSetting.Create(Timezone.Always) } };

        /// <summary>
        /// Никогда недоступный уровень
        /// </summary>
        internal static AccessLevel Nowhere = new AccessLevel("-", QuadeDor.account_manager_run.Properties.Resources.AccessLevelNowhere, Guid.Empty, Guid.Empty) { Settings = new List<AccessSetting>() { AccessSetting.Create(Timezone.Never) } };


        /// <summary>
        /// <see cref="MainObject.IsPredefined"/>
        /// </summary>
        internal bool IsPredefined { get { return this == Everywhere || this == Nowhere; } }

        /// <summary>
        /// Создаёт объект уровня доступа, используемый для добавления объекта в базу.
        /// </summary>
        /// <param name="name">имя уровня доступа</param>
        /// <param name="fodlerGuid">GUID папки, в которой находится уровень доступа</param>
        /// <returns></returns>
        internal static AccessLevel Create(string name, Guid fodlerGuid)
        {
            // An empty CoreId marks a level that the server has not yet stored. The GUID is
            // generated here on the client.
            return new AccessLevel(string.Empty, name, Guid.NewGuid(), fodlerGuid);
        }

        /// <summary>
        /// <see cref="MainObject.GetDatabaseParams"/>
        /// </summary>
        /// <returns></returns>
        internal override Dictionary<string, object> GetDatabaseParams()
        {
            var prms = new Dictionary<string, object>
            {
                { "am_folder_guid",this.FolderGuid.ToString("B") },
                { "guid", this.CoreGuid.ToString("B")},
                { "name", this.Name },
                { "flags", this.CoreFlags},
            };
            int count = 0;
            for (int i = 0; i < Settings.Count; ++i)
            {
                if (Settings[i].Reader != null)
                {
                    // The key index is the running count, not the position in Settings, so the
                    // indices stay contiguous when settings without a reader are skipped. For
                    // example, with readers at positions 0 and 2, the keys are .0 and .1 and the
                    // count is 2.
                    Settings[i].InjectDatabaseParams(prms, count);
                    ++count;
                }
            }
            prms.Add("READER.reader_id.count", count);
            prms.Add("READER.reader_type.count", count);
            prms.Add("READER.arm.count", count);
            prms.Add("READER.disarm.count", count);
            prms.Add("READER.not_download_cards.count", count);
            prms.Add("READER.time_zone.count", count);
            // The parent_id count is written although no parent_id entries are added per setting.
            prms.Add("READER.parent_id.count", count);
            return prms;
        }

        /// <summary>
        /// <see cref="MainObject.IsValid"/>
        /// </summary>
        internal override bool IsValid { get { return base.IsValid && Settings.All(s => s.TimeZone != null && s.TimeZone.IsValid); } }

        /// <summary>
        /// Список настроек для точек входа
        /// </summary>
        internal List<AccessSetting> Settings { get; private set; }
        /// <summary>
        /// Список всех полей, по значению которых работает данный уровень доступа
        /// </summary>
        internal List<PersonField> Fields { get; private set; }

        string IStorageObject.Name { get { return this.Name; } }

        string IStorageObject.CoreId { get { return this.CoreId; } }
        string IStorageObject.OwnerId { get { return string.Empty; } }

        IReadOnlyDictionary<string, string> IStorageObject.ExtendedParams { get { return null; } }

        /// <summary>
        /// Перегрузка, для отдельной обработки специальных уровней доступа Everywhere и Nowhere
        /// </summary>
        /// <returns></returns>
        internal override bool IsAccessibleForUser()
        {
            // The two predefined levels have their own accessibility switches; every other level
            // is checked by its GUID and folder.
            if (this == Everywhere)
            {
                return CoreSingleton.Get().ATLGDR.AlwaysLevelAccessible;
            }
            else if (this == Nowhere)
            {
                return CoreSingleton.Get().ATLGDR.NeverLevelAccessible;
            }
            else
            {
                return CoreSingleton.Get().ATLGDR.IsAccessLevelGuidAccessible(CoreGuid, FolderGuid);
            }
        }

        /// <summary>
        /// Установить точки доступа
        /// </summary>
        /// <param name="settings">настройки точек входа</param>
        internal void SetSettings(IEnumerable<AccessSetting> settings)
        {
            // A null argument clears the settings. Otherwise the list is copied, so later changes
            // to the source collection do not reach this level.
            Settings = settings == null ? new List<AccessSetting>() : new List<AccessSetting>(settings);
        }

        /// <summary>
        /// Уровень доступа - показывает возможность доступа посетителя, результат работы логики выдачи прав
        /// </summary>
        /// <param name="coreId">id уровня доступа</param>
        /// <param name="flags">флаги уровня доступа</param>
        /// <param name="name">имя уровня доступа</param>
        /// <param name="guid">guid уровня доступа</param>
        /// <param name="folderGuid"><see cref="ObjectWithFolder.FolderGuid"/></param>
        private AccessLevel(string coreId, string name, Guid guid, Guid folderGuid, int flags = 0)
            : base("LEVEL", coreId, name, QuadeDor.account_manager_run.Properties.Resources.AccessLevelCaption, guid, folderGuid, flags)
        {
            Settings = new List<AccessSetting>();
            Fields = new List<PersonField>();
        }

        /// <summary>
        /// Парсинг
        /// </summary>
        /// <param name="values">список строк с параметрами уровня доступа</param>
        /// <param name="levelIdToSettings">соотнесение id уровня доступа и списка настроек</param>
        /// <returns>уровень доступа</returns>
        internal static AccessLevel Parse(List<string> values, Dictionary<string, List<AccessSetting>> levelIdToSettings)
        {
            return Parse(values, levelIdToSettings, Enumerable.Empty<CustomFieldDescriptor>());
        }

        internal static AccessLevel Parse(List<string> values, Dictionary<string, List<AccessSetting>> levelIdToSettings, IEnumerable<CustomFieldDescriptor> customFieldDescriptors)
        {
            // Columns 0 to 5 are id, an unused column, guid, flags, name and folder guid; column 1
            // is not read. Fewer than six columns yields null.
            if (values.Count < 6)
            {
                return null;
            }
            var ret = new AccessLevel(values[0], values[4],
                CoreUtils.ParseGuid(values[2]), CoreUtils.ParseGuid(values[5]), CoreUtils.ParseInt(values[3], 0));
            List<AccessSetting> accessSetting;
            // Settings are matched by CoreId, which must equal the level id that
            // AccessSetting.Parse returned for each reply row.
            if (levelIdToSettings.TryGetValue(ret.CoreId, out accessSetting))
            {
                ret.Settings.AddRange(accessSetting);
            }


            // Custom field values follow the six fixed columns in descriptor order. Parsing stops
            // quietly when the row runs out, so a short row leaves Fields with fewer entries than
            // there are descriptors.
            int currentIndex = 6;
            foreach (var fd in customFieldDescriptors)
            {
                if (currentIndex >= values.Count)
                {
                    break;
                }
                ret.Fields.Add(Utils.CreateFieldFromMsgParameter(customFieldDescriptors, fd.DBName, values, currentIndex));
                ++currentIndex;
            }

            return ret;
        }

        /// <summary>
        /// Разбор настроек точек входа уровня доступа из сообщения
        /// </summary>
        /// <param name="message">сообщение</param>
        /// <param name="storage">кэш библиотеки</param>
        /// <returns>список настроек уровней доступа</returns>
        private static List<AccessSetting> parseSettings(DRAREREX.Misc.Msg message, Storage storage)
        {
            // The count comes from reader_id.count alone. The other READER lists are read at the
            // same indices and are taken to be just as long.
            return Enumerable.Range(0, message.GetParamAsInt32("READER.reader_id.count")).Select(
                    (i) => AccessSetting.Parse(message.GetParam(string.Format("READER.reader_type.{0}", i)),
                        message.GetParam(string.Format("READER.reader_id.{0}", i)),
                        message.GetParam(string.Format("READER.time_zone.{0}", i)),
                        message.GetParam(string.Format("READER.arm.{0}", i)),
                        message.GetParam(string.Format("READER.disarm.{0}", i)),
                        message.GetParamAsInt32(string.Format("READER.not_download_cards.{0}", i)),
                        storage.Readers, storage.TimeZones)).ToList();
        }

        internal static AccessLevel Parse(Msg msg, Storage storage)
        {
            var level = new AccessLevel(msg.GetParam("objid"), msg.GetParam("name"),
                CoreUtils.GetGuidFromMessage(msg, "guid"), CoreUtils.GetGuidFromMessage(msg, "am_folder_guid"), msg.GetParamAsInt32("flags"))
            {
                Settings = parseSettings(msg, storage)
            };
            return level;
        }

        /// <summary>
        /// <see cref="MainObject.Update(DRAREREX.Misc.Msg, Storage)"/>
        /// </summary>
        /// <param name="updatedParams"></param>
        /// <param name="storage"></param>
        internal override void Update(Msg updatedParams, Storage storage)
        {
            base.Update(updatedParams, storage);
            // Settings are rebuilt from the message instead of merged, so an update that carries
            // no READER entries leaves the level empty.
            Settings = parseSettings(updatedParams, storage);
        }

        public override object Clone()
        {
            // Fields are not copied; the clone starts with an empty Fields list. The settings
            // themselves are cloned one by one.
            return new AccessLevel(CoreId, Name, CoreGuid, FolderGuid, CoreFlags)
            {
                Settings = Settings.Select<AccessSetting, AccessSetting>(s => s.Clone() as AccessSetting).ToList(),
            };

        }
    }


    /// <summary>
    /// Класс информации ядра.
    /// </summary>
	class CoreMain : StorageObject, ICloneable
	{
        /// <summary>
        /// Возвращает или задает список дат выходных дней.
        /// Устанавливается член в базе с именем 'HOLIDAYS.date'
        /// </summary>
		internal List<DateTime> HolidaysList { get; private set; }

        /// <summary>
        /// Список папок для структуры подразделений
        /// </summary>
        internal List<LogicFolder> LevelFolders { get; private set; }

        /// <summary>
        /// Список папок для структуры временных интервалов
        /// </summary>
        internal List<LogicFolder> TimeZoneFolders { get; private set; }

        /// <summary>
        /// <see cref="MainObject.IsValid"/>
        /// </summary>
        internal override bool IsValid  { get { return true; }}
        

        /// <summary>
        /// Конструктор.
        /// </summary>
        internal CoreMain()
            : base("MAIN", string.Empty, Guid.Empty, string.Empty)
        {
            HolidaysList = new List<DateTime>();
            LevelFolders = new List<LogicFolder>();
            TimeZoneFolders = new List<LogicFolder>();
        }

        /// <summary>
        /// <see cref="MainObject.GetOptionsWithRestrictionCharacters"/>
        /// </summary>
        /// <returns></returns>
        internal override List<string> GetOptionsWithRestrictionCharacters()
        {
            return new List<string>();
        }

        /// <summary>
        /// Depth-first search over the whole tree. Returns the first folder whose GUID matches, or
        /// null.
        /// </summary>
        private static LogicFolder findLogicRecource(List<LogicFolder> children, Guid guid)
        {
            foreach (var i in children)
            {
                if (i.FolderGuid == guid)
                {
                    return i;
                }
                var j = findLogicRecource(i.Children, guid);
                if (j != null)
                {
                    return j;
                }
            }
            return null;
        }
        /// <summary>
        /// Compares by FolderGuid rather than by reference, so a cloned folder can be used as the
        /// child. Returns null for a root folder or an unknown one.
        /// </summary>
        private static LogicFolder findLogicParentRecource(List<LogicFolder> children, LogicFolder child)
        {
            foreach (var i in children)
            {
                if (i.Children.FirstOrDefault(c => c.FolderGuid == child.FolderGuid) != null)
                {
                    return i;
                }
                var j = findLogicParentRecource(i.Children, child);
                if (j != null)
                {
                    return j;
                }
            }
            return null;
        }

        internal LogicFolder GetLevelFolderByGuid(Guid guid)
        {
            return findLogicRecource(LevelFolders, guid);
        }

        internal LogicFolder GetLevelFolderParent(LogicFolder child)
        {
            return findLogicParentRecource(LevelFolders, child);
        }

        internal LogicFolder GetTimeZoneFolderByGuid(Guid guid)
        {
            return findLogicRecource(TimeZoneFolders, guid);
        }

        internal LogicFolder GetTimeZoneFolderParent(LogicFolder child)
        {
            return findLogicParentRecource(TimeZoneFolders, child);
        }

        /// <summary>
        /// Разбор информации о ядре.
        /// </summary>
        /// <param name="holidayValues">Список значений для праздников.</param>
        /// <param name="foldersValues">Данные о папках.</param>
        /// <returns>Объект ядра.</returns>
        internal static CoreMain Parse(List<string> holidayValues,
            List<string> foldersValues)
        {
            // Only the first folder value is used. An empty list is treated as having no folder
            // data.
            string foldersCoded = foldersValues.Count > 0 ? foldersValues[0] : string.Empty;
            return new CoreMain()
            {
                HolidaysList = holidayValues.Select(hr => CoreUtils.ParseDate(hr, false)).ToList(),
                LevelFolders = ParseFolders(foldersCoded, out var timeZoneFolders),
                TimeZoneFolders = timeZoneFolders,
            };
        }

        private static List<LogicFolder> ParseFolders(string codedFolderData, out List<LogicFolder> timeZoneFolders)
        {
            LogicFolderRoot value = new LogicFolderRoot();
            // Folder data is Base64 of XML in the system default encoding. GetDatabaseParams
            // encodes it the same way, so both sides must keep the same encoding.
            if (!string.IsNullOrWhiteSpace(codedFolderData))
            {
                string foldersXml = Encoding.Default.GetString(Convert.FromBase64String(codedFolderData));
                value = new XmlStringSerializer<LogicFolderRoot>(foldersXml).Deserialize();
                // A failed deserialisation falls back to an empty root, so both folder lists are
                // never null.
                if (value == null)
                {
                    value = new LogicFolderRoot();
                }
            }
            timeZoneFolders = value.TimeZoneRootFolders;
            return value.AccessLevelRootFolders;
        }
        
        /// <summary>
        /// Проверка на то, что по заданному значению формируется дата
        /// </summary>
        /// <param name="value">строка с задаваемым значением</param>
        /// <param name="date">объект даты, если проходит проверка</param>
        /// <returns></returns>
        private static bool tryGetDate(string value, out DateTime date)
        {
            // Accepts day-month-year with either dashes or dots. The year may be one or two
            // digits, so "5-3-24" parses. Values that do not match are skipped, not raised.
            return DateTime.TryParseExact(value, new string[] { "d-M-y", "d.M.y" }, null,
                System.Globalization.DateTimeStyles.NoCurrentDateDefault, out date);
        }

        /// <summary>
        /// Обновить информацию ядра - перемена праздников и данных папок
        /// </summary>
        /// <param name="updatedParams">информация об изменениях, пришедшая от сервера</param>
        /// <param name="storage">кэш библиотеки</param>
		internal override void Update(Msg updatedParams, Storage storage)
        {
            // A missing or blank am_folders_data in the update clears both folder trees.
            LevelFolders = ParseFolders(updatedParams.GetParam("am_folders_data"), out var timeZoneFolders);
            TimeZoneFolders = timeZoneFolders;

            // The holiday list is replaced even when the message has no count, so an update
            // without holidays clears them.
            HolidaysList = new List<DateTime>();
            if (updatedParams.ContainsParam("HOLIDAYS.date.count"))
            {
                var holidayCount = updatedParams.GetParamAsInt32("HOLIDAYS.date.count");
                for (int i = 0; i < holidayCount; ++i)
                {
                    DateTime value;
                    if (tryGetDate(updatedParams.GetParam(string.Format("HOLIDAYS.date.{0}", i)), out value))
                    {
                        HolidaysList.Add(value);
                    }
                }
            }
        }

        internal override Dictionary<string, object> GetDatabaseParams()
        {
            var ret = new Dictionary<string, object>();

            for (int i = 0; i < HolidaysList.Count; ++i)
            {
                // Written as "dd-MM-yy", which tryGetDate reads back. For example, 5 March 2024
                // becomes "05-03-24".
                ret.Add(string.Format("HOLIDAYS.date.{0}", i), HolidaysList[i].ToString("dd-MM-yy"));
            }
            ret.Add("HOLIDAYS.date.count", HolidaysList.Count);

            var serializer = new XmlStringSerializer<LogicFolderRoot>();
            // When serialisation fails, am_folders_data is left out of the parameters entirely.
            if (serializer.Serialize(new LogicFolderRoot() { AccessLevelRootFolders = LevelFolders, TimeZoneRootFolders = TimeZoneFolders }))
            {
                ret.Add("am_folders_data", Convert.ToBase64String(Encoding.Default.GetBytes(serializer.XML)));
            }

            

            return ret;
        }

        /// <summary>
        /// Клонирование <see cref="MainObject.Clone"/>
        /// </summary>
        /// <returns>Новый объект, аналогичный текущему</returns>
		public object Clone()
		{
			// Folder trees are cloned in depth. DateTime values are copied along with the list.
			return new CoreMain()
			{
                LevelFolders = this.LevelFolders.Select(f => f.Clone() as LogicFolder).ToList(),
                TimeZoneFolders = this.TimeZoneFolders.Select(f => f.Clone() as LogicFolder).ToList(),
                HolidaysList = new List<DateTime>(this.HolidaysList),
			};
		}
    }

    [Serializable]
    [XmlRoot("FoldersData")]
    public class LogicFolderRoot
    {
        [XmlElement("Folder", Type = typeof(LogicFolder))]
        public List<LogicFolder> AccessLevelRootFolders { get; set; }
        [XmlElement("TimezoneFolder", Type = typeof(LogicFolder))]
        public List<LogicFolder> TimeZoneRootFolders { get; set; }

        public LogicFolderRoot()
        {
            AccessLevelRootFolders = new List<LogicFolder>();
            TimeZoneRootFolders = new List<LogicFolder>();
        }
    }

    [Serializable]
    public class LogicFolder : ICloneable
    {
        [XmlAttribute("name")]
        public string Name { get; set; }
        [XmlAttribute("guid")]
        public Guid FolderGuid { get; set; }
        [XmlElement("Folder", Type = typeof(LogicFolder))]
        public List<LogicFolder> Children { get; set; }

        public LogicFolder()
        {
            Name = string.Empty;
            // The parameterless constructor is needed for XML deserialisation. It gives a fresh
            // GUID, which the guid attribute then overwrites when present.
            FolderGuid = Guid.NewGuid();
            Children = new List<LogicFolder>();
        }

        public LogicFolder(string name, Guid folderGuid)
        {
            Name = name;
            FolderGuid = folderGuid;
            Children = new List<LogicFolder>();
        }

        public object Clone()
        {
            return new LogicFolder(Name, FolderGuid)
            {
                Children = this.Children.Select(c => c.Clone() as LogicFolder).ToList()
            };
        }
    }

    /// <summary>
    /// Регион парсинга пришедшей информации об участках
    /// </summary>
    class CoreRegion : StorageObject
    {
        /// <summary>
        /// Участок, к котоорму пренадлежит данный регион
        /// </summary>
        internal CoreArea Owner { get; set; }

        /// <summary>
        /// Ответственные за регион
        /// </summary>
        internal List<Person> Responsibles { get; private set; }

        /// <summary>
        /// Комментарий
        /// </summary>
        internal string Comment { get; set; }

        private CoreRegion(CoreArea owner, string coreId, string name, string comment,
            Guid guid, int flags, IEnumerable<Person> responsibles)
            : base("REGION", coreId, guid, QuadeDor.account_manager_run.Properties.Resources.RegionCaption)
        {
            Name = name;
            CoreFlags = flags;
            Comment = comment;
            Owner = owner;
            // The list is copied, but the Person objects are shared. Clone passes Responsibles, so
            // a clone shares the people but not the list.
            Responsibles = new List<Person>(responsibles);
        }

        /// <summary>
        /// Перегрузка <see cref="MainObject.GetOptionsWithRestrictionCharacters"/>
        /// </summary>
        /// <returns></returns>
        internal override List<string> GetOptionsWithRestrictionCharacters()
        {
            var options = base.GetOptionsWithRestrictionCharacters();
            // Comment may be null when the message has no comment. Whether that is handled depends
            // on HasRestrictedCharacrters.
            if (Comment.HasRestrictedCharacrters())
            {
                options.Add(QuadeDor.account_manager_run.Properties.Resources.GUIRegionCommentLabel);
            }
            return options;
        }

        /// <summary>
        /// Имплементация фабричного метода парсинга для региона
        /// </summary>
        /// <param name="values">лист, содержащий в себе данные региона</param>
        /// <param name="areas">кэш полученных участков</param>
        /// <returns></returns>
        internal static CoreRegion Parse(List<string> values, IEnumerable<CoreArea> areas)
        {
            CoreRegion ret = null;
            if (values.Count == 6)
            {
                // Region columns are area id, region id, name, comment, guid and flags.
                // Responsibles are not part of this reply and start empty. Owner is null when the
                // area is not yet known.
                ret = new CoreRegion(areas.FirstOrDefault(d => d.CoreId == values[0]), values[1], values[2], values[3],  CoreUtils.ParseGuid(values[4]), CoreUtils.ParseInt(values[5], 0), Enumerable.Empty<Person>());
            }
            return ret;
        }

        /// <summary>
        /// Получение списка ответственных за регион из сообщения
        /// </summary>
        /// <param name="msg">полученное сообщение</param>
        /// <param name="storage">кэш библиотеки</param>
        /// <returns>список ответственных</returns>
        private static List<Person> getResponsiblesFromMessage(Msg msg, Storage storage)
        {
            // Empty ids and ids not found in storage.Persons are dropped. The result can therefore
            // be shorter than the count.
            return Enumerable.Range(0, msg.GetParamAsInt32("PERSON.person_id.count"))
               .Select(i => msg.GetParam(string.Format("PERSON.person_id.{0}", i)))
               .Where(respPersonId => !string.IsNullOrWhiteSpace(respPersonId))
               .Select(respPersonId => storage.Persons.FirstOrDefault(p => p.CoreId == respPersonId))
               .Where(p => p != null)
               .ToList();


        }

        internal static CoreRegion Parse(Msg msg, Storage storage)
        {
            var regionOwnerId = msg.GetParam("parent_id");
            return new CoreRegion(storage.Areas.FirstOrDefault(a => a.CoreId == regionOwnerId),
                msg.GetParam("objid"), msg.GetParam("name"), msg.GetParam("comment"), CoreUtils.GetGuidFromMessage(msg, "guid"), msg.GetParamAsInt32("flags"), getResponsiblesFromMessage(msg, storage));
        }

        /// <summary>
        /// Перегрузка object.Equals(object obj)
        /// </summary>
        /// <param name="obj">объект</param>
        /// <returns>true, если сравниваемый объект и текущий родительский тип принадлежат к одному классу</returns>
        public override bool Equals(object obj)
        {
            var other = obj as StorageObject;
            if (other == null)
            {
                return false;
            }
            // Equality is by CoreType and CoreId, so two unsaved regions, each with an empty id,
            // compare equal. GetHashCode is the base one and may not agree with this equality.
            return other.CoreType == CoreType && other.CoreId == CoreId;
        }

        /// <summary>
        /// Перегрузка object.GetHashCode()
        /// </summary>
        /// <returns>хэш объекта класса объекта</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Перегрузка <see cref="StorageObject.GetDatabaseParams"/>
        /// </summary>
        /// <returns>параметры измененного или создаваемого объекта для записи в базу</returns>
        internal override Dictionary<string, object> GetDatabaseParams()
        {
            var parameters = new Dictionary<string, object>
                {
                    { "parent_id", Owner.CoreId},
                    { "comment", Comment},
                    { "guid", CoreGuid.ToString("B") },
                    { "name", Name },
                    { "flags", CoreFlags }, 
                    { "PERSON.person_id.count", Responsibles.Count }
                };
            Enumerable.Range(0, Responsibles.Count).ToList()
                .ForEach(index =>
                {
                    parameters.Add(string.Format("PERSON.person_id.{0}", index), Responsibles[index].CoreId);
                });
            return parameters;

        }

        /// <summary>
        /// Перегрузка <see cref="MainObject.Update(Msg, Storage)"/>
        /// </summary>
        /// <param name="updatedParams">пришедшее от сервера модифицированное сообщение об объекте</param>
        /// <param name="storage">кэш библиотеки</param>
        internal override void Update(Msg updatedParams, Storage storage)
        {
            base.Update(updatedParams, storage);
            var regionOwnerId = updatedParams.GetParam("parent_id");
            Owner = storage.Areas.FirstOrDefault(a => a.CoreId == regionOwnerId);
            Comment = updatedParams.GetParam("comment");
            // The existing list is reused rather than replaced, so holders of the list see the new
            // responsibles.
            Responsibles.Clear();
            Responsibles.AddRange(getResponsiblesFromMessage(updatedParams, storage));
        }
        /// <summary>
        /// Фабричный метод, используемый для создания объекта, добавляемого в базу
        /// </summary>
        /// <returns></returns>
        internal static CoreRegion Create(CoreArea parent)
        {
            return new CoreRegion(parent, string.Empty, QuadeDor.account_manager_run.Properties.Resources.RegionCreateDefaultName, string.Empty, Guid.NewGuid(), 0, Enumerable.Empty<Person>());
        }
        #region ICloneable Members

        /// <summary>
        /// Клонирование <see cref="MainObject.Clone"/>
        /// </summary>
        /// <returns>Новый объект, аналогичный текущему</returns>
        public object Clone()
        {
            return new CoreRegion(Owner, CoreId, Name, Comment, CoreGuid, CoreFlags, Responsibles);
        }
        #endregion
    }


    /// <summary>
    /// Регион парсинга пришедшей информации об участках
    /// </summary>
    class CoreArea : StorageObject
    {
        /// <summary>
        /// Перегрузка <see cref="MainObject.MainObject(string, string, string, Guid, int)"/>
        /// </summary>
        /// <param name="coreId">внутренний id ядра</param>
        /// <param name="name">основное имя объекта</param>
        /// <param name="guid">уникальный номер объекта - GUID</param>
        /// <param name="flags">флаги объекта</param>
        private CoreArea(string coreId, string name, Guid guid, int flags)
            : base("ZONE", coreId, guid, QuadeDor.account_manager_run.Properties.Resources.AreaCaption)
        {
            Name = name;
            CoreFlags = flags;
        }

        /// <summary>
        /// Фабричный метод парсинга данных об участке
        /// </summary>
        /// <param name="values">значения</param>
        /// <returns>объект участка</returns>
        internal static CoreArea Parse(List<string> values)
        {
            CoreArea ret = null;
            // Area columns are id, name, guid and flags. Any other count yields null.
            if (values.Count == 4)
            {
                ret = new CoreArea(values[0], values[1], CoreUtils.ParseGuid(values[2]), CoreUtils.ParseInt(values[3], 0));
            }
            return ret;
        }

        /// <summary>
        /// Перегрузка и имплементация <see cref="MainObject.GetDatabaseParams"/>
        /// </summary>
        /// <returns>словарь параметров для нового и существующего объекта</returns>
        internal override Dictionary<string, object> GetDatabaseParams()
        {
            return new Dictionary<string, object> { { "guid", CoreGuid.ToString("B") }, { "name", Name }, { "flags", CoreFlags} };
        }

        /// <summary>
        /// Имплементация фабричного метода парсинга для участка
        /// </summary>
        /// <param name="msg">полученное сообщение</param>
        /// <param name="storage">кэш библиотеки</param>
        internal static CoreArea Parse(Msg msg, Storage storage)
        {
            return new CoreArea(msg.GetParam("objid"), msg.GetParam("name"), CoreUtils.GetGuidFromMessage(msg, "guid"), msg.GetParamAsInt32("flags"));
        }

        /// <summary>
        /// Фабричный метод создания объекта заведомо известных значений по умолчанию
        /// </summary>
        /// <returns></returns>
        internal static CoreArea Create()
        {
            // An empty CoreId marks an area not yet stored. The GUID is generated here on the
            // client.
            return new CoreArea(string.Empty, QuadeDor.account_manager_run.Properties.Resources.AreaCreateDefaultName, Guid.NewGuid(), 0);
        }

        #region ICloneable Members

        /// <summary>
        /// Клонирование <see cref="MainObject.Clone"/>
        /// </summary>
        /// <returns>Новый объект, аналогичный текущему</returns>
        public object Clone()
        {
            return new CoreArea(CoreId, Name, CoreGuid, CoreFlags);
        }
        #endregion
    }

}

/*
 * Holds the database date formats, a fixed catalogue of standard person fields with their default
 * categories, and helpers that read values out of Msg objects. GetConnectionString decrypts the
 * db_data parameter, breaks it into name=value pairs and rebuilds them with the host and optional
 * credentials taken from the same message. The Parse helpers turn strings into Guid, int and
 * DateTime values and fall back to a default instead of reporting an error.
 * GetCustomFieldDescriptors walks the numbered custom_param entries of a message and builds one
 * descriptor per usable entry, choosing the descriptor kind from a marker inside the field title.
 * The static constructor fills the catalogue and the category map once, before any member is used.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Linq;
using DRAREREX.Misc;

namespace QuadeDor
{
  /// <summary> Вспомогательные функции. </summary>
  static class CoreUtils
  {
    /// <summary> Формат даты с временем для строковго представления в БД. </summary>
    internal static readonly string CORE_DATE_TIME_DB_FORMAT = "d-M-yyyy H:m:s";

    /// <summary> Формат (с годом из 2х цифр) даты с временем для строковго представления в БД. </summary>
    internal static readonly string CORE_DATE_TIME_DB_FORMAT_YY = "d-M-yy H:m:s";

    /// <summary> Формат даты для строковго представления в БД. </summary>
    internal static readonly string CORE_DATE_DB_FORMAT = "d-M-yyyy";

    /// <summary> Формат (с годом из 2х цифр) даты для строковго представления в БД. </summary>
    internal static readonly string CORE_DATE_DB_FORMAT_YY = "d-M-yy";

    /// <summary>
    /// Formats tried by ParseDate in this order; single 'd' and 'M' accept one or two digits, so
    /// "5-3-2021" and "05-03-2021" both match the first entry, and "o" accepts the round-trip ISO
    /// 8601 form.
    /// </summary>
    static readonly string[] DB_PARSE_FORMATS = { CORE_DATE_DB_FORMAT, CORE_DATE_DB_FORMAT_YY, 
      CORE_DATE_TIME_DB_FORMAT, CORE_DATE_TIME_DB_FORMAT_YY, "o" };

    // "<param_name>=<param_value>;<param_name>=<param_value>;..."
    static readonly Regex DB_PARAM_REGEX = new Regex(
      @"^(?<param>((?<name>[^=]+)=(?<value>[^;]*);?))+$");

    /// <summary>
    /// Splits a custom field title of the form name{type%title}; for "Color{C%Red|Green}" it yields
    /// name "Color", ex_type "C" and title "Red|Green". The pattern is not anchored and ex_type
    /// takes one to three characters.
    /// </summary>
    static readonly Regex _customPersonFieldRegex = new Regex(
      @"(?<name>.+)\{(?<ex_type>.{1,3})\%(?<title>.+)\}");

    /// <summary>
    /// Group names read back from _customPersonFieldRegex matches; they must stay equal to the
    /// names inside that pattern.
    /// </summary>
    static readonly string CUSTOM_FIELD_REGEX_NAME = "name";
    static readonly string CUSTOM_FIELD_REGEX_EX_TYPE = "ex_type";
    static readonly string CUSTOM_FIELD_REGEX_TITLE = "title";

    /// <summary>
    /// Validates the title of a UT field: an optional MA| or MR| prefix, then a run of letters,
    /// digits, '-', '+' and '/' ending in at most three '='. For "MR|abc=" the modifier is "MR" and
    /// the pattern "abc=".
    /// </summary>
    static readonly Regex _uniqueTextTitleRegex = new Regex(
      @"^((?<modifier>MA|MR)\|){0,1}(?<pattern>[-A-Za-z0-9+\/]*={0,3})$");

    /// <summary>
    /// Group names of _uniqueTextTitleRegex.
    /// </summary>
    static readonly string CUSTOM_FIELD_REGEX_MODIFIER = "modifier";
    static readonly string CUSTOM_FIELD_REGEX_PATTERN = "pattern";

    /// <summary>
    /// Matches one CCI option such as "Issued(CARD_ISSUE)": the value is a single word character or
    /// a run without parentheses or '|', and the event in parentheses is uppercase letters, digits
    /// and '_', possibly empty.
    /// </summary>
    static readonly Regex _cciValueToEventRegex = new Regex(
      @"^((?<cci_value>\w|[^\(\)|]+)\((?<cci_event>[A-Z_0-9]*)\))$");
    /// <summary>
    /// Group names of _cciValueToEventRegex, used as the key and the value of each CCI dictionary
    /// entry.
    /// </summary>
    static readonly string CCI_FIELD_REGEX_VALUE = "cci_value";

    static readonly string CCI_FIELD_REGEX_EVENT = "cci_event";

    /// <summary>
    /// Default category of each standard descriptor, keyed by the instances in
    /// _stdPersonFieldDescriptors; filled by the static constructor and read by
    /// TryGetStandartPersonFieldDefCategory.
    /// </summary>
    static Dictionary<CustomFieldDescriptor, string> _standartPersonFieldsDefCategory;

    /// <summary>
    /// Standard person fields in a fixed order; the index ranges in the static constructor depend
    /// on this order, so inserting or moving an entry shifts the category of every later one.
    /// </summary>
    static List<CustomFieldDescriptor> _stdPersonFieldDescriptors;

    /// <summary>
    /// Standard list without its first three entries (name, surname, patronymic); it is a separate
    /// list but holds the same descriptor instances.
    /// </summary>
    static List<CustomFieldDescriptor> _croppedStdPersonFieldDescriptors;

    /// <summary>
    /// Runs once before the class is first used; the list must be built first because both the
    /// category loop and the cropped copy read it.
    /// </summary>
    static CoreUtils()
    {
      // Positions matter here: indexes 0–2 are the name fields, 3–21 general person data, 22–24
      // car data and 25 onward visitor data, as assigned by the loop below.
      _stdPersonFieldDescriptors = new List<CustomFieldDescriptor>
      {
        new CustomFieldDescriptor("name", QuadeDor.account_manager_run.Properties.Resources.PersonName, FieldDBTypes.String, 255),
        new CustomFieldDescriptor("surname", QuadeDor.account_manager_run.Properties.Resources.PersonFirstName, FieldDBTypes.String, 255),
        new CustomFieldDescriptor("patronymic", QuadeDor.account_manager_run.Properties.Resources.PersonPatromynic, FieldDBTypes.String, 255),
        new CustomFieldDescriptor("card_date", QuadeDor.account_manager_run.Properties.Resources.PersonCardIssueDate, FieldDBTypes.DateTime),
        new PersonFieldPINCodeDescriptor(),
        new CustomFieldDescriptor("is_locked", QuadeDor.account_manager_run.Properties.Resources.PersonIsLocked, FieldDBTypes.Boolean),
        new CustomFieldDescriptor("is_apb", QuadeDor.account_manager_run.Properties.Resources.PersonHasAPB, FieldDBTypes.Boolean),
        new CustomFieldDescriptor("expired", QuadeDor.account_manager_run.Properties.Resources.PersonCardExpireDate, FieldDBTypes.DateTime),
        new CustomFieldDescriptor("tabnum", QuadeDor.account_manager_run.Properties.Resources.PersonPersonnelNumber, FieldDBTypes.String, 60),
        new CustomFieldDescriptor("external_id", QuadeDor.account_manager_run.Properties.Resources.PersonExternalId, FieldDBTypes.String, 40),
        new CustomFieldDescriptor("who_card", QuadeDor.account_manager_run.Properties.Resources.PersonWhoAssignedCard, FieldDBTypes.String, 60),
        new CustomFieldDescriptor("who_level", QuadeDor.account_manager_run.Properties.Resources.PersonWhoAssignedLevel, FieldDBTypes.String, 60),
        new CustomFieldDescriptor("card_loss", QuadeDor.account_manager_run.Properties.Resources.PersonCardLostTimes, FieldDBTypes.Integer),
        new CustomFieldDescriptor("passport", QuadeDor.account_manager_run.Properties.Resources.PersonPassport, FieldDBTypes.String, 120),
        new CustomFieldDescriptor("phone", QuadeDor.account_manager_run.Properties.Resources.PersonPhone, FieldDBTypes.String, 60),
        new CustomFieldDescriptor("post", QuadeDor.account_manager_run.Properties.Resources.PersonPost, FieldDBTypes.String, 255),
        new CustomFieldDescriptor("teleph_work", QuadeDor.account_manager_run.Properties.Resources.PersonWorkPhone, FieldDBTypes.String, 16),
        new CustomFieldDescriptor("email", QuadeDor.account_manager_run.Properties.Resources.PersonEmail, FieldDBTypes.String, 60),
        new CustomFieldDescriptor("comment", QuadeDor.account_manager_run.Properties.Resources.PersonComment, FieldDBTypes.String),
        new CustomFieldDescriptor("begin", QuadeDor.account_manager_run.Properties.Resources.PersonCardStartDate, FieldDBTypes.DateTime),
        new CustomFieldDescriptor("finished_at", QuadeDor.account_manager_run.Properties.Resources.PersonFireDate, FieldDBTypes.DateTime),
        new CustomFieldDescriptor("started_at", QuadeDor.account_manager_run.Properties.Resources.PersonHireDate, FieldDBTypes.DateTime),
        new CustomFieldDescriptor("auto_brand", QuadeDor.account_manager_run.Properties.Resources.PersonCarBrand, FieldDBTypes.String, 32),
        new CustomFieldDescriptor("auto_number", QuadeDor.account_manager_run.Properties.Resources.PersonCarRegNum, FieldDBTypes.String, 300),
        new CustomFieldDescriptor("drivers_licence", QuadeDor.account_manager_run.Properties.Resources.PersonDriversLicence, FieldDBTypes.String, 120),
        new CustomFieldDescriptor("person", QuadeDor.account_manager_run.Properties.Resources.PersonVisitorPerson, FieldDBTypes.String, 50),
        new CustomFieldDescriptor("visit_purpose", QuadeDor.account_manager_run.Properties.Resources.PersonVisitorPurpose, FieldDBTypes.String, 120),
        new CustomFieldDescriptor("visit_document", QuadeDor.account_manager_run.Properties.Resources.PersonVisitorDocument, FieldDBTypes.String, 255),
        new CustomFieldDescriptor("visit_birthplace", QuadeDor.account_manager_run.Properties.Resources.PersonVisitorBirthplace, FieldDBTypes.String, 120),
        new CustomFieldDescriptor("visit_reg", QuadeDor.account_manager_run.Properties.Resources.PersonVisitorAddress, FieldDBTypes.String, 120),
        new CustomFieldDescriptor("department", QuadeDor.account_manager_run.Properties.Resources.PersonVisitorDepartment, FieldDBTypes.String, 255),
        new CustomFieldDescriptor("whence", QuadeDor.account_manager_run.Properties.Resources.PersonVisitorFrom, FieldDBTypes.String, 60)
      };

      _standartPersonFieldsDefCategory = new Dictionary<
        CustomFieldDescriptor, string>();
      // Assigns a category by list index; for example index 23 (auto_number) falls in 22–24 and
      // gets DefCategoryAuto, while index 4, the PIN code descriptor, gets DefCategoryPerson.
      for (int i = 0; i < _stdPersonFieldDescriptors.Count; i++)
      {
        string defCategory;
        // Ranges are tested in order and the first hit wins.
        if (0 <= i && i <= 2)
        {
          defCategory = QuadeDor.account_manager_run.Properties.Resources.DefCategoryFIO;
        }
        else if (3 <= i && i <= 21)
        {
          defCategory = QuadeDor.account_manager_run.Properties.Resources.DefCategoryPerson;
        }
        else if (22 <= i && i <= 24)
        {
          defCategory = QuadeDor.account_manager_run.Properties.Resources.DefCategoryAuto;
        }
        else if (25 <= i && i <= 33)
        {
          defCategory = QuadeDor.account_manager_run.Properties.Resources.DefCategoryVisitor;
        }
        else
        {
          // An index outside every range gets no map entry, so
          // TryGetStandartPersonFieldDefCategory would return false for that descriptor.
          continue;
        }

        // Indexer assignment rather than Add, so a key seen twice overwrites its category instead
        // of throwing.
        _standartPersonFieldsDefCategory[
          _stdPersonFieldDescriptors[i]] = defCategory;
      }
      
      _croppedStdPersonFieldDescriptors =
        new List<CustomFieldDescriptor>(_stdPersonFieldDescriptors);
      // Drops the three name fields from the copy only; the original list keeps all its entries.
      _croppedStdPersonFieldDescriptors.RemoveRange(0, 3);
    }

    /// <summary> Составить строку с параметрами подключения к БД по параметрам сообщения.</summary>
    /// <param name="message">DRAREREX сообщение.</param>
    /// <returns>Готовая строка или пустая строка, если сообщение содержит не все параметры.</returns>
    internal static string GetConnectionString(Msg message)
    {
      // Every early return gives an empty string, so an empty result covers a missing, empty,
      // undecryptable or malformed db_data alike.
      if (!message.ContainsParam("db_data")) return String.Empty;

      string s = message.GetParam("db_data");
      if (String.IsNullOrEmpty(s)) return String.Empty;

      // Both GUIDs are passed to every TryDecryptString call below as the decryption inputs for
      // this message.
      Guid guid = message.GetParamAsGuid("guid");
      Guid dsGuid = message.GetParamAsGuid("ds_guid");

      // "host=localhost;database=name_db;"
      string dbData;
      // A failed decryption or an empty decrypted text ends the method here.
      if (!DBUtils.TryDecryptString(dsGuid, guid, s, out dbData) || String.IsNullOrEmpty(dbData))
        return String.Empty;

      // The pattern must cover the whole text as one or more name=value pairs, the last ';'
      // optional; each pair adds one capture to the param, name and value groups, so index i in
      // each refers to the same pair. "Data Source=(local);Initial Catalog=db" gives two captures;
      // a value may contain '=' but a name may not.
      var dbDataMatch = DB_PARAM_REGEX.Match(dbData);
      if (!dbDataMatch.Success) return String.Empty;

      // если не задан, то авторизация NT, иначе SQL server :
      string dbLogin = String.Empty;
      string dbPass = String.Empty;
      // Message credentials override those in db_data only when both login and password are
      // non-blank; if either is blank, neither is decrypted and db_data keeps its own pair.
      string sdbLogin = message.GetParam("db_login");
      string sdbPassword = message.GetParam("db_pass");
      if (!String.IsNullOrWhiteSpace(sdbLogin) && !String.IsNullOrWhiteSpace(sdbPassword))
      {
        // The return values are not used; whatever lands in dbLogin and dbPass takes effect only
        // if it is non-blank, per the checks below.
        DBUtils.TryDecryptString(dsGuid, guid, sdbLogin, out dbLogin);
        DBUtils.TryDecryptString(dsGuid, guid, sdbPassword, out dbPass);
      }

      // Record whether db_data already names the credentials, so they are replaced in place rather
      // than appended a second time.
      bool hasUserId = false;
      bool hasPassword = false;
      System.Text.StringBuilder sbConnectionString = new System.Text.StringBuilder();
      for (int i = 0; i < dbDataMatch.Groups["param"].Captures.Count; ++i)
      {
        string paramValue = dbDataMatch.Groups["value"].Captures[i].Value;
        // Names are compared in lower case, so "USER ID" and "User Id" reach the same case, but
        // the name is written back with its original spelling.
        switch (dbDataMatch.Groups["name"].Captures[i].Value.ToLower())
        {
          case "data source":
            // Only the literal "(local)" is replaced by db_slave_name; with db_slave_name "SRV",
            // "(local)\INST" becomes "SRV\INST", and any other host passes through unchanged.
            paramValue = paramValue.Replace(
              "(local)", message.GetParam("db_slave_name"));
            break;
          case "user id":
            hasUserId = true;
            paramValue = String.IsNullOrWhiteSpace(dbLogin) ?
              paramValue : dbLogin;
            break;
          case "password":
            hasPassword = true;
            paramValue = String.IsNullOrWhiteSpace(dbPass) ?
              paramValue : dbPass;
            break;
          default:
            break;
        }
        // Every pair, including unknown names, is re-emitted with a trailing ';', so the output
        // keeps the order of db_data.
        sbConnectionString.AppendFormat("{0}={1};",
          dbDataMatch.Groups["name"].Captures[i].Value, paramValue);
      }

      // Credentials absent from db_data are appended at the end; db_data "Data Source=SRV;Initial
      // Catalog=db" with decrypted login "u" and password "p" yields "Data Source=SRV;Initial
      // Catalog=db;User ID=u;Password=p;".
      if (!hasUserId && !String.IsNullOrWhiteSpace(dbLogin))
      {
        sbConnectionString.AppendFormat("User ID={0};", dbLogin);
      }
      if (!hasPassword && !String.IsNullOrWhiteSpace(dbPass))
      {
        sbConnectionString.AppendFormat("Password={0};", dbPass);
      }

      return sbConnectionString.ToString();
    }

    /// <summary> Разобрать строку в GUID. </summary>
    /// <param name="strValue">Строковое представление GUID.</param>
    /// <returns>Гуид или Guid.Empty в случае неудачи.</returns>
    internal static Guid ParseGuid(string strValue)
    {
      Guid guid = Guid.Empty;
      // Null or any text that Guid.TryParse rejects yields Guid.Empty.
      return Guid.TryParse(strValue, out guid) ? guid : Guid.Empty;
    }

    /// <summary> Разобрать строку в целое число. </summary>
    /// <param name="strValue">Строковое представление целого числа.</param>
    /// <param name="def">Значение, возвращаемое в случае неудачного разбора строки.</param>
    /// <returns>Целое число или def, если не удалось разобрать строку лцелое число.</returns>
    internal static int ParseInt(string strValue, int def = 0)
    {
      int result;
      // Null, empty or non-integer text, and numbers outside the Int32 range such as "3000000000",
      // return def.
      return !String.IsNullOrEmpty(strValue) && Int32.TryParse(strValue, out result) ? result : def;
    }

    /// <summary> Разобрать строку в DateTime. </summary>
    /// <param name="strValue">Строковое представление DateTime.</param>
    /// <returns>Дата и время или минимальную дату и время в случае неудачного разбора.</returns>
    internal static DateTime ParseFixedPersonDate(string strValue)
    {
      DateTime dtResult;
      // Requires two-digit day, month, hour, minute and second and a four-digit year, e.g.
      // "05.03.2021 07:08:09"; "5.3.2021 7:08:09" fails and gives DateTime.MinValue. A null
      // provider means the current culture is used.
      return !String.IsNullOrEmpty(strValue) && DateTime.TryParseExact(
        strValue, "dd.MM.yyyy HH:mm:ss", null, DateTimeStyles.None, out dtResult) ? dtResult : DateTime.MinValue;
    }

    /// <summary> Разобрать строку в DateTime. </summary>
    /// <param name="strValue">Строковое представление DateTime.</param>
    /// <returns>Время или минимальное время в случае неудачного разбора.</returns>
    internal static DateTime ParseTime(string strValue)
    {
      DateTime dtResult;
      // Parses only a time of day, e.g. "07:08:09"; the date part of the result is the current
      // date, and failure gives DateTime.MinValue.
      return !String.IsNullOrEmpty(strValue) && DateTime.TryParseExact(
        strValue, "HH:mm:ss", null, DateTimeStyles.None, out dtResult) ? dtResult : DateTime.MinValue;
    }

    /// <summary> Разобрать строку в DateTime, использующуются форматы строчкового представления для БД. </summary>
    /// <param name="strValue">Строковое представление DateTime.</param>
    /// <param name="defIsNow">Если true, то возвращать текущие дату и время в случае неудачного разбора.</param>
    /// <returns>Дата и время или минимальную дату и время / текущие время в случае неудачного разбора.</returns>
    internal static DateTime ParseDate(string strValue, bool defIsNow = false)
    {
      DateTime dtResult;
      // Tries each DB_PARSE_FORMATS entry in turn, so "5-3-21 7:8:9" matches the two-digit-year
      // date-time format. On failure the result is DateTime.Now when defIsNow is true, otherwise
      // DateTime.MinValue.
      return !String.IsNullOrEmpty(strValue) && DateTime.TryParseExact(
        strValue, DB_PARSE_FORMATS, null, DateTimeStyles.None, out dtResult) ? dtResult : defIsNow ? DateTime.Now : DateTime.MinValue;
    }

    /// <summary> Выдрать GUID из DRAREREX сообщения. </summary>
    /// <param name="message">DRAREREX сообщение.</param>
    /// <param name="guidParam">Имя параметра, содержащим GUID.</param>
    /// <returns>Гуид или Guid.Empty в случае неудачи.</returns>
    internal static Guid GetGuidFromMessage(Msg message, string guidParam = "guid")
    {
      // A missing parameter and an unparsable one both give Guid.Empty; the default name is the
      // same "guid" parameter that GetConnectionString reads.
      return !message.ContainsParam(guidParam) ? Guid.Empty : ParseGuid(message.GetParam(guidParam));
    }

    /// <summary>
    /// Returns false, with defCategory set to null, for a descriptor that has no entry in the
    /// category map.
    /// </summary>
    internal static bool TryGetStandartPersonFieldDefCategory(
      CustomFieldDescriptor fieldDescriptor, out string defCategory)
    {
      return _standartPersonFieldsDefCategory.
        TryGetValue(fieldDescriptor, out defCategory);
    }

    /// <summary>
    /// Returns the shared static list itself, holding all 32 standard fields in catalogue order.
    /// </summary>
    internal static IEnumerable<CustomFieldDescriptor>
      GetStdPersonFieldDescriptors()
    {
      return _stdPersonFieldDescriptors;
    }

    /// <summary>
    /// Same shared list minus name, surname and patronymic, 29 fields in all.
    /// </summary>
    internal static IEnumerable<CustomFieldDescriptor>
      GetCroppedStdPersonFieldDescriptors()
    {
      return _croppedStdPersonFieldDescriptors;
    }

    /// <summary>
    /// Reads custom_param{i}_title, _name and _type for i from 0 to custom_params minus one; a
    /// count of zero or less gives an empty list. Entries whose type or marked title cannot be used
    /// are skipped rather than failing the call, so the result may be shorter than the count.
    /// </summary>
    internal static IEnumerable<CustomFieldDescriptor> GetCustomFieldDescriptors(Msg msg)
    {
      int customParamsCount = msg.GetParamAsInt32("custom_params"); 
      var customFieldDescriptors = new List<CustomFieldDescriptor>();

      for (int i = 0; i < customParamsCount; ++i)
      {
        string paramTitle = msg.GetParam(String.Format("custom_param{0}_title", i));
        // The title is matched before the type is checked; a plain title such as "Shoe size" does
        // not match and is handled by the final else branch.
        var customParamMatch = _customPersonFieldRegex.Match(paramTitle);

        string pName = msg.GetParam(String.Format("custom_param{0}_name", i));
        string pType = msg.GetParam(String.Format("custom_param{0}_type", i));

        FieldDBTypes eType;
        // Maps the SQL type name to FieldDBTypes; only DATETIME is accepted in both cases, other
        // names must be upper case, and a name such as "VARCHAR" or "int" skips the entry.
        switch (pType)
        {
          case "BIT":
            eType = FieldDBTypes.Boolean;
            break;

          case "INTEGER":
          case "SMALLINT":
            eType = FieldDBTypes.Integer;
            break;

          case "datetime":
          case "DATETIME":
            eType = FieldDBTypes.DateTime;
            break;

          case "CHAR":
          case "TEXT":
            eType = FieldDBTypes.String;
            break;

          default:
            System.Diagnostics.Trace.WriteLine(String.Format(
              "am_run: Unknown person custom field type '{0}'", pType));
            continue; // Неизвестный тип, не добавляем в список.
        }

        // A marked title selects a special descriptor; its name group is passed in place of the
        // raw title, and its title group carries the settings for that kind.
        if (customParamMatch.Success)
        {
          string exType = customParamMatch.Groups[CUSTOM_FIELD_REGEX_EX_TYPE].Value;
          switch (exType)
          {
            // C and CT take the '|'-separated option list, e.g. "Red|Green" gives two options;
            // empty options are kept.
            case "C":
              customFieldDescriptors.Add(new PersonFieldComboDescriptor(
                pName, customParamMatch.Groups[CUSTOM_FIELD_REGEX_NAME].Value, eType,
                customParamMatch.Groups[CUSTOM_FIELD_REGEX_TITLE].Value.Split('|')));
              break;

            case "CT":
              customFieldDescriptors.Add(new PersonFieldComboTextDescriptor(
                pName, customParamMatch.Groups[CUSTOM_FIELD_REGEX_NAME].Value, eType,
                customParamMatch.Groups[CUSTOM_FIELD_REGEX_TITLE].Value.Split('|')));
              break;

            case "CCI":
              // Splits on '|', drops empty parts and parts not shaped like value(EVENT), then maps
              // value to event; "Issued(ISSUE)|Lost(LOSS)" gives two entries, and a repeated value
              // makes ToDictionary throw ArgumentException.
              var values = customParamMatch.Groups[CUSTOM_FIELD_REGEX_TITLE].Value
                .Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => _cciValueToEventRegex.Match(p))
                .Where(cciMatch => cciMatch.Success).ToDictionary(
                  cciMatch => cciMatch.Groups[CCI_FIELD_REGEX_VALUE].Value,
                  cciMatch => cciMatch.Groups[CCI_FIELD_REGEX_EVENT].Value);

              // With no valid option the field is left out of the result.
              if (values.Count == 0) continue;

              customFieldDescriptors.Add(new PersonFieldComboCardIssuingDescriptor(
                pName, customParamMatch.Groups[CUSTOM_FIELD_REGEX_NAME].Value, eType, values));

              break;

            case "S":
              // Expects exactly "min|max", e.g. "1|10" gives the range 1 to 10; any other shape or
              // a non-integer part falls back to the whole Int32 range.
              string[] parts = customParamMatch.Groups[CUSTOM_FIELD_REGEX_TITLE].Value.Split('|');
              int minValue, maxValue;
              if (parts.Length != 2 || !Int32.TryParse(parts[0], out minValue) ||
                !Int32.TryParse(parts[1], out maxValue))
              {
                minValue = Int32.MinValue;
                maxValue = Int32.MaxValue;
              }
              customFieldDescriptors.Add(new PersonFieldSpinDescriptor(
                pName, customParamMatch.Groups[CUSTOM_FIELD_REGEX_NAME].Value, eType,
                minValue, maxValue));
              break;

            case "U":
              customFieldDescriptors.Add(new PersonFieldExtentionDescriptor(
                pName, customParamMatch.Groups[CUSTOM_FIELD_REGEX_NAME].Value, eType,
                customParamMatch.Groups[CUSTOM_FIELD_REGEX_TITLE].Value));
              break;

            case "UT":
              // The UT title must satisfy _uniqueTextTitleRegex or the field is skipped; "MA|ab+c"
              // gives MaskAlways with pattern "ab+c", while "abc" gives NoMask.
              var match = _uniqueTextTitleRegex.Match(
                customParamMatch.Groups[CUSTOM_FIELD_REGEX_TITLE].Value);
              if (!match.Success) continue;

              StorageObjects.MaskModes maskingModeEnabled =
                StorageObjects.MaskModes.NoMask;
              // Captures.Count is 1 only when the optional prefix was present; exType is reused
              // here to hold the modifier text.
              if (match.Groups[CUSTOM_FIELD_REGEX_MODIFIER].Captures.Count == 1)
              {
                exType = match.Groups[CUSTOM_FIELD_REGEX_MODIFIER].Value;
                switch (exType)
                {
                  case "MA":
                    maskingModeEnabled =
                      StorageObjects.MaskModes.MaskAlways;
                    break;
                  case "MR":
                    maskingModeEnabled =
                      StorageObjects.MaskModes.MaskReading;
                    break;
                  default:
                    break;
                }
              }

              customFieldDescriptors.Add(new PersonFieldUniqueTextPatternDescriptor(
                pName, customParamMatch.Groups[CUSTOM_FIELD_REGEX_NAME].Value, eType,
                match.Groups[CUSTOM_FIELD_REGEX_PATTERN].Value, maskingModeEnabled));
              break;

            case "UTS":
              // UTS passes neither the field type nor any title settings.
              customFieldDescriptors.Add(new PersonFieldUniqueTextDescriptor(
                pName, customParamMatch.Groups[CUSTOM_FIELD_REGEX_NAME].Value));
              break;

            case "TC":
              // The literal title "EMPTY" stands for no source values; anything else is split on
              // '|'.
              string[] sourceValues =
                (customParamMatch.Groups[CUSTOM_FIELD_REGEX_TITLE].Value != "EMPTY") ?
                customParamMatch.Groups[CUSTOM_FIELD_REGEX_TITLE].Value.Split('|') : new string[0];

              customFieldDescriptors.Add(new PersonFieldCashedTextDescriptor(pName,
                customParamMatch.Groups[CUSTOM_FIELD_REGEX_NAME].Value, eType, sourceValues));
              break;

            case "TL":
              byte maxLength;
              // A non-numeric title or one above 255 makes TryParse fail and leaves maxLength at
              // 0.
              byte.TryParse(customParamMatch.Groups[CUSTOM_FIELD_REGEX_TITLE].Value, out maxLength);

              customFieldDescriptors.Add(new PersonFieldLimitedTextDescriptor(pName,
                customParamMatch.Groups[CUSTOM_FIELD_REGEX_NAME].Value, eType, maxLength));
              break;

            case "RO":
              // The title group is passed on whole as a single string.
              customFieldDescriptors.Add(new PersonFieldReadonlyDescriptor(
                pName, customParamMatch.Groups[CUSTOM_FIELD_REGEX_NAME].Value, eType,
                customParamMatch.Groups[CUSTOM_FIELD_REGEX_TITLE].Value));
              break;

            // An unrecognised type marker adds nothing, so that entry is dropped without a trace
            // message.
            default:
              break;
          }
        }
        else if (pType != "TEXT")
        {
          // Unmarked titles become plain descriptors with the raw title, except TEXT fields, which
          // are left out; a CHAR field with a plain title is still added.
          customFieldDescriptors.Add(new CustomFieldDescriptor(
            pName, paramTitle, eType));
        }
      }

      return customFieldDescriptors;
    }
  }
}

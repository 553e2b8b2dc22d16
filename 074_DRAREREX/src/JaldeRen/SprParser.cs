/*
 * Keeps an in-memory copy of the access configuration (time zones, access levels, departments,
 * users, holidays and custom identifiers) in one process-wide instance. Init creates that instance
 * with empty stores, the other static Init methods configure it, and Get hands it out.
 * ParseSPRConfig and ParseCustomIdentifiers fill the stores from a full configuration message.
 * OnDynamic then applies single changes by action name. Each change swaps the stored object and
 * raises a typed event carrying the old and new values, so subscribers can see what changed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DRAREREX.Misc;

namespace JaldeRen {
	internal class SprParser {
		/// <summary>
		/// Passed into User.TryParse for card handling; set through InitCardTransform.
		/// </summary>
		internal delegate User.Card CardTransformFunc(User.Card source);

		/// <summary>
		/// Runs on each freshly parsed user before it is stored, both during full config parsing
		/// and on SETUP_PERSON.
		/// </summary>
		internal delegate void UserPostParseFunc(User source);

		/// <summary>
		/// Replaced on every Init call; Get returns null until the first one.
		/// </summary>
		private static SprParser _instance;

		/// <summary>
		/// Level ids equal to these two values are always skipped by GetLevels and GetAccessPoints.
		/// </summary>
		internal const int NEVER = -2;
		internal const int ALWAYS = -1;

		internal FixedParamsDataInfo UserDataInfo { get; private set; }
		internal FixedParamsDataInfo DepartmentDataInfo { get; private set; }
		internal ExtendedParamsDataInfo TimeZoneDataInfo { get; private set; }
		internal ExtendedParamsDataInfo AccessLevelDataInfo { get; private set; }

		internal IEnumerable<KeyValuePair<int, string>> ExtUserParamsForFullCfg { get { return _extUserParamsForFullCfg; } }
		internal IEnumerable<string> ExtUserParamsForDynamic { get { return _extUserParamsForDynamic; } }
		internal IEnumerable<KeyValuePair<int, string>> ExtDepParams { get { return _extDepParams; } }
		internal IEnumerable<KeyValuePair<int, string>> ExtTimeZoneParams { get { return _extTimeZoneParams; } }
		internal IEnumerable<KeyValuePair<int, string>> ExtLevelParams { get { return _extLevelParams; } }

		internal event EventHandler<DynamicArgs<User>> OnUserDynamic;
		internal event EventHandler<DynamicArgs<Level>> OnLevelDynamic;
		internal event EventHandler<DynamicArgs<Timezone>> OnTimeZoneDynamic;
		internal event EventHandler<DynamicArgs<List<DateTime>>> OnHolidaysDynamic;
		internal event EventHandler<DynamicArgs<Department>> OnDepartmentDynamic;
		internal event EventHandler<DynamicArgs<CustomIdentifier>> OnIdentifierDynamic;
		internal event EventHandler<ChangeAreaIDArgs> OnUserAreaIDChanged;
		internal event EventHandler<BulkDynamicArgs<User>> OnUsersLevelsChanged;

		/// <summary>
		/// Keyed by level number; filled by full config parsing and changed by SETUP_LEVEL and
		/// SETUP_DELLEVEL.
		/// </summary>
		internal ConcurrentDictionary<int, Level> IntellectLevels { get; private set; }
		/// <summary>
		/// Keyed by the user Id string, which is also the person_id value used to remove a user or
		/// change their area.
		/// </summary>
		internal ConcurrentDictionary<string, User> IntellectUsers { get; private set; }
		internal ConcurrentDictionary<int, Timezone> IntellectTimeZones { get; private set; }
		internal ConcurrentDictionary<string, Department> IntellectDepartments { get; private set; }
		/// <summary>
		/// Removal builds its key with CII_TYPE_ID_FMT while insertion uses TypeIDKey, so the two
		/// must yield the same string for a removal to find its entry.
		/// </summary>
		internal ConcurrentDictionary<string, CustomIdentifier> CustomIdentifiers { get; private set; }

		/// <summary>
		/// Replaced by a new list on SETUP_HOLIDAY but cleared in place by ParseSPRConfig, which
		/// also empties any list a subscriber kept from an earlier event.
		/// </summary>
		internal List<DateTime> IntellectHolidays { get; private set; }

		/// <summary>
		/// Day-first formats tried in turn by both holiday parsers; a value matching none of them
		/// is dropped.
		/// </summary>
		private readonly string[] _dtFormats = new[] { "dd-MM-yyyy", "dd-MM-yy", "dd-MM-yyyy HH:mm:ss", "dd.MM.yyyy", "dd.MM.yy" };

		// Data config

		private IReadOnlyDictionary<int, string> _extUserParamsForFullCfg;
		/// <summary>
		/// Falls back to the values of the full-config user map when Init receives no list.
		/// </summary>
		private IReadOnlyList<string> _extUserParamsForDynamic;
		private IReadOnlyDictionary<int, string> _extDepParams;
		private IReadOnlyDictionary<int, string> _extTimeZoneParams;
		private IReadOnlyDictionary<int, string> _extLevelParams;

		private CardTransformFunc _cardTransformFunc;
		private UserPostParseFunc _userPostParseFunc;
		/// <summary>
		/// Passed to Level parsing; null until InitReaderTypes is called.
		/// </summary>
		private IReadOnlyList<string> _readerTypes;

		internal enum BulkModes {
			/// <summary>
			/// Обрабатывать по одной записи
			/// </summary>
			Single,

			/// <summary>
			/// Обрабатывать пачками
			/// </summary>
			Pack,

			/// <summary>
			/// Не обрабатывать вообще
			/// </summary>
			Ignore
		}

		/// <summary>
		/// Chooses how users rewritten by a department level update are announced; Single unless
		/// InitUsersBulkMode sets another mode.
		/// </summary>
		private BulkModes _usersBulkMode;

		/// <summary>
		/// Example: type "A" and id "7" give the key "A|7".
		/// </summary>
		internal static readonly string CII_TYPE_ID_FMT = "{0}|{1}";

		/// <summary>
		/// Dispatches on the runtime type of whichever argument is non-null, so a removal with a
		/// null new value still reaches the right event. An old User is marked with SetOld just
		/// before its event, and only when a handler is attached.
		/// </summary>
		private void onNeedDynamicEvent<T>(T objOld, T objNew, bool isRemoving = false) {
			if (objOld == null && objNew == null) {
				return;
			}

			if (objOld is User || objNew is User) {
				if (OnUserDynamic != null) {
					if (objOld != null) {
						(objOld as User).SetOld();
					}

					OnUserDynamic(this, new DynamicArgs<User>(objOld as User, objNew as User));
				}
			}

			if (objOld is Timezone || objNew is Timezone) {
				if (OnTimeZoneDynamic != null) {
					OnTimeZoneDynamic(this, new DynamicArgs<Timezone>(objOld as Timezone, objNew as Timezone));
				}
			}

			if (objOld is Level || objNew is Level) {
				if (OnLevelDynamic != null) {
					OnLevelDynamic(this, new DynamicArgs<Level>(objOld as Level, objNew as Level));
				}
			}

			if (objOld is List<DateTime> || objNew is List<DateTime>) {
				if (OnHolidaysDynamic != null) {
					OnHolidaysDynamic(this, new DynamicArgs<List<DateTime>>(objOld as List<DateTime>, objNew as List<DateTime>));
				}
			}

			if (objOld is Department || objNew is Department) {
				if (OnDepartmentDynamic != null) {
					OnDepartmentDynamic(this, new DynamicArgs<Department>(objOld as Department, objNew as Department));
				}
			}

			if (objOld is CustomIdentifier || objNew is CustomIdentifier) {
				if (OnIdentifierDynamic != null) {
					OnIdentifierDynamic(this, new DynamicArgs<CustomIdentifier>(objOld as CustomIdentifier, objNew as CustomIdentifier));
				}
			}
		}

		private void processCIIDynamicMessage(Msg message, bool remove) {
			// Both parameters are required; a message missing either is ignored, for removal as
			// well as update.
			var objTypeDiscriminator = message.GetParam("objtype");
			var objID = message.GetParam("objid");

			if (string.IsNullOrWhiteSpace(objTypeDiscriminator) || string.IsNullOrWhiteSpace(objID)) {
				return;
			}

			if (remove) {
				CustomIdentifier removeCandidate;
				if (CustomIdentifiers.TryRemove(string.Format(CII_TYPE_ID_FMT, objTypeDiscriminator, objID), out removeCandidate)) {
					onNeedDynamicEvent(removeCandidate, (CustomIdentifier)null);
				}
			} else {
				string objType;
				IReadOnlyList<string> paramNames;

				// The prefix parameter gives the configured type and the parameter names used to
				// read the identifier from the message.
				if (!CustomIdentifier.TryParseTypeAndParamNames(message.GetParam("prefix"), out objType, out paramNames)) {
					return;
				}

				if (objType != objTypeDiscriminator) {
					return; // Сконфигурирован для этого типа, а пришли данные о другом. Игнорируем
				}

				var newCII = CustomIdentifier.Parse(message, paramNames);

				if (newCII != null) {
					CustomIdentifier oldCII;
					// The old value is read before the overwrite so the event can carry both; it
					// stays null for a new identifier.
					CustomIdentifiers.TryGetValue(newCII.TypeIDKey, out oldCII);

					CustomIdentifiers[newCII.TypeIDKey] = newCII;

					onNeedDynamicEvent(oldCII, newCII);
				}
			}

		}

		/// <summary>
		/// Applies one change named by message.Action. Returns true for every known action, even
		/// when the payload fails to parse or matches nothing stored; false only means the action
		/// is not handled here.
		/// </summary>
		internal bool OnDynamic(Msg message, SharpHandlers.IMessageSender coreSender) {
			switch (message.Action) {
				case "SETUP_LEVEL":
					Level level;

					if (Level.TryParse(message, _readerTypes, out level)) {
						Level oldLevel;

						// A missing old level leaves oldLevel null, so the event reports an
						// addition.
						IntellectLevels.TryGetValue(level.Number, out oldLevel);
						IntellectLevels[level.Number] = level;

						onNeedDynamicEvent(oldLevel, level);
					}
					break;

				case "SETUP_DELLEVEL":
					Level remLevel;

					if (IntellectLevels.TryRemove(message.GetParamAsInt32("level"), out remLevel)) {
						onNeedDynamicEvent(remLevel, (Level)null);
					}
					break;

				case "SETUP_PERSON":
					User user;

					// The message is passed by reference, so User.TryParse may replace it.
					if (User.TryParse(ref message, _cardTransformFunc, _extUserParamsForDynamic, out user)) {
						User oldUser;

						IntellectUsers.TryGetValue(user.Id, out oldUser);

						// The post-parse hook runs after the old user is fetched and before the
						// new one is stored, so the stored user and event handlers see its
						// changes.
						if (_userPostParseFunc != null) {
							_userPostParseFunc(user);
						}

						IntellectUsers[user.Id] = user;

						onNeedDynamicEvent(oldUser, user);
					}
					break;

				case "SETUP_DELPERSON":
					// With core_reassign present, only a value of 0 removes the user; any other
					// value leaves the store unchanged.
					if (message.ContainsParam("core_reassign")) {
						User remUser;

						if (message.GetParamAsInt32("core_reassign") == 0) {
							if (IntellectUsers.TryRemove(message.GetParam("person_id"), out remUser)) {
								onNeedDynamicEvent(remUser, (User)null);
							}
						}
					} else {
						// Without core_reassign the store is left as is and an IS_USER_REMOVED
						// request goes back to the message source; person_id 42 becomes the
						// parameter "person_id<42>". USER_REMOVED is the other case here that
						// removes a user.
						var counterMessage = new Msg(message.SourceType, message.SourceId, "IS_USER_REMOVED", string.Format("{0}<{1}>", "person_id", message.GetParamAsInt32("person_id")));
						coreSender.SendMsg(ref counterMessage);
					}

					break;

				case "USER_REMOVED":
					User _remUser;

					if (IntellectUsers.TryRemove(message.GetParam("person_id"), out _remUser)) {
						onNeedDynamicEvent(_remUser, (User)null);
					}
					break;

				case "SETUP_TIMEZONE":
					Timezone timeZone;

					if (Timezone.TryParse(message, out timeZone)) {
						Timezone oldzone;

						IntellectTimeZones.TryGetValue(timeZone.Number, out oldzone);
						IntellectTimeZones[timeZone.Number] = timeZone;

						onNeedDynamicEvent(oldzone, timeZone);
					}
					break;

				case "SETUP_DELTIMEZONE":
					Timezone remTimeZone;

					if (IntellectTimeZones.TryRemove(message.GetParamAsInt32("time_zone"), out remTimeZone)) {
						onNeedDynamicEvent(remTimeZone, (Timezone)null);
					}
					break;

				case "SETUP_HOLIDAY":
					// The whole list is swapped for a new one, so the old list passed to the event
					// is not altered.
					var oldHolidays = IntellectHolidays;
					IntellectHolidays = parseHolidays(message);

					onNeedDynamicEvent(oldHolidays, IntellectHolidays);
					break;

				case "PERSON_CHANGE_AREA":
					User person;

					// Unknown person_id values are ignored. A known user is changed in place
					// rather than replaced, so the event gets the previous area id separately.
					if (IntellectUsers.TryGetValue(message.GetParam("person_id"), out person)) {
						var oldAreaID = person.AreaID;
						var newAreaID = message.GetParam("area_id");

						person.AreaID = newAreaID;

						if (OnUserAreaIDChanged != null) {
							OnUserAreaIDChanged(this, new ChangeAreaIDArgs(person, oldAreaID));
						}
					}
					break;

				case "SETUP_DEPARTMENT":
					Department department;

					if (Department.TryParse(message, out department)) {
						Department oldDepartment;

						IntellectDepartments.TryGetValue(department.Id, out oldDepartment);

						// Users who inherit levels from this department are rewritten only for an
						// update that reports changed levels, and their events fire before the
						// department event.
						if (message.ContainsParam("core_reassign")) {
							var action = message.GetParam("obj_action");
							var levelChanged = message.GetParam("levels_changed") == "1";

							if ((action == "update") && levelChanged) {
								changeInheritedUsersByDepatment(department);
							}
						}

						IntellectDepartments[department.Id] = department;

						onNeedDynamicEvent(oldDepartment, department);
					}
					break;

				case "SETUP_DELDEPARTMENT":
					Department remDep;

					if (IntellectDepartments.TryRemove(message.GetParam("department"), out remDep)) {
						onNeedDynamicEvent(remDep, (Department)null);
					}
					break;

				case "SETUP_CII":
					processCIIDynamicMessage(message, false);
					break;
				case "SETUP_DELCII":
					processCIIDynamicMessage(message, true);
					break;

				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Private, so instances come only from Init.
		/// </summary>
		private SprParser() {
			_usersBulkMode = BulkModes.Single;
		}

		/// <summary>
		/// Must run before Get and the other static Init methods. Each call builds a fresh instance
		/// with empty stores, which drops earlier data and event subscriptions; reader types reset
		/// to null and the time zone and level parameter maps to empty.
		/// </summary>
		internal static void Init(Dictionary<int, string> extUserParamsForFullCfg = null, Dictionary<int, string> extDepParams = null, List<string> extUserParamsForDynamic = null) {
			_instance = new SprParser();

			_instance.IntellectDepartments = new ConcurrentDictionary<string, Department>();
			_instance.IntellectTimeZones = new ConcurrentDictionary<int, Timezone>();
			_instance.IntellectLevels = new ConcurrentDictionary<int, Level>();
			_instance.IntellectUsers = new ConcurrentDictionary<string, User>();
			_instance.CustomIdentifiers = new ConcurrentDictionary<string, CustomIdentifier>();

			_instance.IntellectHolidays = new List<DateTime>();

			_instance._extUserParamsForFullCfg = extUserParamsForFullCfg ?? new Dictionary<int, string>();
			_instance._extDepParams = extDepParams ?? new Dictionary<int, string>();
			_instance._extUserParamsForDynamic = extUserParamsForDynamic ?? _instance._extUserParamsForFullCfg.Values.ToList();
			_instance._extTimeZoneParams = new Dictionary<int, string>();
			_instance._extLevelParams = new Dictionary<int, string>();

			_instance._readerTypes = null;
		}

		internal static void InitUsersBulkMode(BulkModes mode) {
			_instance._usersBulkMode = mode;
		}

		internal static void InitReaderTypes(params string[] types) {
			_instance._readerTypes = types.ToList();
		}

		internal static void InitTimeZoneExParams(Dictionary<int, string> extTimeZoneParams) {
			_instance._extTimeZoneParams = extTimeZoneParams ?? new Dictionary<int, string>();
		}

		internal static void InitAccessLevelExParams(Dictionary<int, string> extLevelParams) {
			_instance._extLevelParams = extLevelParams ?? new Dictionary<int, string>();
		}

		internal static void InitCardTransform(CardTransformFunc transformFunc) {
			// A null delegate throws ArgumentNullException instead of clearing the hook.
			_instance._cardTransformFunc = transformFunc ?? throw new ArgumentNullException("Delegate transformFunc cann`t be null");
		}

		internal static void InitUserPostParseFunc(UserPostParseFunc postParseFunc) {
			_instance._userPostParseFunc = postParseFunc ?? throw new ArgumentNullException("Delegate postParseFunc cann`t be null");
		}

		internal static SprParser Get() {
			return _instance;
		}

		/// <summary>
		/// Each data info property is replaced only when its parameter is present, so an absent
		/// section keeps its earlier info. All stores except CustomIdentifiers are then cleared and
		/// refilled in a fixed order. The five parameters are removed from the caller's message
		/// afterwards.
		/// </summary>
		internal void ParseSPRConfig(Msg fullMessage, string timeZonesParamName = "time_zones", string levelsParamName = "access_levels",
			string usersParamName = "accounts", string departmentsParamName = "departments", string holidaysParamName = "holidays") {
			if (fullMessage.ContainsParam(usersParamName)) {
				UserDataInfo = FixedParamsDataInfo.GetInfoFromMessage(fullMessage, usersParamName);
			}

			if (fullMessage.ContainsParam(departmentsParamName)) {
				DepartmentDataInfo = FixedParamsDataInfo.GetInfoFromMessage(fullMessage, departmentsParamName);
			}

			if (fullMessage.ContainsParam(timeZonesParamName)) {
				TimeZoneDataInfo = ExtendedParamsDataInfo.GetInfoFromMessage(fullMessage, timeZonesParamName);
			}

			if (fullMessage.ContainsParam(levelsParamName)) {
				AccessLevelDataInfo = ExtendedParamsDataInfo.GetInfoFromMessage(fullMessage, levelsParamName);
			}

			IntellectDepartments.Clear();
			IntellectTimeZones.Clear();
			IntellectLevels.Clear();
			IntellectUsers.Clear();
			IntellectHolidays.Clear();

			// Each parser treats a null or empty string as nothing to add.
			parseTimeZones(fullMessage.GetParam(timeZonesParamName));
			parseLevels(fullMessage.GetParam(levelsParamName));
			parseDepartments(fullMessage.GetParam(departmentsParamName));
			parsePersons(fullMessage.GetParam(usersParamName));
			parseHolidays(fullMessage.GetParam(holidaysParamName));

			fullMessage.RemoveParam(timeZonesParamName);
			fullMessage.RemoveParam(levelsParamName);
			fullMessage.RemoveParam(departmentsParamName);
			fullMessage.RemoveParam(usersParamName);
			fullMessage.RemoveParam(holidaysParamName);

			// Прошерстим память
			GC.Collect();
		}

		/// <summary>
		/// Clears once and then merges every named parameter, so identifiers of several types end
		/// up in the same store.
		/// </summary>
		internal void ParseCustomIdentifiers(Msg fullMessage, params string[] ciiDataParamNames) {
			CustomIdentifiers.Clear();

			ciiDataParamNames.ToList().ForEach(pn => parseCustomIdentifiers(fullMessage.GetParam(pn)));
		}

		private void parseTimeZones(string str) {
			if (!string.IsNullOrEmpty(str)) {
				// The parallel query partitions the split, but the loop body runs on the consuming
				// thread. Order is not kept, so among duplicate numbers TryAdd keeps whichever
				// arrives first.
				foreach (string zstr in str.Split(SeparatorConfig.SEPARATOR1).AsParallel()) {
					Timezone zone;

					if (Timezone.TryParse(zstr, out zone)) {
						IntellectTimeZones.TryAdd(zone.Number, zone);
					}
				}
			}
		}

		private void parseLevels(string str) {
			if (!string.IsNullOrEmpty(str)) {
				foreach (string lstr in str.Split(SeparatorConfig.SEPARATOR1).AsParallel()) {
					Level level;

					if (Level.TryParse(lstr, _readerTypes, out level)) {
						IntellectLevels.TryAdd(level.Number, level);
					}
				}
			}
		}

		private void parseDepartments(string str) {
			if (!string.IsNullOrEmpty(str)) {
				foreach (string dstr in str.Split(SeparatorConfig.SEPARATOR1).AsParallel()) {
					Department dep;

					if (Department.TryParse(dstr, out dep)) {
						IntellectDepartments.TryAdd(dep.Id, dep);
					}
				}
			}
		}

		/// <summary>
		/// Scans by index instead of splitting. With separator s, "AsB" gives "A" and lastPos 2;
		/// IndexOf then finds nothing, currentPos becomes 3 and "B" is read. A trailing separator
		/// ends the loop without an empty entry, while two adjacent separators pass an empty string
		/// to User.TryParse.
		/// </summary>
		private void parsePersons(string str) {
			if (string.IsNullOrEmpty(str)) {
				return;
			}

			int lastPos = 0;
			int currentPos;
			int user_len;

			while (lastPos < str.Length) {
				currentPos = str.IndexOf(SeparatorConfig.SEPARATOR1, lastPos);

				if (currentPos == -1) {
					if (lastPos < str.Length) {
						currentPos = str.Length;
					}
					else {
						return;
					}
				}

				user_len = currentPos - lastPos;

				var userString = str.Substring(lastPos, user_len);
				User user;

				lastPos = currentPos + 1;

				if (User.TryParse(userString, _cardTransformFunc, out user)) {
					if (_userPostParseFunc != null) {
						_userPostParseFunc(user);
					}

					// TryAdd keeps the first user with a given Id and ignores later ones.
					IntellectUsers.TryAdd(user.Id, user);
				}
			}
		}

		/// <summary>
		/// Reads day0, day1 and so on until the first missing index, so a gap ends the scan. A
		/// present but unparsable value is skipped without stopping it. The null format provider
		/// means the current culture.
		/// </summary>
		private List<DateTime> parseHolidays(Msg sprMessage) {
			var parsed = new List<DateTime>();

			for (int day_num = 0; sprMessage.ContainsParam($"day{day_num}"); day_num++) {
				DateTime date;

				if (DateTime.TryParseExact(sprMessage.GetParam($"day{day_num}"), _dtFormats, null, DateTimeStyles.None, out date)) {
					parsed.Add(date);
				}
			}

			return parsed;
		}

		private void parseHolidays(string str) {
			if (!string.IsNullOrEmpty(str)) {
				// Dates are appended in the order the parallel query yields them, which need not
				// match the string.
				foreach (string hstr in str.Split(SeparatorConfig.SEPARATOR1).AsParallel()) {
					DateTime date;

					if (DateTime.TryParseExact(hstr, _dtFormats, null, DateTimeStyles.None, out date)) {
						IntellectHolidays.Add(date);
					}
				}
			}
		}

		private void parseCustomIdentifiers(string str) {
			if (string.IsNullOrEmpty(str)) {
				return;
			}

			// Needs exactly one delimiter, giving a header with the type and parameter names and
			// then the instance data; any other shape is ignored.
			var allParts = str.Split(SeparatorConfig.CII_PARAM_NAMES_DELIM);

			if (allParts.Length != 2) {
				return;
			}

			var data = allParts[1];

			string objType;
			IReadOnlyList<string> paramNames;

			if (!CustomIdentifier.TryParseTypeAndParamNames(allParts[0], out objType, out paramNames)) {
				return;
			}

			foreach (string s in data.Split(SeparatorConfig.CII_INSTANCE_DELIM).AsParallel()) {
				var cii = CustomIdentifier.Parse(objType, paramNames, s);

				if (cii != null) {
					CustomIdentifiers.TryAdd(cii.TypeIDKey, cii);
				}
			}
		}

		/// <summary>
		/// Pairs each user of this department who holds any inherited level with the result of
		/// ChangeInheritedLevels. It stores the results, then announces them by bulk mode: one
		/// event per user, one bulk event with all pairs, or none.
		/// </summary>
		private void changeInheritedUsersByDepatment(Department actual) {
			var changedUsers = new List<Tuple<User, User>>();

			foreach (var user in IntellectUsers.Values.Where(u => (u.DepId == actual.Id) && u.Levels.Any(l => l.Inherited))) {
				changedUsers.Add(Tuple.Create(user, user.ChangeInheritedLevels(actual)));
			}

			// The pairs are gathered before anything is written, so a Pack event receives the
			// complete list.
			if (changedUsers.Count > 0) {
				changedUsers.ForEach(t => IntellectUsers[t.Item1.Id] = t.Item2);

				switch (_usersBulkMode) {
					case BulkModes.Ignore:
						break;

					case BulkModes.Pack:
						OnUsersLevelsChanged?.Invoke(this, new BulkDynamicArgs<User>(changedUsers));
						break;

					case BulkModes.Single:
						changedUsers.ForEach(t => onNeedDynamicEvent(t.Item1, t.Item2));
						break;
				}
			}
		}

		/// <summary>
		/// Lazy, so IntellectLevels is read only as the result is enumerated. A null user yields
		/// nothing. Level ids -1 and -2 are always skipped, inactive ones too when activeOnly is
		/// set, and ids missing from IntellectLevels are dropped silently.
		/// </summary>
		internal IEnumerable<Level> GetLevels(User user, bool activeOnly = true) {
			if (user != null) {
				foreach (var levelInfo in activeOnly ? user.Levels.Where(l => (l.Id != -1) && (l.Id != -2) && l.IsActive)
					: user.Levels.Where(l => (l.Id != -1) && (l.Id != -2))) {
					Level lvl;

					if (IntellectLevels.TryGetValue(levelInfo.Id, out lvl)) {
						yield return lvl;
					}
				}
			}
		}

		/// <summary>
		/// Uses the same filtering as GetLevels and flattens the access points of each matched
		/// level; a level id listed twice for the user yields its points twice.
		/// </summary>
		internal IEnumerable<Level.AccessPoint> GetAccessPoints(User user, bool activeOnly = true) {
			if (user != null) {
				foreach (var levelInfo in activeOnly ? user.Levels.Where(l => (l.Id != -1) && (l.Id != -2) && l.IsActive)
					: user.Levels.Where(l => (l.Id != -1) && (l.Id != -2))) {

					if (IntellectLevels.TryGetValue(levelInfo.Id, out Level lvl)) {
						foreach (var ap in lvl.AccessPoints) {
							yield return ap;
						}
					}
				}
			}
		}
	}
}

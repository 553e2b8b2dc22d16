/*
 * Converts the time zones, access levels and users held by SprParser into device records (time
 * schedules, access groups and user data) for the given device list. GenerateAll runs a full pass:
 * it converts access levels first, creating any time schedules they need along the way, then
 * converts users. Both steps share one association storage, which maps each source id to the
 * device id it received. The Try* methods convert one item against an existing storage and either
 * take an explicit device id or pick the lowest free one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpRunUtils;
using QuadeDor.suprema_run.Devices;
using QuadeDor.suprema_run.SDK.BioStar1.API;
using QuadeDor.suprema_run.SDK.Base.Data;
using QuadeDor.suprema_run.SprHelper.SprStorage;
using QuadeDor.suprema_run.SprHelper.SprStorage.Base;
using JaldeRen;
using SolveTra.Fingerprints.Intellect;

namespace QuadeDor.suprema_run.SprHelper
{
	static class Converter
	{
		/// <summary>
		/// Bit flags matched against each interval's Day mask in convertIntervals, so one interval
		/// can cover several days.
		/// </summary>
		enum Day
		{
			Monday = 1,
			Tuesday = 2,
			Wednesday = 4,
			Thursday = 8,
			Friday = 16,
			Saturday = 32,
			Sunday = 64,
			Holiday = 128
		}

		private const int BEGIN_TIME_SCHEDULE_ID = 1;
		private const int BEGIN_ACCESS_GROUP_ID = 1;
		private const uint BEGIN_USER_ID = 1;
		/// <summary>
		/// Number of access-group bytes packed into a user's 32-bit AccessGroupMask.
		/// </summary>
		private const int MAX_ACCESS_GROUPS_IN_USER = 4;

		/// <summary>
		/// The output dictionaries are created before the null check, so callers always get empty
		/// collections rather than null. Device ids are numbered 1, 2, 3 in order over valid items
		/// only; skipped items do not use up an id.
		/// </summary>
		public static void GenerateAll(List<SupremaDevice> deviceCollection, uint maxUsers, IEnumerable< IUserFilter > userFilterList, WriteDataOption writeDataOption, out Dictionary<int, BSTimeScheduleEx> timeZoneCollection, out Dictionary<int, BSAccessGroupEx> accessLevelCollection, out Dictionary<string, UserData> userCollection)
		{
			timeZoneCollection = new Dictionary<int, BSTimeScheduleEx>();
			accessLevelCollection = new Dictionary<int, BSAccessGroupEx>();
			userCollection = new Dictionary<string, UserData>();

			if (deviceCollection == null)
				return;

			// Access levels must be converted before users, because convertUserAccessLevels finds
			// each user's group ids through the associations added to this storage in the first
			// loop.
			var associationStorage = new MemoryAssociationStorage<int, int, uint>();
			List<Timezone> intellectTimeZoneCollection = SprParser.Get().IntellectTimeZones.Values.ToList();
			List<Level> intellectLevelCollection = SprParser.Get().IntellectLevels.Values.ToList();
			List<User> intellectUserCollection = SprParser.Get().IntellectUsers.Values.ToList();


			int i = 0;

			i = 0;
			foreach (var accessLevel in intellectLevelCollection)
			{
				// Caps the pass at 128 access groups, the same upper bound generateAccessGroupId
				// scans.
				if (i >= 128)
					break;

				if (!IsValidAccessLevel(accessLevel, deviceCollection))
					continue;
				
				Logging.Debug("converting access level {0} to device level {1}", accessLevel.Number, (i + 1));

				// timeZoneCollection is passed as newSchedules, so it fills only with the
				// schedules that the converted access levels actually reference.
				var accessGroup = convertAccessLevel(i + 1, accessLevel, deviceCollection, associationStorage, timeZoneCollection);
				accessLevelCollection.Add(accessLevel.Number, accessGroup);

				associationStorage.AddAccessLevelForIntellect(Association.Create<int, int>(accessLevel.Number, accessGroup.Id, InfoGenerator.GetForAccessLevel(accessLevel)));
				++i;
			}

			i = 0;
			foreach (var user in intellectUserCollection)
			{
				var fingerprints = getFingerprints(user);
				// The limit is checked after the fingerprint lookup, so the last lookup before
				// breaking is discarded.
				if (i >= maxUsers)
					break;

				if (!IsValidUser(user, fingerprints, deviceCollection, userFilterList))
					continue;

				Logging.Debug("converting user {0} {1} to device user {2}", user.Id, user.Name, (i + 1));

				var userData = convertUser((uint)(i + 1), user, fingerprints, writeDataOption, deviceCollection, associationStorage);
				userCollection.Add(user.Id, userData);

				associationStorage.AddUserForIntellect(Association.Create<string, uint>(user.Id, userData.Id, InfoGenerator.GetForUser(user)));
				++i;
			}
		}

		public static bool TryGenerateTimeSchedule(Timezone timeZone, List<SupremaDevice> deviceCollection, IAssociationStorage<int, int, uint> associationStorage, out BSTimeScheduleEx result)
		{
			// Picks the lowest free schedule id; if none is free it gets int.MaxValue, which the
			// overload below rejects.
			return TryGenerateTimeSchedule(generateTimeScheduleId(associationStorage), timeZone, deviceCollection, associationStorage, out result);
		}

		public static bool TryGenerateTimeSchedule(int timeScheduleId, Timezone timeZone, List<SupremaDevice> deviceCollection, IAssociationStorage<int, int, uint> associationStorage, out BSTimeScheduleEx result)
		{
			// int.MaxValue is the "no free id" value returned by generateTimeScheduleId.
			if (timeZone == null || deviceCollection == null || associationStorage == null || timeScheduleId == int.MaxValue)
			{
				result = default(BSTimeScheduleEx);
				return false;
			}

			result = convertTimeZone(timeScheduleId, timeZone);
			return true;
		}

		public static bool TryGenerateAccessGroup(Level accessLevel, List<SupremaDevice> deviceCollection, IAssociationStorage<int, int, uint> associationStorage, Dictionary<int, BSTimeScheduleEx> newSchedules, out BSAccessGroupEx result)
		{
			return TryGenerateAccessGroup(generateAccessGroupId(associationStorage), accessLevel, deviceCollection, associationStorage, newSchedules, out result);
		}

		public static bool TryGenerateAccessGroup(int accessGroupId, Level accessLevel, List<SupremaDevice> deviceCollection, IAssociationStorage<int, int, uint> associationStorage, Dictionary<int, BSTimeScheduleEx> newSchedules, out BSAccessGroupEx result)
		{
			// An access level with no access point on any listed device is refused rather than
			// turned into an empty group.
			if (accessLevel == null || deviceCollection == null || associationStorage == null || accessGroupId == int.MaxValue)
			{
				result = default(BSAccessGroupEx);
				return false;
			}

			if (!IsValidAccessLevel(accessLevel, deviceCollection))
			{
				result = default(BSAccessGroupEx);
				return false;
			}

			result = convertAccessLevel(accessGroupId, accessLevel, deviceCollection, associationStorage, newSchedules);
			return true;
		}

		public static bool TryGenerateUser(User user, IEnumerable<IUserFilter> userFilterList, WriteDataOption writeDataOption, List<SupremaDevice> deviceCollection, IAssociationStorage<int, int, uint> associationStorage, uint maxUserCount, out UserData result)
		{
			return TryGenerateUser(generateUserId(associationStorage, maxUserCount), user, userFilterList, writeDataOption, deviceCollection, associationStorage, out result);
		}

		public static bool TryGenerateUser(uint saUserId, User user, IEnumerable<IUserFilter> userFilterList, WriteDataOption writeDataOption, List<SupremaDevice> deviceCollection, IAssociationStorage<int, int, uint> associationStorage, out UserData result)
		{
			// uint.MaxValue is the "no free id" value from generateUserId; result is still set to
			// a new UserData so callers never see null.
			if (user == null || deviceCollection == null || associationStorage == null || saUserId == uint.MaxValue)
			{
				result = new UserData();
				return false;
			}

			var fingerprints = getFingerprints(user);
			if (!IsValidUser(user, fingerprints, deviceCollection, userFilterList))
			{
				result = new UserData();
				return false;
			}

			result = convertUser(saUserId, user, fingerprints, writeDataOption, deviceCollection, associationStorage);
			return true;
		}

		/// <summary>
		/// A user is valid only if every filter accepts it; an empty filter list accepts every
		/// user.
		/// </summary>
		public static bool IsValidUser(User user, string fingerprints, List<SupremaDevice> deviceColelction, IEnumerable<IUserFilter> userFilterList)
		{
			foreach (var pair in userFilterList)
				if (!pair.IsValid(user, fingerprints, deviceColelction))
					return false;

			return true;
		}

		public static bool IsValidAccessLevel(Level accessLevel, List<SupremaDevice> deviceCollection)
		{
			// True when at least one access point matches a device by both CoreType and CoreId.
			return accessLevel.AccessPoints.Any(x => IsValidAccessPoint(x, deviceCollection));
		}

		public static bool IsValidAccessPoint(Level.AccessPoint accessPoint, List<SupremaDevice> deviceCollection)
		{
			return deviceCollection.Exists(x => x.CoreType == accessPoint.Type && x.CoreId == accessPoint.Id);
		}


		private static string getFingerprints(User user)
		{
			string fingerprints = null;
			// Returns the stored value as is; an absent key gives an empty string.
			if (user.ExtendedParams.TryGetValue("suprema_fingerprints", out fingerprints))
				return fingerprints;

			return string.Empty;
		}

		private static int generateTimeScheduleId(IAssociationStorage<int, int, uint> associationStorage)
		{
			// Returns the lowest id from 1 to 128 that the storage has not yet assigned, so ids
			// freed earlier are reused first.
			for (int i = BEGIN_TIME_SCHEDULE_ID; i <= 128; ++i)
			{
				if (associationStorage.FindTimeZoneByDeviceIdForIntellect(i) == null)
					return i;
			}

			return int.MaxValue;
		}

		private static int generateAccessGroupId(IAssociationStorage<int, int, uint> associationStorage)
		{
			for (int i = BEGIN_ACCESS_GROUP_ID; i <= 128; ++i)
			{
				if (associationStorage.FindAccessLevelByDeviceIdForIntellect(i) == null)
					return i;
			}

			return int.MaxValue;
		}

		private static uint generateUserId(IAssociationStorage<int, int, uint> associationStorage, uint maxUserCount)
		{
			// Scans up to maxUserCount; if all ids from 1 to maxUserCount are taken, uint.MaxValue
			// is returned.
			for (uint i = BEGIN_USER_ID; i <= maxUserCount; ++i)
			{
				if (associationStorage.FindUserByDeviceIdForIntellect(i) == null)
					return i;
			}

			return uint.MaxValue;
		}

		private static BSTimeScheduleEx convertTimeZone(int timeScheduleId, Timezone timeZone)
		{
			BSTimeScheduleEx timeSchedule = default(BSTimeScheduleEx);

			timeSchedule.Id = timeScheduleId;
			timeSchedule.Name = string.Format("Time Zone {0}", timeZone.Number);

			// Nine time codes are allocated, but only indices 0 to 6 are filled below: Monday to
			// Saturday go to 1 to 6 and Sunday goes to 0.
			timeSchedule.TimeCode = new BSTimeCodeEx[9];

			convertIntervals(timeZone, ref timeSchedule, Day.Monday, 1);
			convertIntervals(timeZone, ref timeSchedule, Day.Tuesday, 2);
			convertIntervals(timeZone, ref timeSchedule, Day.Wednesday, 3);
			convertIntervals(timeZone, ref timeSchedule, Day.Thursday, 4);
			convertIntervals(timeZone, ref timeSchedule, Day.Friday, 5);
			convertIntervals(timeZone, ref timeSchedule, Day.Saturday, 6);
			convertIntervals(timeZone, ref timeSchedule, Day.Sunday, 0);

			timeSchedule.Holiday = new int[2];
			return timeSchedule;
		}

		private static void convertIntervals(Timezone timeZone, ref BSTimeScheduleEx timeSchedule, Day intellectDay, int supremaDay)
		{
			// At most five intervals per day; any further matching intervals are dropped by the
			// return below.
			timeSchedule.TimeCode[supremaDay].CodeElement = new BSTimeCodeElemEx[5];

			int supremaInterval = 0;
			for (int intellectInterval = 0; intellectInterval < timeZone.Intervals.Count; ++intellectInterval)
			{
				// An interval applies to a day when that day's bit is set in its Day mask, e.g.
				// Day 3 matches both Monday and Tuesday.
				if ((timeZone.Intervals[intellectInterval].Day & (int)intellectDay) == (int)intellectDay)
				{
					if (supremaInterval >= timeSchedule.TimeCode[supremaDay].CodeElement.Length)
						return;

					// Times become minutes since midnight, e.g. 08:30 gives 8*60+30 = 510.
					timeSchedule.TimeCode[supremaDay].CodeElement[supremaInterval].StartTime = (ushort)((timeZone.Intervals[intellectInterval].BeginTime.Hour * 60) + timeZone.Intervals[intellectInterval].BeginTime.Minute);
					timeSchedule.TimeCode[supremaDay].CodeElement[supremaInterval].EndTime = (ushort)((timeZone.Intervals[intellectInterval].EndTime.Hour * 60) + timeZone.Intervals[intellectInterval].EndTime.Minute);

					++supremaInterval;
				}
			}
		}

		private static BSAccessGroupEx convertAccessLevel(int accessGroupId, Level accessLevel, List<SupremaDevice> deviceCollection, IAssociationStorage<int, int, uint> associationStorage, Dictionary<int, BSTimeScheduleEx> newSchedules)
		{
			BSAccessGroupEx accessGroup = default(BSAccessGroupEx);
			if (deviceCollection == null || accessLevel == null)
				return accessGroup;

			accessGroup.Id = accessGroupId;
			accessGroup.Name = string.Format("Access Level {0}", accessLevel.Number);
			accessGroup.NumOfReaders = 0;
			// Readers and Schedules are parallel 32-slot arrays indexed by NumOfReaders.
			accessGroup.Readers = new uint[32];
			accessGroup.Schedules = new int[32];

			for (int i = 0; i < accessLevel.AccessPoints.Count; ++i)
			{
				Level.AccessPoint accessPoint = accessLevel.AccessPoints[i];

				// Stops at 31 used slots, since addAccessPoint can write two slots (device and
				// reader) for one access point.
				if (accessGroup.NumOfReaders + 1 >= 32)
					break;
				
				var device = deviceCollection.Find(x => x.CoreType == accessPoint.Type && x.CoreId == accessPoint.Id);
				if (device != null)
				{
					// Point time zone -2 maps to 253 and -1 maps to 254. These are the same values
					// convertUserAccessLevels uses for users marked IsNeverLevel and
					// IsAlwaysLevel.
					switch (accessPoint.TimeZone)
					{
					case -2:
						addAccessPoint(device, 253, ref accessGroup);
						break;
					case -1:
						addAccessPoint(device, 254, ref accessGroup);
						break;
					default:
						// Reuses a schedule that already has an association. Otherwise it looks
						// for one created earlier in this batch, and only then makes a new
						// schedule.
						var association = associationStorage.FindTimeZoneByIntellectIdForIntellect(accessPoint.TimeZone);
						if (association != null)
						{
							addAccessPoint(device, association.DeviceId, ref accessGroup);
						}
						else
						{
							Timezone timeZone = null;
							if (SprParser.Get().IntellectTimeZones.TryGetValue(accessPoint.TimeZone, out timeZone))
							{
								Logging.Info("timezone for intellect tz {0} does not exist, creating", accessPoint.TimeZone);

								BSTimeScheduleEx timeSchedule;
								if (newSchedules.TryGetValue(accessPoint.TimeZone, out timeSchedule))
								{
									Logging.Info("timezone for intellect tz {0} already scheduled for creating", accessPoint.TimeZone);
									addAccessPoint(device, timeSchedule.Id, ref accessGroup);
								}
								else if (TryGenerateTimeSchedule(timeZone, deviceCollection, associationStorage, out timeSchedule))
								{
									// The association is added straight away so that later access
									// points and levels referring to the same time zone find it
									// instead of making a duplicate.
									associationStorage.AddTimeZoneForIntellect(Association.Create<int, int>(accessPoint.TimeZone, timeSchedule.Id, InfoGenerator.GetForTimeZone(accessPoint.TimeZone)));
									newSchedules.Add(accessPoint.TimeZone, timeSchedule);
									addAccessPoint(device, timeSchedule.Id, ref accessGroup);
								}
								else
								{
									// When no schedule can be made, the access point is left out
									// of the group and the group is still returned.
									Logging.Warn("failed to create schedule for intellect tz {0}!", accessPoint.TimeZone);
								}
							}
							else
							{
								Logging.Warn("intellect tz {0} does not exist in parser!", accessPoint.TimeZone);
							}
						}
						break;
					}
				}
			}

			return accessGroup;
		}

		/// <summary>
		/// Adds the device itself and then its first SupremaReader child, if it has one. Both get
		/// the same schedule, so one access point can take up two slots.
		/// </summary>
		private static void addAccessPoint(SupremaDevice device, int timeZone, ref BSAccessGroupEx accessGroup)
		{
			accessGroup.Readers[accessGroup.NumOfReaders] = device.DeviceId;
			accessGroup.Schedules[accessGroup.NumOfReaders] = timeZone;
			++accessGroup.NumOfReaders;

			SupremaReader reader = device.FindFirstChild<SupremaReader>(x => true, false);
			if (reader != null && accessGroup.NumOfReaders < accessGroup.Readers.Length)
			{
				accessGroup.Readers[accessGroup.NumOfReaders] = reader.DeviceId;
				accessGroup.Schedules[accessGroup.NumOfReaders] = timeZone;
				++accessGroup.NumOfReaders;
			}
		}

		private static UserData convertUser(uint saUserId, User user, string fingerprints, WriteDataOption writeDataOption, List<SupremaDevice> deviceCollection, IAssociationStorage<int, int, uint> associationsStorage)
		{
			UserData userData = new UserData();
			if (user == null || deviceCollection == null)
				return userData;

			userData.Id = saUserId;
			userData.Name = user.Name;
			// Missing start and expiry dates become DateTime.MinValue and DateTime.MaxValue, so
			// the user has no time bound.
			userData.StartTime = user.Begin.HasValue ? user.Begin.Value : DateTime.MinValue;
			userData.ExpiryTime = user.Expired.HasValue ? user.Expired.Value : DateTime.MaxValue;

			if (writeDataOption == WriteDataOption.OnlyCard || writeDataOption == WriteDataOption.CardAndTemplates)
			{
				if (user.Cards.Count > 0)
				{
					byte facility;
					uint code;
					// Only the first card is written. A value that fails to parse, including a
					// facility above 255, leaves that field at 0.
					byte.TryParse(user.Cards[0].Facility, out facility);
					uint.TryParse(user.Cards[0].Code, out code);

					userData.CardCustomID = facility;
					userData.CardId = code;
				}
			}

			string bypass;
			// Only the strings "1" and "-1" turn on bypass; any other value or a missing key gives
			// a normal card.
			if (user.ExtendedParams.TryGetValue("suprema_bypass_card", out bypass) && (bypass == "1" || bypass == "-1"))
				userData.CardFlag = BSCardFlag.Bypass;
			else
				userData.CardFlag = BSCardFlag.Normal;

			userData.AdminLevel = BSAdminLevel2.Normal;

			string securityLevel;
			if (user.ExtendedParams.TryGetValue("suprema_security_level", out securityLevel))
			{
				int levelIndex;
				if(int.TryParse(securityLevel, out levelIndex))
				{
					// Numbers 0 to 5 map in order from Default to Higher; other numbers and
					// non-numeric text give Default.
					switch (levelIndex)
					{
					case 0: userData.SecurityLevel = BSSecurityLevel.Default; break;
					case 1: userData.SecurityLevel = BSSecurityLevel.Lower; break;
					case 2: userData.SecurityLevel = BSSecurityLevel.Low; break;
					case 3: userData.SecurityLevel = BSSecurityLevel.Normal; break;
					case 4: userData.SecurityLevel = BSSecurityLevel.High; break;
					case 5: userData.SecurityLevel = BSSecurityLevel.Higher; break;
					default: userData.SecurityLevel = BSSecurityLevel.Default; break;
					}
				}
				else
				{
					userData.SecurityLevel = BSSecurityLevel.Default;
				}
			}
			else
			{
				userData.SecurityLevel = BSSecurityLevel.Default;
			}
			
			userData.AccessGroupMask = convertUserAccessLevels(user, deviceCollection, associationsStorage);
			userData.Disabled = user.IsBlocked;
			userData.AuthMode = BSAuthMode.Disabled;
			userData.Password = user.PinCode;

			// Card data is written for OnlyCard but templates are not; OnlyTemplates writes templates
			// but not the card.
			if (writeDataOption == WriteDataOption.OnlyTemplates || writeDataOption == WriteDataOption.CardAndTemplates)
			{
				if(fingerprints != null)
					userData.Fingers.AddRange(convertDataTemplates(fingerprints));
			}

			return userData;
		}

		private static uint convertUserAccessLevels(User user, List<SupremaDevice> deviceCollection, IAssociationStorage<int, int, uint> associationsStorage)
		{
			List<int> accessLevels = new List<int>();

            // IsAlwaysLevel takes precedence over IsNeverLevel, and both replace the user's own
            // levels.
            if (user.IsAlwaysLevel)
            {
                accessLevels.Add(254); 
            }
            else if (user.IsNeverLevel)
            {
                accessLevels.Add(253);  
            }
            else
            {
                foreach (var sprLevel in SprParser.Get().GetLevels(user, true))
                {
                    // Only the first four levels that have a device association are kept; levels
                    // that were never converted are skipped.
                    if (accessLevels.Count >= MAX_ACCESS_GROUPS_IN_USER)
                        break;

                    var association = associationsStorage.FindAccessLevelByIntellectIdForIntellect(sprLevel.Number);
                    if (association == null)
                        continue;

                    accessLevels.Add(association.DeviceId);
                }
            }
            
			// Unused slots are filled with 255, e.g. groups [3, 7] become [3, 7, 255, 255].
			for (int i = accessLevels.Count; i < MAX_ACCESS_GROUPS_IN_USER; ++i)
				accessLevels.Add(255);	//	Disable access

			uint result = 0;
			for (int i = 0; i < accessLevels.Count; ++i)
			{
				// Each id is cut to one byte and placed little-end first, so [3, 7, 255, 255]
				// becomes 0xFFFF0703.
				result |= ((uint)(byte)accessLevels[i]) << (i * 8);
			}

			return result;
		}

		private static List<UserData.Finger> convertDataTemplates(string fingerprints)
		{
			var intellectDataCollection = FingerprintIntellectDataConverter.StringToFingerprintIntelelctDataList(fingerprints);
			if (intellectDataCollection == null)
				return new List<UserData.Finger>();

			List<UserData.Finger> result = new List<UserData.Finger>();
			foreach (SolveTra.Fingerprints.Intellect.FingerprintIntellectData intellectData in intellectDataCollection)
			{
				// A null entry, a bad Base64 string, or a half that is not 384 bytes discards
				// every finger of the user, not just that one.
				if (intellectData == null)
					return new List<UserData.Finger>();

				// Each finger is made from two 384-byte Base64 halves placed back to back in one
				// 768-byte template.
				byte[] template = new byte[768];

				byte[] t1 = null;
				byte[] t2 = null;
				try
				{
					t1 = System.Convert.FromBase64String(intellectData.Template1);
					t2 = System.Convert.FromBase64String(intellectData.Template2);
				}
				catch
				{
					return new List<UserData.Finger>();
				}

				if (t1.Length != 384 || t2.Length != 384)
					return new List<UserData.Finger>();

				Array.Copy(t1, 0, template, 0, t1.Length);
				Array.Copy(t2, 0, template, t1.Length, t2.Length);

				// The finger flag is true only when the source Flag equals 1.
				result.Add(new UserData.Finger(template, intellectData.Flag == 1, 0));
			}

			return result;
		}
	}
}

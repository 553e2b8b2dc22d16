/*
 * Builds the device-side records (schedules, holiday groups, access levels and groups, lock/unlock
 * zones and user blobs) from the host's time zones, holidays, levels and users, all as static
 * methods. Cross references go through ISupremaAssociationStorage: host time zone ids become
 * device schedule ids, and host level ids become access group ids. Any reference with no
 * association is dropped or replaced by the fixed never id. So time zones and levels need their
 * associations stored before the levels, zones and users that point at them are converted. The
 * shared Notice event reports user photos that cannot be read during face conversion.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using BS2Net;
using BS2NetEx;
using CSharpRunUtils.AssociationStorage;
using DRAREREX.AppSetting;
using QuadeDor.zalrifen_run.IntellectObjects;
using QuadeDor.zalrifen_run.Properties;
using QuadeDor.zalrifen_run.Utils.AssociationStorage;
using QuadeDor.zalrifen_run.Utils.Error;
using JaldeRen;
using SolveTra.Faces.Intellect;
using SolveTra.Fingerprints.Intellect;

namespace QuadeDor.zalrifen_run.Utils.AM
{
  internal static class AMConverter
  {
    /// <summary>
    /// The fixed ids 1 and 0 are written directly wherever a reference means always or never, for
    /// schedules, access levels and access groups alike. ConvertAlwaysAccessLevel builds the level
    /// and group that id 1 names.
    /// </summary>
    private const uint SCHEDULE_ALWAYS = 1U;
    private const uint SCHEDULE_NEVER = 0U;
    private const uint ACCESS_LEVEL_ALWAYS = 1U;
    private const uint ACCESS_LEVEL_NEVER = 0U;
    private const uint ACCESS_GROUP_ALWAYS = 1U;
    private const uint ACCESS_GROUP_NEVER = 0U;
    /// <summary>
    /// Upper bound on fingerprints per user, enforced in convertFingerprints; any entries after the
    /// tenth are not read.
    /// </summary>
    private const int MAX_FINGERPRINTS = 10;
    /// <summary>
    /// Raised with a null sender, and only from ConvertFaceExs when checking the user's photo
    /// throws.
    /// </summary>
    internal static event EventHandler<NoticeEventArgs> Notice;

    /// <summary>
    /// Chooses one of two layouts. If the zone has shiftwork intervals with a positive period and
    /// no weekly intervals, it builds a daily cyclic schedule. Otherwise it builds a weekly
    /// schedule with an optional holiday schedule. The caller supplies the device id.
    /// </summary>
    public static BS2NetSchedule ConvertTimeZone(uint id, string name, Timezone timeZone)
    {
      BS2NetSchedule bs2NetSchedule = new BS2NetSchedule();
      bs2NetSchedule.Id = id;
      bs2NetSchedule.Name = name;
      // Only the first shiftwork interval sets the period. Intervals with a different period are
      // skipped by the loop below.
      int shiftPeriod = timeZone.ShiftworkIntervals.Count > 0 ? timeZone.ShiftworkIntervals[0].Period : 0;
      if (shiftPeriod > 0 && timeZone.Intervals.Count == 0)
      {
        bs2NetSchedule.IsDaily = true;
        // If the period is longer than the number of daily slots, IsDaily is still set but no days
        // or periods are filled in.
        if (shiftPeriod <= ((IEnumerable<BS2NetDaySchedule>) bs2NetSchedule.Daily.Schedule).Count())
        {
          bs2NetSchedule.Daily.NumDays = (byte) shiftPeriod;
          // The cycle starts at the earliest start among all intervals with a positive period. The
          // loop places each interval by its offset in days from that start.
          bs2NetSchedule.Daily.StartDate = timeZone.ShiftworkIntervals.Where(i => i.Period > 0).Min(x => x.StartDate);
          foreach (Timezone.ShiftworkInterval shiftworkInterval in timeZone.ShiftworkIntervals.Where(i => i.Period == shiftPeriod))
          {
            // Worked example: with intervals starting on day D and day D+2, the offsets are 0 and
            // 2. The periods go into slots 0 and 2. Offsets past the slot array are dropped.
            int days = (shiftworkInterval.StartDate - bs2NetSchedule.Daily.StartDate).Days;
            if (days < bs2NetSchedule.Daily.Schedule.Count)
            {
              BS2NetDaySchedule bs2NetDaySchedule = bs2NetSchedule.Daily.Schedule[days];
              // Once a day's period slots are full, any more intervals for that day are dropped
              // silently.
              if (bs2NetDaySchedule.NumPeriods < bs2NetDaySchedule.Periods.Count)
              {
                // Uses only the time of day of BeginDateTime and EndDateTime, as minutes; the date
                // parts are ignored.
                bs2NetDaySchedule.Periods[bs2NetDaySchedule.NumPeriods].StartTime = AMConverter.convertTime(shiftworkInterval.BeginDateTime);
                bs2NetDaySchedule.Periods[bs2NetDaySchedule.NumPeriods].EndTime = AMConverter.convertTime(shiftworkInterval.EndDateTime);
                ++bs2NetDaySchedule.NumPeriods;
              }
            }
          }
        }
      }
      else
      {
        bs2NetSchedule.IsDaily = false;
        // Each host interval carries a day bitmask. Bits 1 through 32 fill weekly slots 1 through
        // 6, and bit 64 fills slot 0.
        AMConverter.convertInterval(timeZone.Intervals, 1, bs2NetSchedule.Weekly.Schedule[1]);
        AMConverter.convertInterval(timeZone.Intervals, 2, bs2NetSchedule.Weekly.Schedule[2]);
        AMConverter.convertInterval(timeZone.Intervals, 4, bs2NetSchedule.Weekly.Schedule[3]);
        AMConverter.convertInterval(timeZone.Intervals, 8, bs2NetSchedule.Weekly.Schedule[4]);
        AMConverter.convertInterval(timeZone.Intervals, 16, bs2NetSchedule.Weekly.Schedule[5]);
        AMConverter.convertInterval(timeZone.Intervals, 32, bs2NetSchedule.Weekly.Schedule[6]);
        AMConverter.convertInterval(timeZone.Intervals, 64, bs2NetSchedule.Weekly.Schedule[0]);
        BS2NetHolidaySchedule holidaySchedule = bs2NetSchedule.HolidaySchedules[0];
        // Bit 128 marks intervals that go into the single holiday schedule rather than a weekday.
        AMConverter.convertInterval(timeZone.Intervals, 128, holidaySchedule.Schedule);
        // The holiday schedule gets id 1 and is counted only when at least one interval had bit
        // 128; otherwise the count stays at its default.
        if (holidaySchedule.Schedule.NumPeriods > 0)
        {
          holidaySchedule.Id = 1U;
          bs2NetSchedule.NumHolidayShedules = 1;
        }
      }
      return bs2NetSchedule;
    }

    private static short convertTime(DateTime time)
    {
      // Minutes since midnight, with seconds dropped. For example, 09:30:45 gives 9*60+30 = 570.
      return (short) (time.Hour * 60 + time.Minute);
    }

    private static void convertInterval(IReadOnlyList<Timezone.Interval> intervalList, int intellectDay, BS2NetDaySchedule bsDaySchedule)
    {
      // Resets the count so the slot is refilled from zero. An interval matches when every bit of
      // intellectDay is set in its mask, and up to Periods.Count matches are kept in list order.
      bsDaySchedule.NumPeriods = 0;
      foreach (Timezone.Interval interval in intervalList)
      {
        if ((interval.Day & intellectDay) == intellectDay && bsDaySchedule.NumPeriods < bsDaySchedule.Periods.Count)
        {
          bsDaySchedule.Periods[bsDaySchedule.NumPeriods].StartTime = AMConverter.convertTime(interval.BeginTime);
          bsDaySchedule.Periods[bsDaySchedule.NumPeriods].EndTime = AMConverter.convertTime(interval.EndTime);
          ++bsDaySchedule.NumPeriods;
        }
      }
    }

    /// <summary>
    /// Builds one holiday group per recurrence kind. The group id is the enum's numeric value plus
    /// 1, so each recurrence gets a separate id.
    /// </summary>
    public static BS2NetHolidayGroup ConvertHolidayGroup(
      BS2NetHolidayRecurrence recurrence,
      List<DateTime> holidays)
    {
      BS2NetHolidayGroup bs2NetHolidayGroup = new BS2NetHolidayGroup();
      bs2NetHolidayGroup.Id = (uint) recurrence + 1U;
      switch (recurrence)
      {
        case BS2NetHolidayRecurrence.None:
          bs2NetHolidayGroup.Name = "Holidays";
          // Non-recurring holidays keep only dates from today onward. At most the first 128 are
          // kept, in list order.
          bs2NetHolidayGroup.Holidays = holidays.Where(h => h >= DateTime.Today).Select(h => new BS2NetHoliday()
          {
            Date = h,
            Recurrence = recurrence
          }).Take(128).ToArray();
          break;
        default:
          bs2NetHolidayGroup.Name = recurrence.ToString();
          // Other recurrences select holidays by year. For example, a recurrence with numeric
          // value 5 gives group id 6 and keeps only dates in the year 2005.
          int recurrenceYear = 2000 + (int) recurrence;
          bs2NetHolidayGroup.Holidays = holidays.Where(h => h.Year == recurrenceYear).Select(h => new BS2NetHoliday()
          {
            Date = h,
            Recurrence = recurrence
          }).Take(128).ToArray();
          break;
      }
      return bs2NetHolidayGroup;
    }

    /// <summary>
    /// Returns an access level listing door and schedule pairs, plus an access group with the same
    /// id that holds only that level. ConvertUser relies on this: it writes level association ids
    /// as group ids.
    /// </summary>
    public static Tuple<BS2NetAccessLevel, BS2NetAccessGroup> ConvertAccessLevel(
      uint id,
      string name,
      Level accessLevel,
      List<DoorIntellectObject> doorIntellectObjectList,
      ISupremaAssociationStorage associationStorage)
    {
      BS2NetAccessLevel bs2NetAccessLevel = new BS2NetAccessLevel();
      bs2NetAccessLevel.Id = id;
      bs2NetAccessLevel.Name = name;
      bs2NetAccessLevel.NumDoorSchedules = 0;
      foreach (Level.AccessPoint accessPoint in accessLevel.AccessPoints)
      {
        // When the door schedule slots are full, the remaining access points are skipped without
        // error.
        if (bs2NetAccessLevel.NumDoorSchedules < bs2NetAccessLevel.DoorSchedules.Count)
        {
          // A door matches only when both its host type and its host id equal those of the access
          // point. Access points with no matching door are skipped.
          DoorIntellectObject doorObject = doorIntellectObjectList.Find(x =>
          {
            if (x.CoreType == accessPoint.Type)
              return x.CoreId == accessPoint.Id;
            return false;
          });
          if (doorObject != null)
          {
            switch (accessPoint.TimeZone)
            {
              // A time zone of -2 maps to the never schedule (0), and -1 maps to the always
              // schedule (1), with no storage lookup.
              case -2:
                bs2NetAccessLevel.DoorSchedules[bs2NetAccessLevel.NumDoorSchedules].DoorId = doorObject.Id;
                bs2NetAccessLevel.DoorSchedules[bs2NetAccessLevel.NumDoorSchedules].ScheduleId = SCHEDULE_NEVER;
                ++bs2NetAccessLevel.NumDoorSchedules;
                continue;
              case -1:
                bs2NetAccessLevel.DoorSchedules[bs2NetAccessLevel.NumDoorSchedules].DoorId = doorObject.Id;
                bs2NetAccessLevel.DoorSchedules[bs2NetAccessLevel.NumDoorSchedules].ScheduleId = SCHEDULE_ALWAYS;
                ++bs2NetAccessLevel.NumDoorSchedules;
                continue;
              default:
                // Any other time zone must already have an association. Otherwise the access point
                // is skipped rather than given a default schedule.
                Association<int, uint> timeZoneAssociation = associationStorage.FindTimeZoneByIntellectId(accessPoint.TimeZone);
                if (timeZoneAssociation != null)
                {
                  bs2NetAccessLevel.DoorSchedules[bs2NetAccessLevel.NumDoorSchedules].DoorId = doorObject.Id;
                  bs2NetAccessLevel.DoorSchedules[bs2NetAccessLevel.NumDoorSchedules].ScheduleId = timeZoneAssociation.DeviceId;
                  ++bs2NetAccessLevel.NumDoorSchedules;
                  continue;
                }
                continue;
            }
          }
        }
      }
      BS2NetAccessGroup bs2NetAccessGroup = new BS2NetAccessGroup();
      bs2NetAccessGroup.Id = id;
      bs2NetAccessGroup.Name = name;
      bs2NetAccessGroup.NumAccessLevels = 1;
      bs2NetAccessGroup.AccessLevels[0] = id;
      return Tuple.Create(bs2NetAccessLevel, bs2NetAccessGroup);
    }

    public static BS2NetScheduledLockUnlockZone ConvertScheduledLockUnlockZone(
      uint id,
      LockUnlockZone zone,
      List<DoorIntellectObject> doors,
      ISupremaAssociationStorage associationStorage)
    {
      // A lock or unlock time zone with no association falls back to the never schedule id instead
      // of failing.
      Association<int, uint> lockIdAssoc = associationStorage.FindTimeZoneByIntellectId(zone.LockTimeZoneId);
      Association<int, uint> unlockIdAssoc = associationStorage.FindTimeZoneByIntellectId(zone.UnlockTimeZoneId);
      IReadOnlyDictionary<string, uint> doorIds = zone.DoorIds;
      return new BS2NetScheduledLockUnlockZone()
      {
        ZoneId = id,
        LockScheduleId = lockIdAssoc?.DeviceId ?? SCHEDULE_NEVER,
        UnlockScheduleId = unlockIdAssoc?.DeviceId ?? SCHEDULE_NEVER,
        DoorIds = doors.Where(d => doorIds.ContainsKey(d.CoreId)).Select(d => d.Id).ToArray()
      };
    }

    /// <summary>
    /// Builds the fixed level and group with id 1, giving every door the always schedule up to the
    /// slot capacity. Users with IsAlwaysLevel point at this group.
    /// </summary>
    public static Tuple<BS2NetAccessLevel, BS2NetAccessGroup> ConvertAlwaysAccessLevel(
      string name,
      List<DoorIntellectObject> doorIntellectObjectList,
      ISupremaAssociationStorage associationStorage)
    {
      BS2NetAccessLevel bs2NetAccessLevel = new BS2NetAccessLevel();
      bs2NetAccessLevel.Id = ACCESS_LEVEL_ALWAYS;
      bs2NetAccessLevel.Name = name;
      bs2NetAccessLevel.NumDoorSchedules = 0;
      foreach (DoorIntellectObject doorIntellectObject in doorIntellectObjectList)
      {
        if (bs2NetAccessLevel.NumDoorSchedules < bs2NetAccessLevel.DoorSchedules.Count)
        {
          bs2NetAccessLevel.DoorSchedules[bs2NetAccessLevel.NumDoorSchedules].DoorId = doorIntellectObject.Id;
          bs2NetAccessLevel.DoorSchedules[bs2NetAccessLevel.NumDoorSchedules].ScheduleId = SCHEDULE_ALWAYS;
          ++bs2NetAccessLevel.NumDoorSchedules;
        }
      }
      BS2NetAccessGroup bs2NetAccessGroup = new BS2NetAccessGroup();
      bs2NetAccessGroup.Id = ACCESS_GROUP_ALWAYS;
      bs2NetAccessGroup.Name = name;
      bs2NetAccessGroup.NumAccessLevels = 1;
      bs2NetAccessGroup.AccessLevels[0] = ACCESS_LEVEL_ALWAYS;
      return Tuple.Create(bs2NetAccessLevel, bs2NetAccessGroup);
    }

    /// <summary>
    /// Assembles the device user blob: identity, validity window, auth modes, access groups, then
    /// each credential type that the options and device support allow. Counts such as NumCards and
    /// NumFaces are kept in step with the lists they describe.
    /// </summary>
    public static BS2NetUserFaceExBlob ConvertUser(
      string id,
      User user,
      Support userDataOptions,
      BS2Support support,
      List<DoorIntellectObject> doorIntellectObjectList,
      ISupremaAssociationStorage associationStorage)
    {
      BS2NetUserFaceExBlob userFaceExBlob = new BS2NetUserFaceExBlob();
      userFaceExBlob.User.UserId = id;
      // The flag is ORed in, so a blocked user gets the inactive bit, but any bits already set are
      // never cleared here.
      userFaceExBlob.User.Flag |= user.IsBlocked ? BS2NetUserFlag.UserIsInactive : BS2NetUserFlag.None;
      userFaceExBlob.User.NumCards = 0;
      userFaceExBlob.User.NumFingers = 0;
      userFaceExBlob.User.NumFaces = 0;
      // A missing Begin falls back to a fixed early date. A missing Expired falls back to ten
      // years after today's date.
      userFaceExBlob.Setting.StartTime = user.Begin ?? new DateTime(2001, 1, 1);
      userFaceExBlob.Setting.EndTime = user.Expired ?? DateTime.Now.Date.AddYears(10);
      userFaceExBlob.Setting.CardAuthMode = AMConverter.convertUserCardAuthMode(user.ExtendedParams, "zalrifen_card_auth_mode");
      userFaceExBlob.Setting.FingerAuthMode = AMConverter.convertUserFingerAuthMode(user.ExtendedParams, "zalrifen_finger_auth_mode");
      userFaceExBlob.Setting.IdAuthMode = AMConverter.convertUserIdAuthMode(user.ExtendedParams, "zalrifen_id_auth_mode");
      userFaceExBlob.Setting.SecurityLevel = AMConverter.convertUserSecurityLevel(user.ExtendedParams, "suprema_security_level");
      userFaceExBlob.UserName = AMConverter.getUserFullName(user);
      // Never takes priority over always. Only when neither is set are the user's active levels
      // mapped.
      if (user.IsNeverLevel)
        userFaceExBlob.AccessGroupId[0] = ACCESS_GROUP_NEVER;
      else if (user.IsAlwaysLevel)
      {
        userFaceExBlob.AccessGroupId[0] = ACCESS_GROUP_ALWAYS;
      }
      else
      {
        int index = 0;
        foreach (int activeLevelId in user.ActiveLevelIds)
        {
          // Levels past the access group slot capacity are ignored. Levels with no association are
          // skipped without using up a slot.
          if (index < userFaceExBlob.AccessGroupId.Count)
          {
            Association<int, uint> levelIdAssociation = associationStorage.FindAccessLevelByIntellectId(activeLevelId);
            if (levelIdAssociation != null)
            {
              // The level association's device id is stored as a group id. This works because
              // ConvertAccessLevel gives each group the same id as its level.
              userFaceExBlob.AccessGroupId[index] = levelIdAssociation.DeviceId;
              ++index;
            }
          }
        }
        // If none of the active levels resolve, the user gets the never group, so slot 0 is never
        // left unset by this branch.
        if (index == 0)
          userFaceExBlob.AccessGroupId[0] = ACCESS_GROUP_NEVER;
      }
      // The PIN is written only when the option is set and the PIN has a non-blank value.
      if (userDataOptions.HasFlag(Support.Pin) && !string.IsNullOrWhiteSpace(user.PinCode))
        BS2NetConnection.MakePinCode(user.PinCode, userFaceExBlob.Pin);
      if (userDataOptions.HasFlag(Support.Card))
      {
        List<User.Card> cardList;
        // Extra cards kept in CustomIds for this user id are added after the user's own cards. A
        // user with no entry just gets an empty list.
        if (!CustomIds.Instance.UserCards.TryGetValue(user.Id, out cardList))
          cardList = new List<User.Card>();
        foreach (User.Card card in user.Cards.Concat(cardList))
        {
          BS2NetCSNCard cardObj;
          // Cards that CardConverter cannot convert are skipped, and NumCards counts only those
          // added.
          if (CardConverter.TryGetBS2NetCardFromCard(card.Facility, card.Code, out cardObj))
          {
            userFaceExBlob.CardObjs.Add(cardObj);
            ++userFaceExBlob.User.NumCards;
          }
        }
      }
      string QRCodeData;
      // The QR code is added as one more card object, but only when the device supports QR and the
      // user has a non-blank zalrifen_qr_code parameter. This is independent of the Card option.
      if (support.HasFlag(BS2Support.Qrcode) && user.ExtendedParams.TryGetValue("zalrifen_qr_code", out QRCodeData) && !string.IsNullOrWhiteSpace(QRCodeData))
      {
        BS2NetCSNCard cardObj;
        BS2NetError bs2NetError = BS2NetConnection.WriteQRCode(QRCodeData, out cardObj);
        // A QR encoding failure throws with the BS2Net error text, which aborts the conversion of
        // this whole user.
        if (bs2NetError != BS2NetError.Success)
          throw new Exception(BS2NetErrorHelper.GetString(bs2NetError));
        userFaceExBlob.CardObjs.Add(cardObj);
        ++userFaceExBlob.User.NumCards;
      }
      if (userDataOptions.HasFlag(Support.Finger))
      {
        BS2NetList<BS2NetFingerprint> convertFingerprints = AMConverter.convertFingerprints(user.ExtendedParams, "suprema_fingerprints");
        userFaceExBlob.FingerObjs.AddRange(convertFingerprints);
        // The fingerprint list is capped at MAX_FINGERPRINTS, so the byte cast cannot overflow.
        userFaceExBlob.User.NumFingers = (byte) convertFingerprints.Count;
      }
      // The Face option takes priority. Extended faces are built only when that option is off and
      // the device reports ExtendedFace support.
      if (userDataOptions.HasFlag(Support.Face))
      {
        BS2NetList<BS2NetFace> faces = AMConverter.ConvertFaces(user.ExtendedParams, "zalrifen_faces");
        userFaceExBlob.FaceObjs.AddRange(faces);
        userFaceExBlob.User.NumFaces = (byte) faces.Count;
      }
      else if (support.HasFlag(BS2Support.ExtendedFace))
      {
        BS2NetList<BS2NetFaceEx> faceExs = AMConverter.ConvertFaceExs(user.Id, user.ExtendedParams, "zalrifen_faces");
        userFaceExBlob.FaceExObjs.AddRange(faceExs);
        userFaceExBlob.User.NumFaces = (byte) faceExs.Count;
        Trace.TraceInformation(string.Format("suprema: user[{0} faceListCount={1} exCount={2} numFaces={3}", user.Id, faceExs.Count, userFaceExBlob.FaceExObjs.Count, userFaceExBlob.User.NumFaces));
      }
      // The extended auth modes are filled whenever the device reports any support flag at all.
      if (support != BS2Support.None)
      {
        userFaceExBlob.SettingEx.FaceAuthMode = AMConverter.convertUserExFaceAuthMode(user.ExtendedParams, "zalrifen_ex_face_auth_mode");
        userFaceExBlob.SettingEx.FingerAuthMode = AMConverter.convertUserExFingerprintAuthMode(user.ExtendedParams, "zalrifen_ex_finger_auth_mode");
        userFaceExBlob.SettingEx.CardAuthMode = AMConverter.convertUserExCardAuthMode(user.ExtendedParams, "zalrifen_ex_card_auth_mode");
        userFaceExBlob.SettingEx.IdAuthMode = AMConverter.convertUserExIdAuthMode(user.ExtendedParams, "zalrifen_ex_id_auth_mode");
      }
      return userFaceExBlob;
    }

    /// <summary>
    /// The result starts with a literal double quote, followed by the name, then the surname and
    /// patronymic each preceded by a space when non-empty. For example, name Ann with surname Lee
    /// gives "Ann Lee with only the leading quote.
    /// </summary>
    private static string getUserFullName(User user)
    {
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.AppendFormat("\"{0}", user.Name);
      string surname = null;
      if (user.ExtendedParams.TryGetValue("surname", out surname) && !string.IsNullOrEmpty(surname))
        stringBuilder.AppendFormat(" {0}", surname);
      string patronymic = null;
      if (user.ExtendedParams.TryGetValue("patronymic", out patronymic) && !string.IsNullOrEmpty(patronymic))
        stringBuilder.AppendFormat(" {0}", patronymic);
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Maps the digit code stored in the named extended parameter to a mode. The match is exact and
    /// case-sensitive, so a missing key (null), "01" or " 1" all fall through to Default. The
    /// converters below follow the same pattern.
    /// </summary>
    private static BS2NetUserCardAuthMode convertUserCardAuthMode(
      IDictionary<string, string> extendedParams,
      string paramName)
    {
      string str;
      extendedParams.TryGetValue(paramName, out str);
      switch (str)
      {
        case "1":
          return BS2NetUserCardAuthMode.CardOnly;
        case "2":
          return BS2NetUserCardAuthMode.CardAndFace;
        case "3":
          return BS2NetUserCardAuthMode.CardAndFingerprint;
        case "4":
          return BS2NetUserCardAuthMode.CardAndPin;
        case "5":
          return BS2NetUserCardAuthMode.CardAndFaceAndFingerprint;
        case "6":
          return BS2NetUserCardAuthMode.None;
        default:
          return BS2NetUserCardAuthMode.Default;
      }
    }

    /// <summary>
    /// Codes 1 to 3 select a finger mode, and anything else gives Default.
    /// </summary>
    private static BS2NetUserFingerAuthMode convertUserFingerAuthMode(
      IDictionary<string, string> extendedParams,
      string paramName)
    {
      string str;
      extendedParams.TryGetValue(paramName, out str);
      switch (str)
      {
        case "1":
          return BS2NetUserFingerAuthMode.FingerOnly;
        case "2":
          return BS2NetUserFingerAuthMode.FingerAndPin;
        case "3":
          return BS2NetUserFingerAuthMode.None;
        default:
          return BS2NetUserFingerAuthMode.Default;
      }
    }

    /// <summary>
    /// Codes 1 to 5 select an id mode, and anything else gives Default.
    /// </summary>
    private static BS2NetUserIdAuthMode convertUserIdAuthMode(
      IDictionary<string, string> extendedParams,
      string paramName)
    {
      string str;
      extendedParams.TryGetValue(paramName, out str);
      switch (str)
      {
        case "1":
          return BS2NetUserIdAuthMode.IdOnly;
        case "2":
          return BS2NetUserIdAuthMode.IdAndPin;
        case "3":
          return BS2NetUserIdAuthMode.IdAndFace;
        case "4":
          return BS2NetUserIdAuthMode.IdAndFingerprint;
        case "5":
          return BS2NetUserIdAuthMode.None;
        default:
          return BS2NetUserIdAuthMode.Default;
      }
    }

    /// <summary>
    /// Codes 1 to 5 run from lowest to highest security level, and anything else gives Default.
    /// </summary>
    private static BS2NetUserSecurityLevel convertUserSecurityLevel(
      IDictionary<string, string> extendedParams,
      string paramName)
    {
      string str;
      extendedParams.TryGetValue(paramName, out str);
      switch (str)
      {
        case "1":
          return BS2NetUserSecurityLevel.Lowest;
        case "2":
          return BS2NetUserSecurityLevel.Lower;
        case "3":
          return BS2NetUserSecurityLevel.Normal;
        case "4":
          return BS2NetUserSecurityLevel.Higher;
        case "5":
          return BS2NetUserSecurityLevel.Highest;
        default:
          return BS2NetUserSecurityLevel.Default;
      }
    }

    /// <summary>
    /// Unlike the others, an unknown or missing code returns User rather than Default.
    /// </summary>
    private static BS2NetFaceAuthMode convertUserExFaceAuthMode(
      IDictionary<string, string> extendedParams,
      string paramName)
    {
      string str;
      extendedParams.TryGetValue(paramName, out str);
      switch (str)
      {
        case "1":
          return BS2NetFaceAuthMode.FaceOnly;
        case "2":
          return BS2NetFaceAuthMode.FaceAndPin;
        case "3":
          return BS2NetFaceAuthMode.FaceAndCard;
        case "4":
          return BS2NetFaceAuthMode.FaceAndCardOrFace;
        case "5":
          return BS2NetFaceAuthMode.CardAndFaceOrCardAndPin;
        case "6":
          return BS2NetFaceAuthMode.None;
        default:
          return BS2NetFaceAuthMode.User;
      }
    }

    /// <summary>
    /// An unknown or missing code returns User, just as the face converter does.
    /// </summary>
    private static BS2NetFingerprintAuthMode convertUserExFingerprintAuthMode(
      IDictionary<string, string> extendedParams,
      string paramName)
    {
      string str;
      extendedParams.TryGetValue(paramName, out str);
      switch (str)
      {
        case "1":
          return BS2NetFingerprintAuthMode.FingerOnly;
        case "2":
          return BS2NetFingerprintAuthMode.FingerAndPin;
        case "3":
          return BS2NetFingerprintAuthMode.FingerAndCard;
        case "4":
          return BS2NetFingerprintAuthMode.FingerAndCardOrFinger;
        case "5":
          return BS2NetFingerprintAuthMode.CardAndFingerOrCardAndPin;
        case "6":
          return BS2NetFingerprintAuthMode.None;
        default:
          return BS2NetFingerprintAuthMode.User;
      }
    }

    /// <summary>
    /// Codes 1 to 16 are matched as whole strings, so "1" never matches "10" through "16".
    /// </summary>
    private static BS2NetCardAuthMode convertUserExCardAuthMode(
      IDictionary<string, string> extendedParams,
      string paramName)
    {
      string str;
      extendedParams.TryGetValue(paramName, out str);
      switch (str)
      {
        case "1":
          return BS2NetCardAuthMode.CardOnly;
        case "2":
          return BS2NetCardAuthMode.CardAndFace;
        case "3":
          return BS2NetCardAuthMode.CardAndFingerprint;
        case "4":
          return BS2NetCardAuthMode.CardAndPin;
        case "5":
          return BS2NetCardAuthMode.CardAndFaceAndFingerprint;
        case "6":
          return BS2NetCardAuthMode.CardAndFaceAndPin;
        case "7":
          return BS2NetCardAuthMode.CardAndFingerprintAndPin;
        case "8":
          return BS2NetCardAuthMode.CardAndFaceOrFaceAndPin;
        case "9":
          return BS2NetCardAuthMode.CardAndFingerprintOrFingerprintAndPin;
        case "10":
          return BS2NetCardAuthMode.CardAndFaceOrFingerprint;
        case "11":
          return BS2NetCardAuthMode.CardAndFaceOrFingerprintAndPin;
        case "12":
          return BS2NetCardAuthMode.CardAndFaceOrPin;
        case "13":
          return BS2NetCardAuthMode.CardAndFaceOrFingerprintOrPin;
        case "14":
          return BS2NetCardAuthMode.CardAndFingerprintOrPin;
        case "15":
          return BS2NetCardAuthMode.CardAndFingerprintOrFace;
        case "16":
          return BS2NetCardAuthMode.None;
        default:
          return BS2NetCardAuthMode.Default;
      }
    }

    /// <summary>
    /// Codes 1 to 15 are matched as whole strings, and anything else gives Default.
    /// </summary>
    private static BS2NetIdAuthMode convertUserExIdAuthMode(
      IDictionary<string, string> extendedParams,
      string paramName)
    {
      string str;
      extendedParams.TryGetValue(paramName, out str);
      switch (str)
      {
        case "1":
          return BS2NetIdAuthMode.IdOnly;
        case "2":
          return BS2NetIdAuthMode.IdAndPin;
        case "3":
          return BS2NetIdAuthMode.IdAndFace;
        case "4":
          return BS2NetIdAuthMode.IdAndFingerprint;
        case "5":
          return BS2NetIdAuthMode.IdAndFaceAndPin;
        case "6":
          return BS2NetIdAuthMode.IdAndFaceAndFingerprint;
        case "7":
          return BS2NetIdAuthMode.IdAndFingerprintAndPin;
        case "8":
          return BS2NetIdAuthMode.IdAndFaceOrFaceAndPin;
        case "9":
          return BS2NetIdAuthMode.IdAndFingerprintOrFingerprintAndPin;
        case "10":
          return BS2NetIdAuthMode.IdAndFaceOrFingerprint;
        case "11":
          return BS2NetIdAuthMode.IdAndFaceOrFingerprintAndPin;
        case "12":
          return BS2NetIdAuthMode.IdAndFaceOrPin;
        case "13":
          return BS2NetIdAuthMode.IdAndFaceOrFingerprintOrPin;
        case "14":
          return BS2NetIdAuthMode.IdAndFingerprintOrPin;
        case "15":
          return BS2NetIdAuthMode.None;
        default:
          return BS2NetIdAuthMode.Default;
      }
    }

    /// <summary>
    /// Parses the fingerprint list stored in the parameter text. A missing key or text that does
    /// not parse gives an empty list.
    /// </summary>
    private static BS2NetList<BS2NetFingerprint> convertFingerprints(
      IDictionary<string, string> extendedParams,
      string paramName)
    {
      BS2NetList<BS2NetFingerprint> bs2NetList = new BS2NetList<BS2NetFingerprint>();
      string fingerprintsText = null;
      if (!extendedParams.TryGetValue(paramName, out fingerprintsText))
        return new BS2NetList<BS2NetFingerprint>();
      List<FingerprintIntellectData> fingerprintIntelelctData = FingerprintIntellectDataConverter.StringToFingerprintIntelelctDataList(fingerprintsText);
      if (fingerprintIntelelctData == null)
        return new BS2NetList<BS2NetFingerprint>();
      foreach (FingerprintIntellectData fingerprintData in fingerprintIntelelctData)
      {
        // Only the first MAX_FINGERPRINTS entries are examined. Entries after the cap are not
        // checked at all.
        if (bs2NetList.Count < MAX_FINGERPRINTS)
        {
          // A null entry or a failed conversion within the cap throws away every fingerprint
          // converted so far, so the user gets all of them or none.
          if (fingerprintData == null)
            return new BS2NetList<BS2NetFingerprint>();
          BS2NetFingerprint fingerprint = AMConverter.convertFingerprint(fingerprintData);
          if (fingerprint == null)
            return new BS2NetList<BS2NetFingerprint>();
          bs2NetList.Add(fingerprint);
        }
        else
          break;
      }
      return bs2NetList;
    }

    private static BS2NetFingerprint convertFingerprint(
      FingerprintIntellectData fingerprintIntellectData)
    {
      BS2NetFingerprint bs2NetFingerprint = new BS2NetFingerprint();
      // A host flag of 1 marks a duress finger, and any other value gives no flag. The index is
      // always 0.
      bs2NetFingerprint.Flag = fingerprintIntellectData.Flag == 1 ? BS2NetFingerprintFlag.Duress : BS2NetFingerprintFlag.None;
      bs2NetFingerprint.Index = 0;
      try
      {
        // Both templates must decode from Base64 and fill their slots. Any exception, including a
        // null template, turns into a null result.
        bs2NetFingerprint.Data[0].Fill(Convert.FromBase64String(fingerprintIntellectData.Template1));
        bs2NetFingerprint.Data[1].Fill(Convert.FromBase64String(fingerprintIntellectData.Template2));
      }
      catch
      {
        return null;
      }
      return bs2NetFingerprint;
    }

    /// <summary>
    /// Converts only the standard (non-extended) face templates. Nulls pass the filter on purpose
    /// so that the null check below sees them.
    /// </summary>
    internal static BS2NetList<BS2NetFace> ConvertFaces(
      IDictionary<string, string> extendedParams,
      string paramName)
    {
      BS2NetList<BS2NetFace> bs2NetList = new BS2NetList<BS2NetFace>();
      string facesText = null;
      if (!extendedParams.TryGetValue(paramName, out facesText))
        return new BS2NetList<BS2NetFace>();
      List<FaceIntellectData> faceList = FaceIntellectDataConverter.StringToIntellectFaceList(facesText);
      if (faceList == null)
        return new BS2NetList<BS2NetFace>();
      byte faceIndex = 0;
      foreach (FaceIntellectData faceIntellectData in faceList.Where(d =>
      {
        if (d != null)
          return !d.IsTemplateEx;
        return true;
      }))
      {
        // As with fingerprints, one null entry or one failed face conversion empties the whole
        // result.
        if (faceIntellectData == null)
          return new BS2NetList<BS2NetFace>();
        // Face indexes count up from 0 over the entries that pass the filter, in list order.
        BS2NetFace face = AMConverter.convertFace(faceIntellectData, faceIndex++);
        if (face == null)
          return new BS2NetList<BS2NetFace>();
        bs2NetList.Add(face);
      }
      return bs2NetList;
    }

    /// <summary>
    /// Returns false when the photo file is missing. Otherwise it loads the image without
    /// validating its data and requires at least 250 pixels in both width and height. A file that
    /// cannot be read as an image throws to the caller.
    /// </summary>
    internal static bool CheckUserHasSuitablePhoto(string userId)
    {
      string personPhotoPath = AMConverter.GetPersonPhotoPath(userId);
      if (!File.Exists(personPhotoPath))
        return false;
      using (FileStream fileStream = File.OpenRead(personPhotoPath))
      {
        using (Image image = Image.FromStream(fileStream, false, false))
          return image.Width >= 250 && image.Height >= 250;
      }
    }

    internal static string GetPersonPhotoPath(string userId)
    {
      // The photo lives under the host root in Bmp/Person, named by the user id with a .bmp
      // extension.
      return Path.Combine(IntellectRoot.Root, "Bmp", "Person", userId + ".bmp");
    }

    /// <summary>
    /// Converts only the extended face templates. Unlike ConvertFaces, a null entry or a failed
    /// conversion stops the loop and keeps the faces already converted.
    /// </summary>
    internal static BS2NetList<BS2NetFaceEx> ConvertFaceExs(
      string userId,
      IDictionary<string, string> extendedParams,
      string paramName)
    {
      BS2NetList<BS2NetFaceEx> bs2NetList = new BS2NetList<BS2NetFaceEx>();
      List<FaceIntellectData> intellectDataList = new List<FaceIntellectData>();
      string facesText;
      if (extendedParams.TryGetValue(paramName, out facesText))
        intellectDataList = FaceIntellectDataConverter.StringToIntellectFaceList(facesText) ?? intellectDataList;
      Trace.TraceInformation(string.Format("suprema: user[{0}] faceIntellectDataList={1}", userId, intellectDataList.Count));
      byte faceIndex = 0;
      foreach (FaceIntellectData faceIntellectData in intellectDataList.Where(d =>
      {
        if (d != null)
          return d.IsTemplateEx;
        return true;
      }))
      {
        if (faceIntellectData == null)
          break;
        // Base64 errors in the image or IR image data are not caught in convertFaceEx, so they
        // throw out of this method and out of ConvertUser.
        BS2NetFaceEx faceEx = AMConverter.convertFaceEx(faceIntellectData, faceIndex++);
        if (faceEx == null)
          break;
        bs2NetList.Add(faceEx);
      }
      try
      {
        // With no extended templates and a photo large enough, one face entry with an empty raw
        // image is added, so the user still has a face record.
        if (((IEnumerable<BS2NetFaceEx>) bs2NetList).Count<BS2NetFaceEx>() == 0 && AMConverter.CheckUserHasSuitablePhoto(userId))
          bs2NetList.Add(new BS2NetFaceEx()
          {
            RawImageData = new BS2NetValueArray<byte>()
          });
      }
      catch
      {
        // A photo that cannot be read is only logged and reported through Notice. The list is
        // returned without the placeholder.
        Trace.TraceError("suprema: user[" + userId + "] has a bad photo");
        AMConverter.Notice?.Invoke(null, new NoticeEventArgs(string.Format(Resources.BadUserImageFmt, userId)));
      }
      return bs2NetList;
    }

    private static BS2NetFace convertFace(
      FaceIntellectData faceIntellectData,
      byte index)
    {
      // Callers must pass only non-extended templates; an extended one is rejected with an
      // exception.
      if (faceIntellectData.IsTemplateEx)
        throw new ArgumentException("Wrong template", nameof (faceIntellectData));
      BS2NetFace bs2NetFace = new BS2NetFace();
      bs2NetFace.FaceIndex = index;
      bs2NetFace.Flag = faceIntellectData.Flag;
      // More templates than the device has slots makes the whole face invalid, and a null is
      // returned.
      if (faceIntellectData.TemplateData.Count > bs2NetFace.TemplateData.Count)
        return null;
      // Counts every template, including empty ones that are left unfilled below.
      bs2NetFace.NumOfTemplate = (byte) faceIntellectData.TemplateData.Count;
      for (int templateIndex = 0; templateIndex < faceIntellectData.TemplateData.Count; ++templateIndex)
      {
        byte[] source;
        try
        {
          source = Convert.FromBase64String(faceIntellectData.TemplateData[templateIndex]);
        }
        catch
        {
          return null;
        }
        if (source.Length != 0)
        {
          // A non-empty template must exactly match the slot size. A short or long one invalidates
          // the face rather than being padded or cut.
          if (source.Length != bs2NetFace.TemplateData[templateIndex].Count)
            return null;
          bs2NetFace.TemplateData[templateIndex].Fill(source);
        }
      }
      return bs2NetFace;
    }

    private static BS2NetFaceEx convertFaceEx(
      FaceIntellectData faceIntellectData,
      byte index)
    {
      // Callers must pass only extended templates, which is the reverse of convertFace.
      if (!faceIntellectData.IsTemplateEx)
        throw new ArgumentException("Wrong template", nameof (faceIntellectData));
      BS2NetFaceEx bs2NetFaceEx = new BS2NetFaceEx();
      bs2NetFaceEx.FaceIndex = index;
      bs2NetFaceEx.Flag = faceIntellectData.Flag;
      // The count is cast to byte before the capacity check. The check then returns null when
      // there are more templates than TemplateEx slots.
      bs2NetFaceEx.NumOfTemplate = (byte) faceIntellectData.TemplateData.Count;
      bs2NetFaceEx.ImageLen = faceIntellectData.ImageLen;
      bs2NetFaceEx.ImageData.Fill(Convert.FromBase64String(faceIntellectData.ImageData));
      bs2NetFaceEx.IrImageData.Fill(Convert.FromBase64String(faceIntellectData.IRImageData));
      bs2NetFaceEx.IrImageLen = faceIntellectData.IRImageLen;
      if (bs2NetFaceEx.NumOfTemplate > bs2NetFaceEx.TemplateEx.Count)
        return null;
      for (int templateIndex = 0; templateIndex < faceIntellectData.TemplateData.Count; ++templateIndex)
      {
        byte[] source;
        try
        {
          source = Convert.FromBase64String(faceIntellectData.TemplateData[templateIndex]);
        }
        catch
        {
          return null;
        }
        if (source.Length != 0)
        {
          if (source.Length != bs2NetFaceEx.TemplateEx[templateIndex].Data.Count)
            return null;
          bs2NetFaceEx.TemplateEx[templateIndex].Data.Fill(source);
          // The IR flag is taken from the matching index of TemplateIsIR, so that list must have
          // an entry for every non-empty template.
          bs2NetFaceEx.TemplateEx[templateIndex].IsIR = faceIntellectData.TemplateIsIR[templateIndex];
          // Whenever at least one non-empty template is filled, the host flag is overwritten with
          // 1.
          bs2NetFaceEx.Flag = 1;
        }
      }
      return bs2NetFaceEx;
    }
  }
}

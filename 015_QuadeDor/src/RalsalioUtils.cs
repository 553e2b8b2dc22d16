using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRAREREX.Misc;
using JaldeRen;
using Newtonsoft.Json;
using QuadeDor.Interfaces;
using QuadeDor.RalsalioLite_run;
using Thrift.Collections;
using static MA5G_generic_commands;

namespace QuadeDor
{
    /// <summary>
    /// Conversions between the personnel model (users, levels, time zones) and the terminal's
    /// records: which schedule a user gets on this terminal, user and schedule records, templates.
    /// </summary>
    internal static class RalsalioUtils
    {
        private const string READER_TYPE = "MORPHOLITE_SRV";

        /// <summary>Schedule index written for users who may always pass (level "*" or the ALWAYS level).</summary>
        internal const sbyte ALWAYS_SCHEDULE = 58;

        /// <summary>
        /// Maps each user (all users of the model when users is null) to the schedule index that
        /// gives access at this terminal: the time zone of the first level point naming it, the
        /// always-schedule for "*", 0 when the user has no access here.
        /// </summary>
        internal static Dictionary<string, int> AssociateUsersToTimeZone(string coreId, List<User> users)
        {
            var spr = SprParser.Get();
            var result = new Dictionary<string, int>();
            foreach (var user in users ?? spr.IntellectUsers.Values.ToList())
            {
                int tz = user.IsAlwaysLevel ? ALWAYS_SCHEDULE : 0;
                foreach (var ap in spr.GetAccessPoints(user).Where(p => p.Id == coreId && p.Type == READER_TYPE))
                {
                    if (ap.TimeZone > 0) { tz = ap.TimeZone; break; }
                    if (ap.TimeZone == (int)Level.AccessPoint.SpecialTimezone.AlwaysPass) { tz = ALWAYS_SCHEDULE; break; }
                }
                result[user.Id] = tz;
            }
            return result;
        }

        /// <summary>
        /// Builds the terminal record of each listed user: names, schedule, fingerprint templates
        /// (morpholite_fingerprint: base64 of the templates' JSON) and the rule "fingerprint
        /// against the terminal's database".
        /// </summary>
        internal static void AddUsers(Dictionary<string, int> usersandtz, SprParser spr, Dictionary<string, User_DB_record> users, SigmaType sigmaType, ISendMsg msgSender)
        {
            foreach (var pair in usersandtz)
            {
                User user;
                if (!spr.IntellectUsers.TryGetValue(pair.Key, out user))
                    continue;
                var record = new User_DB_record
                {
                    Name_UTF8 = user.Name,
                    First_name_UTF8 = user.GetUserParam("surname"),
                    Schedule_nb = Convert.ToSByte(pair.Value),
                    Access_rule = new User_access_rule
                    {
                        Trigger_check = new User_rule_trigger_check { External_port = false, Finger_bio = true },
                        Reference_check = new User_rule_reference_check { Terminal = true },
                        Control_check = new User_rule_control_check { Finger_bio_control = true }
                    }
                };
                string fingerprint = user.GetUserParam("morpholite_fingerprint");
                if (!string.IsNullOrEmpty(fingerprint))
                {
                    var templates = JsonConvert.DeserializeObject<List<Template>>(Encoding.UTF8.GetString(Convert.FromBase64String(fingerprint)));
                    record.Templates = templates.Select(t => new User_templates
                    {
                        Template_data = t.FingerprintTemplate,
                        Template_number = (sbyte)t.FingerprintNumber,
                        Template_type = t.TemplateType,
                        Bio_status = t.BioStatus
                    }).ToList();
                }
                users[pair.Key] = record;
            }
        }

        /// <summary>
        /// Adds the terminal schedule of each time zone (all of the model when timeZones is null,
        /// then also the always-schedule): one period per interval, days as Monday-first bits.
        /// </summary>
        internal static void AddSchedules(SprParser spr, List<Access_schedule> schedules, List<Timezone> timeZones)
        {
            foreach (var tz in timeZones ?? spr.IntellectTimeZones.Values.ToList())
            {
                schedules.Add(new Access_schedule
                {
                    Schedule_index = Convert.ToSByte(tz.Number),
                    Periods = tz.Intervals.Select(i => new Schedule_period
                    {
                        Day_mask = (sbyte)(i.Day & 127),
                        Begin_minute = (short)(i.BeginTime.Hour * 60 + i.BeginTime.Minute),
                        End_minute = (short)(i.EndTime.Hour * 60 + i.EndTime.Minute)
                    }).ToList()
                });
            }
            if (timeZones == null)
            {
                schedules.Add(new Access_schedule
                {
                    Schedule_index = ALWAYS_SCHEDULE,
                    Periods = new List<Schedule_period> { new Schedule_period { Day_mask = 127, Begin_minute = 0, End_minute = 24 * 60 - 1 } }
                });
            }
        }

        /// <summary>
        /// After a level change: removes from the terminal the users read from it (deviceUsers)
        /// that have no access here any more, and writes every user that has.
        /// </summary>
        internal static Msg LevelDynamic(Dictionary<string, User_DB_record> deviceUsers, string coreId, Client client, ISendMsg msgSender, SigmaType sigmaType)
        {
            var usersandtz = AssociateUsersToTimeZone(coreId, null);
            var stale = new THashSet<string>();
            foreach (var id in deviceUsers.Keys)
            {
                int tz;
                if (!usersandtz.TryGetValue(id, out tz) || tz == 0)
                    stale.Add(id);
            }
            if (stale.Count > 0)
                client.user_DB_delete_records(stale);
            return new CmSetUser(usersandtz.Where(p => p.Value != 0).ToDictionary(p => p.Key, p => p.Value), client, SprParser.Get(), msgSender, sigmaType).Send();
        }

        internal static List<Template> createTemplates(List<User_templates> templates)
        {
            return templates.Select(t => new Template
            {
                FingerprintTemplate = t.Template_data,
                FingerprintNumber = (Finger)t.Template_number,
                TemplateNumber = true,
                BioStatus = t.Bio_status,
                TemplateType = t.Template_type
            }).ToList();
        }

        internal static Date_time ConvertDateTimeToDate_time(DateTime dateTime)
        {
            return new Date_time { Year = dateTime.Year, Month = dateTime.Month, Day = dateTime.Day, Hour = dateTime.Hour, Minute = dateTime.Minute, Second = dateTime.Second };
        }
    }
}

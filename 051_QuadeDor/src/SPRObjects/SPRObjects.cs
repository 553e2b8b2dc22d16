// The server's access-database types (declared nowhere; written from Root's import and dynamic
// push and from 024's badge editor): time zones, access levels and their assignments,
// departments, cardholders, badges, badge types and statuses. Property names are the server's.
using System;
using System.Collections.Generic;
using CfgObjects;
using JaldeRen;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SPRObjects
{
    [LNLTypeName("Lnl_TimeZone")]
    public class LNLTimeZone : LNLBaseCfg
    {
        [LNLKey] public int ID { get; set; }
        public string Name { get; set; }

        internal override string ElrevexName => Name;
        internal override string ElrevexID => ID.ToString();
    }

    [LNLTypeName("Lnl_TimeZoneInterval")]
    public class LNLTimeZoneInterval : LNLBaseCfg
    {
        [LNLKey] public int ID { get; set; }
        public int TimezoneID { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public bool Sunday { get; set; }
        public bool HolidayType1 { get; set; }
        public bool HolidayType2 { get; set; }
        public bool HolidayType3 { get; set; }
        public bool HolidayType4 { get; set; }
        public bool HolidayType5 { get; set; }
        public bool HolidayType6 { get; set; }
        public bool HolidayType7 { get; set; }
        public bool HolidayType8 { get; set; }

        internal override string ElrevexName => ID.ToString();
        internal override string ElrevexID => ID.ToString();
        internal override string ElrevexParentID => TimezoneID.ToString();
    }

    /// <summary>The writable properties of a new access level.</summary>
    public class LNLAccessLevelProp
    {
        public string Name { get; set; }
        public bool IsElevatorLevel { get; set; }

        public LNLAccessLevelProp(string name, bool isElevatorLevel)
        {
            Name = name;
            IsElevatorLevel = isElevatorLevel;
        }
    }

    [LNLTypeName("Lnl_AccessLevel")]
    public class LNLAccessLevel : LNLBaseCfg, ILNLIDObjectBase
    {
        [LNLKey] public int ID { get; set; }
        public string Name { get; set; }

        internal override string ElrevexName => Name;
        internal override string ElrevexID => ID.ToString();
    }

    [LNLTypeName("Lnl_AccessLevelReaderAssignment")]
    public class LNLAccessLevelReaderAssignment : LNLBaseCfg
    {
        public int AccessLevelID { get; set; }
        public int PanelID { get; set; }
        public int ReaderID { get; set; }
        public int TimezoneID { get; set; }

        internal override string ElrevexName => $"{AccessLevelID}:{PanelID}.{ReaderID}";
        internal override string ElrevexID => ElrevexName;
        internal override string ElrevexParentID => AccessLevelID.ToString();
    }

    [LNLTypeName("Lnl_AccessLevelBadgeAssignment")]
    public class LNLAccessLevelBadgeAssignment : LNLBaseCfg
    {
        public int AccessLevelID { get; set; }
        public int BadgeKey { get; set; }

        internal override string ElrevexName => $"{AccessLevelID}:{BadgeKey}";
        internal override string ElrevexID => ElrevexName;
        internal override string ElrevexParentID => BadgeKey.ToString();
    }

    [LNLTypeName("Lnl_Department")]
    public class LNLDepartment : LNLBaseCfg, ILNLIDObjectBase
    {
        [LNLKey] public int ID { get; set; }
        public string Name { get; set; }

        internal override string ElrevexName => Name;
        internal override string ElrevexID => ID.ToString();
    }

    [LNLTypeName("Lnl_Cardholder")]
    public class LNLCardholder : LNLBaseCfg
    {
        [LNLKey] public int ID { get; set; }
        public string LASTNAME { get; set; }
        public string FIRSTNAME { get; set; }
        public string MIDNAME { get; set; }
        public string PHONE { get; set; }
        public string EMAIL { get; set; }
        public string OPHONE { get; set; }
        public int? DEPT { get; set; }

        internal override string ElrevexName => LASTNAME;
        internal override string ElrevexID => ID.ToString();

        /// <summary>The core person's fields in the server's names (the reverse of the import's mapping).</summary>
        static JObject fields(User user)
        {
            return new JObject
            {
                { "LASTNAME", user.Name ?? string.Empty },
                { "FIRSTNAME", user.GetUserParam("surname", string.Empty) },
                { "MIDNAME", user.GetUserParam("patronymic", string.Empty) },
                { "PHONE", user.GetUserParam("phone", string.Empty) },
                { "EMAIL", user.GetUserParam("email", string.Empty) },
                { "OPHONE", user.GetUserParam("teleph_work", string.Empty) },
            };
        }

        internal static JObject CreateData(User user)
        {
            return fields(user);
        }

        /// <summary>The fields of the person that differ from this cardholder, with its ID; null when none differ.</summary>
        internal JObject GetChanges(User user, int id)
        {
            var current = JObject.FromObject(this);
            var changes = new JObject();
            foreach (var p in fields(user).Properties())
                if ((string)current[p.Name] != (string)p.Value && !(string.IsNullOrEmpty((string)current[p.Name]) && string.IsNullOrEmpty((string)p.Value)))
                    changes.Add(p.Name, p.Value);
            if (!changes.HasValues)
                return null;
            changes.Add("ID", id);
            return changes;
        }
    }

    [LNLTypeName("Lnl_Badge")]
    public class LNLBadge : LNLBaseCfg
    {
        [LNLKey] public int BADGEKEY { get; set; }
        public long ID { get; set; }
        public int PERSONID { get; set; }
        public int ISSUECODE { get; set; }
        public int? TYPE { get; set; }
        public int? STATUS { get; set; }
        public DateTime? ACTIVATE { get; set; }
        public DateTime? DEACTIVATE { get; set; }
        public int? USELIMIT { get; set; }
        public bool? APB_EXEMPT { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string PIN { get; set; }

        internal override string ElrevexName => ID.ToString();
        internal override string ElrevexID => BADGEKEY.ToString();
        internal override string ElrevexParentID => PERSONID.ToString();

        /// <summary>The identifier's core parameters: the badge key and card number.</summary>
        internal Dictionary<string, object> GetIntellectParameters()
        {
            return new Dictionary<string, object>
            {
                { "elrevex_id", BADGEKEY },
                { "card", ID },
                { "issue_code", ISSUECODE },
            };
        }
    }

    /// <summary>A badge type; the driver mirrors each as a core object under the root.</summary>
    [LNLTypeName("Lnl_BadgeType")]
    public class LNLBadgeType : LNLDeviceBaseCfg, ILNLIDObjectBase
    {
        [LNLKey] public int ID { get; set; }
        public string Name { get; set; }

        internal override string ElrevexName => Name;
        internal override string ElrevexID => "badgetype" + ID;
        internal override string IntellectCoreType => "LENELOG_BADGE_TYPE";
        internal override string IntellectCoreParentType => "LENELOG";
    }

    [LNLTypeName("Lnl_BadgeStatus")]
    public class LNLBadgeStatus : LNLBaseCfg, ILNLIDObjectBase
    {
        [LNLKey] public int ID { get; set; }
        public string Name { get; set; }

        internal override string ElrevexName => Name;
        internal override string ElrevexID => ID.ToString();
    }
}

namespace Calteto.Run.Types
{
    using DRAREREX.Misc;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// An object that stands both in the lock server (under CaltetoId, its Ext*ID there) and in the
    /// core (under IntellectId): InCalteto / InIntellect say on which side it is known.
    /// </summary>
    public abstract class CaltetoObject
    {
        public string CaltetoId { get; set; }
        public string IntellectId { get; set; }
        public string Name { get; set; }
        public bool InCalteto { get; set; }
        public bool InIntellect { get; set; }
        /// <summary>The lock side changed what the core holds: an update is due.</summary>
        public bool Changed { get; set; }

        /// <summary>The core's object type ("CALTETO_DOOR"...).</summary>
        public abstract string IntellectType { get; }
        /// <summary>The id element in the lock server ("ExtDoorID"...).</summary>
        public abstract string ExtIdName { get; }

        public virtual void LoadFromXml(XmlNode node)
        {
            CaltetoId = CaltetoDBAuditTrail.text(node, ExtIdName);
            Name = CaltetoDBAuditTrail.text(node, "Name");
        }

        /// <summary>Takes the lock-side values of another copy; true when something changed.</summary>
        public virtual bool CopyLockSide(CaltetoObject other)
        {
            bool changed = Name != other.Name;
            Name = other.Name;
            return changed;
        }

        /// <summary>An object of the core: its id, its name and calteto_id, the id in the lock server.</summary>
        public virtual void LoadFromIntellect(Msg msg)
        {
            IntellectId = msg.SourceId;
            CaltetoId = msg.GetParam("calteto_id");
            Name = msg.GetParam("name");
        }

        public virtual Dictionary<string, object> GetCaltetoParams()
        {
            return new Dictionary<string, object> { { ExtIdName, CaltetoId }, { "Name", Name } };
        }

        public virtual Dictionary<string, object> GetIntellectParams()
        {
            return new Dictionary<string, object> { { "name", Name }, { "calteto_id", CaltetoId } };
        }

        internal static IEnumerable<XElement> elements(string name, IEnumerable<string> values)
        {
            return values.Select(v => new XElement(name, v)).ToList();
        }

        internal static List<string> split(string list)
        {
            return (list ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
        }
    }

    public class CaltetoDoor : CaltetoObject
    {
        public override string IntellectType { get { return "CALTETO_DOOR"; } }
        public override string ExtIdName { get { return "ExtDoorID"; } }
    }

    /// <summary>A zone: a group of doors (DoorIds in the lock server, IntellectDoorIds in the core's "doors").</summary>
    public class CaltetoZone : CaltetoObject
    {
        public List<string> DoorIds = new List<string>();
        public List<string> IntellectDoorIds = new List<string>();

        public override string IntellectType { get { return "CALTETO_ZONE"; } }
        public override string ExtIdName { get { return "ExtZoneID"; } }

        public override void LoadFromXml(XmlNode node)
        {
            base.LoadFromXml(node);
            DoorIds = node.SelectNodes("DoorList/ExtDoorID").Cast<XmlNode>().Select(n => n.InnerText).ToList();
        }

        public override bool CopyLockSide(CaltetoObject other)
        {
            bool changed = base.CopyLockSide(other);
            List<string> doors = ((CaltetoZone)other).DoorIds;
            changed |= !doors.SequenceEqual(DoorIds);
            DoorIds = doors;
            return changed;
        }

        public override void LoadFromIntellect(Msg msg)
        {
            base.LoadFromIntellect(msg);
            IntellectDoorIds = split(msg.GetParam("doors"));
        }

        public override Dictionary<string, object> GetCaltetoParams()
        {
            Dictionary<string, object> result = base.GetCaltetoParams();
            result["DoorList"] = elements("ExtDoorID", DoorIds);
            return result;
        }

        public override Dictionary<string, object> GetIntellectParams()
        {
            Dictionary<string, object> result = base.GetIntellectParams();
            result["doors"] = string.Join(",", IntellectDoorIds);
            return result;
        }
    }

    /// <summary>
    /// An access level of the core, a group in the lock server (ExtGroupID = the level's number):
    /// its readers (doors or zones of this driver, each with a time zone) become door and zone
    /// permissions.
    /// </summary>
    public class AccessLevel : CaltetoObject
    {
        public class Reader
        {
            public string IntellectId;
            public string Type;
            public string Timezone;
            public string CaltetoId;
        }

        public List<Reader> Readers = new List<Reader>();

        public override string IntellectType { get { return "LEVEL"; } }
        public override string ExtIdName { get { return "ExtGroupID"; } }

        /// <summary>A SETUP_LEVEL message: level, name, READER table (reader_id, reader_type, time_zone).</summary>
        public override void LoadFromIntellect(Msg msg)
        {
            IntellectId = msg.GetParam("level");
            CaltetoId = IntellectId;
            Name = msg.GetParam("name");
            Readers.Clear();
            int count = msg.GetParamAsInt32("READER.reader_id.count");
            for (int i = 0; i < count; i++)
            {
                Readers.Add(new Reader
                {
                    IntellectId = msg.GetParam("READER", "reader_id", i),
                    Type = msg.GetParam("READER", "reader_type", i),
                    Timezone = msg.GetParam("READER", "time_zone", i),
                });
            }
        }

        public override Dictionary<string, object> GetCaltetoParams()
        {
            Dictionary<string, object> result = base.GetCaltetoParams();
            result["DoorList"] = permissions("CALTETO_DOOR", "Door", "ExtDoorID");
            result["ZoneList"] = permissions("CALTETO_ZONE", "Zone", "ExtZoneID");
            return result;
        }

        List<XElement> permissions(string type, string element, string idName)
        {
            return Readers.Where(r => r.Type == type && !string.IsNullOrEmpty(r.CaltetoId))
                .Select(r => new XElement(element, new XElement(idName, r.CaltetoId), new XElement("TimezoneTableID", r.Timezone))).ToList();
        }
    }

    /// <summary>A person of the core, a user in the lock server (ExtUserID = person_id), in the groups of its levels.</summary>
    public class CaltetoUser : CaltetoObject
    {
        public List<string> LevelIds = new List<string>();
        public List<string> GroupIds = new List<string>();

        public override string IntellectType { get { return "PERSON"; } }
        public override string ExtIdName { get { return "ExtUserID"; } }

        /// <summary>A SETUP_PERSON message: person_id, name, level_id (a list).</summary>
        public override void LoadFromIntellect(Msg msg)
        {
            IntellectId = msg.GetParam("person_id");
            CaltetoId = IntellectId;
            Name = msg.GetParam("name");
            LevelIds = split(msg.GetParam("level_id"));
        }

        public override Dictionary<string, object> GetCaltetoParams()
        {
            Dictionary<string, object> result = base.GetCaltetoParams();
            result["GroupList"] = elements("ExtGroupID", GroupIds);
            return result;
        }
    }
}

namespace Calteto.Run
{
    using DRAREREX.Misc;
    using JaldeRen;
    using Run.Types;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>Logs an error reply to a queued command.</summary>
    public abstract class QueuedCommandSender : ICommandSender
    {
        public event EventHandler<CommandArgs> SendCommand;

        protected void send(CommandArgs command)
        {
            EventHandler<CommandArgs> handler = SendCommand;
            if (handler != null) handler(this, command);
        }

        public virtual void ProcessResponse(CommandArgs response)
        {
            if (CaltetoException.IsException(response))
                Calteto.Log.WarnFormat("{0}: {1}", response.CmdName, new CaltetoException(response.CmdParam));
        }
    }

    /// <summary>The key encoders of the lock server (data set Dataset_encoders) and their CALTETO_ENCODER objects.</summary>
    public class Encoders : QueuedCommandSender
    {
        readonly object _locker = new object();
        readonly Dictionary<string, string> _encoders = new Dictionary<string, string>();
        readonly Dictionary<string, string> _intellectToCalteto = new Dictionary<string, string>();

        public event EventHandler<CaltetoCommandExceptionArgs> ServerException;

        public void Clear()
        {
            lock (_locker) _encoders.Clear();
        }

        /// <summary>Rows with the columns ID and Name.</summary>
        public void ParseRows(List<Dictionary<string, string>> rows)
        {
            lock (_locker)
                foreach (Dictionary<string, string> row in rows)
                {
                    string id, name;
                    if (!row.TryGetValue("ID", out id) || string.IsNullOrEmpty(id)) continue;
                    row.TryGetValue("Name", out name);
                    _encoders[id] = name ?? id;
                }
        }

        /// <summary>Core objects for the encoders the core hasn't yet.</summary>
        public Msg[] GetAutoConfigList(string sourceId)
        {
            lock (_locker)
                return _encoders.Where(e => !_intellectToCalteto.ContainsValue(e.Key))
                    .Select(e => CoreMessageHelper.GetCreateObjectMessage("CALTETO_ENCODER", sourceId, new Dictionary<string, object> { { "name", e.Value }, { "calteto_id", e.Key } }))
                    .ToArray();
        }

        /// <summary>INIT/SET_PARAMS/DELETE keep the core's encoders; ASSIGN_KEY / UPDATE_KEY encode the key of person_id.</summary>
        public void ProcessIntellectMessage(Msg msg)
        {
            switch (msg.Action)
            {
                case "INIT":
                case "SET_PARAMS":
                    lock (_locker) _intellectToCalteto[msg.SourceId] = msg.GetParam("calteto_id");
                    break;
                case "DELETE":
                    lock (_locker) _intellectToCalteto.Remove(msg.SourceId);
                    break;
                case "ASSIGN_KEY":
                    AssingKey(msg.SourceId, msg.GetParam("person_id"));
                    break;
                case "UPDATE_KEY":
                    UpdateKey(msg.SourceId, msg.GetParam("person_id"));
                    break;
            }
        }

        /// <summary>Writes a new key for the user on the encoder (a core id, or the lock-side id).</summary>
        public void AssingKey(string encoderId, string userCaltetoId)
        {
            send(SHIP.CreateCommand("Encoder", "AssignKey", keyParams(encoderId, userCaltetoId)));
        }

        /// <summary>Rewrites the user's present key on the encoder.</summary>
        public void UpdateKey(string encoderId, string userCaltetoId)
        {
            send(SHIP.CreateCommand("Encoder", "UpdateKey", keyParams(encoderId, userCaltetoId)));
        }

        Dictionary<string, object> keyParams(string encoderId, string userCaltetoId)
        {
            string caltetoId;
            lock (_locker)
                if (!_intellectToCalteto.TryGetValue(encoderId, out caltetoId) || string.IsNullOrEmpty(caltetoId))
                    caltetoId = encoderId;
            return new Dictionary<string, object> { { "EncoderID", caltetoId }, { "ExtUserID", userCaltetoId } };
        }

        public override void ProcessResponse(CommandArgs response)
        {
            base.ProcessResponse(response);
            EventHandler<CaltetoCommandExceptionArgs> handler = ServerException;
            if (CaltetoException.IsException(response) && handler != null)
                handler(this, new CaltetoCommandExceptionArgs(new CaltetoException(response.CmdParam).ToString()));
        }
    }

    /// <summary>The holiday calendar of the lock server from the core's SETUP_HOLIDAY (day0, day1, ...).</summary>
    public class Calendar : QueuedCommandSender
    {
        static readonly string[] DATE_FORMATS = { "dd-MM-yyyy", "dd-MM-yy", "dd.MM.yyyy", "yyyy-MM-dd" };

        public void SetupCalendar(Msg msg)
        {
            List<string> days = new List<string>();
            DateTime date;
            for (int i = 0; msg.ContainsParam("day" + i); i++)
                if (DateTime.TryParseExact(msg.GetParam("day" + i), DATE_FORMATS, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    days.Add(date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                else
                    Calteto.Log.WarnFormat("Holiday day{0} '{1}' is not a date", i, msg.GetParam("day" + i));
            send(SHIP.CreateCommand("CaltetoDBCalendar", "InsertOrUpdate", new Dictionary<string, object>
            {
                { "CalendarID", 1 },
                { "DayList", days.Select(d => new XElement("Day", d)).ToList() },
            }));
        }
    }

    /// <summary>The time zones of the core (SETUP_TIMEZONE: time_zone, name, INTERVAL table time1/time2/days) as lock-server timezone tables.</summary>
    public class CaltetoDBTimezoneTable : QueuedCommandSender
    {
        public void SetupTimezone(Msg msg)
        {
            int number;
            if (!int.TryParse(msg.GetParam("time_zone"), out number))
            {
                Calteto.Log.WarnFormat("Time zone without number: {0}", msg);
                return;
            }
            if (msg.Action == "SETUP_DELTIMEZONE")
            {
                send(SHIP.CreateCommand("CaltetoDBTimezoneTable", "Delete", new Dictionary<string, object> { { "TimezoneTableID", number } }));
                return;
            }
            List<XElement> periods = new List<XElement>();
            int count = msg.GetParamAsInt32("INTERVAL.days.count");
            for (int i = 0; i < count; i++)
                periods.Add(new XElement("Period",
                    new XElement("StartTime", msg.GetParam("INTERVAL", "time1", i)),
                    new XElement("EndTime", msg.GetParam("INTERVAL", "time2", i)),
                    new XElement("DayMask", msg.GetParam("INTERVAL", "days", i))));
            send(SHIP.CreateCommand("CaltetoDBTimezoneTable", "InsertOrUpdate", new Dictionary<string, object>
            {
                { "TimezoneTableID", number },
                { "Name", msg.GetParam("name") },
                { "PeriodList", periods },
            }));
        }
    }

    /// <summary>
    /// The access-control configuration the core hands in acs_param: its SETUP_TIMEZONE,
    /// SETUP_HOLIDAY, SETUP_LEVEL and SETUP_PERSON messages, one a line in the core's message text.
    /// </summary>
    public class ACSParser
    {
        readonly List<Msg> _messages = new List<Msg>();

        /// <summary>False when a line is not a message.</summary>
        public bool Parse(string text)
        {
            _messages.Clear();
            foreach (string line in text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (line.Trim().Length == 0) continue;
                Msg msg = new Msg(line.Trim());
                if (string.IsNullOrEmpty(msg.SourceType) || string.IsNullOrEmpty(msg.Action)) return false;
                _messages.Add(msg);
            }
            return true;
        }

        public Msg[] GetUsers() { return byAction("SETUP_PERSON"); }

        public Msg[] GetTimezones() { return byAction("SETUP_TIMEZONE"); }

        /// <summary>The last SETUP_HOLIDAY, or one without days.</summary>
        public Msg GetCalendar()
        {
            return byAction("SETUP_HOLIDAY").LastOrDefault() ?? new Msg("CALTETO", string.Empty, "SETUP_HOLIDAY");
        }

        public List<AccessLevel> GetAccessLevels()
        {
            return byAction("SETUP_LEVEL").Select(m => { AccessLevel level = new AccessLevel(); level.LoadFromIntellect(m); return level; })
                .Where(l => !string.IsNullOrEmpty(l.IntellectId)).ToList();
        }

        Msg[] byAction(string action) { return _messages.Where(m => m.Action == action).ToArray(); }
    }

    public static class Utils
    {
        /// <summary>Core door actions and the OnlineDoor actions of the lock server (the core's is the upper-cased one).</summary>
        static readonly string[] DOOR_COMMANDS = { "Open", "Close", "EmergencyOpen", "EmergencyClose", "EndOfEmergency" };

        public static Msg CreateMsg(string type, string id, string action, DateTime time)
        {
            Msg msg = new Msg(type, id, action);
            msg.SetParamAsDateTime(time, "date", "time");
            return msg;
        }

        /// <summary>With a text in param0 (none when empty).</summary>
        public static Msg CreateMsg(string type, string id, string action, string text, DateTime time)
        {
            Msg msg = CreateMsg(type, id, action, time);
            if (!string.IsNullOrEmpty(text)) msg.SetParam(Msg.PARAM0, text);
            return msg;
        }

        /// <summary>An event: the operator in user_id, the person in person_id (each only when given), then the other parameters.</summary>
        public static Msg CreateMsg(string type, string id, string action, string userId, string personId, Dictionary<string, string> parameters, DateTime time)
        {
            Msg msg = CreateMsg(type, id, action, time);
            if (!string.IsNullOrEmpty(userId)) msg.SetParam("user_id", userId);
            if (!string.IsNullOrEmpty(personId)) msg.SetParam("person_id", personId);
            foreach (KeyValuePair<string, string> param in parameters) msg.SetParam(param.Key, param.Value);
            return msg;
        }

        /// <summary>UPDATE_OBJECT of an object of the core (the sender's id is only logged).</summary>
        public static Msg CreateUpdateMessage(string senderId, string objType, string objId, Dictionary<string, string> parameters)
        {
            Calteto.Log.DebugFormat("{0} updates {1} {2}", senderId, objType, objId);
            return CoreMessageHelper.GetUpdateObjectMessage(objType, objId, parameters.ToDictionary(p => p.Key, p => (object)p.Value));
        }

        /// <summary>A key pass at a door: opened or closed by a key.</summary>
        public static bool IsAccessEvent(string eventName)
        {
            return eventName == Properties.Resources.DoorOpenedKey || eventName == Properties.Resources.DoorClosedKey;
        }

        public static bool IsDoorCloseEvent(string eventName)
        {
            return eventName == Properties.Resources.DoorClosedKey;
        }

        public static string GetInnerNodeName(string listName, string elementName)
        {
            return listName + "/" + elementName;
        }

        /// <summary>The OnlineDoor action of a core door action; empty when it has none.</summary>
        public static string GetCaltetoDoorCommand(string action)
        {
            return DOOR_COMMANDS.FirstOrDefault(c => c.ToUpperInvariant() == action) ?? string.Empty;
        }
    }
}

namespace Calteto.Run.Types
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;

    /// <summary>States the driver sets on its core objects.</summary>
    public static class IntellectStates
    {
        public const string Normal = "NORMAL";
        public const string Unknown = "UNKNOWN";
    }

    /// <summary>Formats of the parameters the driver keeps on its core objects.</summary>
    public static class ParamForObject
    {
        /// <summary>last_audit_trail on the CALTETO object: the newest audit event read.</summary>
        public const string LAST_AUDIT_TRAIL_FORMAT = "yyyy-MM-dd HH:mm:ss";
    }

    /// <summary>Booleans in the server's replies: "1"/"0" or "true"/"false".</summary>
    public static class BoolParser
    {
        public static bool Parse(string text)
        {
            text = (text ?? string.Empty).Trim();
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>A date and time as the server writes it, in filters and lists.</summary>
    public class CaltetoDateTime
    {
        public const string FORMAT = "yyyy-MM-ddTHH:mm:ss";
        readonly DateTime _value;

        public CaltetoDateTime(DateTime value) { _value = value; }

        /// <summary>DateTime.MinValue when the text is not a date.</summary>
        public static DateTime Parse(string text)
        {
            DateTime value;
            return DateTime.TryParseExact((text ?? string.Empty).Trim(), FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : DateTime.MinValue;
        }

        public override string ToString() { return _value.ToString(FORMAT, CultureInfo.InvariantCulture); }
    }

    /// <summary>How the server names doors and users in the audit trail.</summary>
    public enum DoorIDAs { DoorID = 0, ExtDoorID = 1 }

    public enum UserIDAs { UserID = 0, ExtUserID = 1 }

    /// <summary>Who caused an audit event.</summary>
    public enum AuditSubjectType { Cardholder = 0, SoftwareOperator = 1, Door = 2 }

    /// <summary>Which reader of the door an event came from.</summary>
    public enum IsExitDesc { EntryReader = 0, ExitReader = 1, Unknown = 2 }

    /// <summary>
    /// Operations of the audit trail. The driver reports each under the resource string of the
    /// same name; a code not listed here has no name and is only logged.
    /// </summary>
    public enum AuditOperation
    {
        DoorOpenedKey = 17,
        DoorClosedKey = 18,
        AccessDeniedKey = 33,
        DoorOpenedFromHost = 40,
        DoorClosedFromHost = 41,
        DoorLeftOpen = 50,
        DoorForced = 51,
        UserChangedFromHost = 60,
        KeyEncodedFromHost = 61,
        DoorOnline = 0x3e8,
        DoorOffline = 0x3e9,
    }

    /// <summary>One event of the audit trail (an element CaltetoDBAuditTrail).</summary>
    public class CaltetoDBAuditTrail
    {
        public int OperationCode { get; set; }
        public AuditOperation Operation { get { return (AuditOperation)OperationCode; } }
        public IsExitDesc IsExit { get; set; }
        public string DoorID { get; set; }
        public AuditSubjectType SubjectType { get; set; }
        public string SubjectID { get; set; }
        public DateTime EventDateTime { get; set; }

        public static CaltetoDBAuditTrail FromXml(XmlNode node)
        {
            int op, isExit, subjectType;
            int.TryParse(text(node, "Operation"), out op);
            if (!int.TryParse(text(node, "IsExit"), out isExit)) isExit = (int)IsExitDesc.Unknown;
            int.TryParse(text(node, "SubjectType"), out subjectType);
            return new CaltetoDBAuditTrail
            {
                OperationCode = op,
                IsExit = (IsExitDesc)isExit,
                DoorID = text(node, "DoorID"),
                SubjectType = (AuditSubjectType)subjectType,
                SubjectID = text(node, "SubjectID"),
                EventDateTime = CaltetoDateTime.Parse(text(node, "EventDateTime")),
            };
        }

        internal static string text(XmlNode node, string name)
        {
            XmlNode child = node.SelectSingleNode(name);
            return child == null ? string.Empty : child.InnerText;
        }
    }

    /// <summary>The request CaltetoDBAuditTrail.Read.</summary>
    public class InAuditTrail
    {
        public int MaxCount { get; set; }
        public DoorIDAs ShowDoorIDAs { get; set; }
        public UserIDAs ShowUserIDAs { get; set; }
        public string FilterExpression { get; set; }

        public Dictionary<string, object> GetParams()
        {
            return new Dictionary<string, object>
            {
                { "MaxCount", MaxCount },
                { "ShowDoorIDAs", (int)ShowDoorIDAs },
                { "ShowUserIDAs", (int)ShowUserIDAs },
                { "FilterExpression", FilterExpression },
            };
        }
    }

    /// <summary>The reply to CaltetoDBAuditTrail.Read: a list of events, oldest first.</summary>
    public class OutAuditTrail
    {
        public List<CaltetoDBAuditTrail> Events { get; private set; }

        public OutAuditTrail() { Events = new List<CaltetoDBAuditTrail>(); }

        public void LoadFromXml(XmlNode param)
        {
            Events.Clear();
            if (param == null) return;
            foreach (XmlNode node in param.SelectNodes("CaltetoDBAuditTrailList/CaltetoDBAuditTrail"))
                Events.Add(CaltetoDBAuditTrail.FromXml(node));
        }
    }

    /// <summary>The request Dataset.GetRows: rows of a named data set.</summary>
    public class OutGetRows
    {
        public string DbEntityName { get; set; }
        public int MaxRow { get; set; }

        public Dictionary<string, object> GetParams()
        {
            return new Dictionary<string, object> { { "DbEntityName", DbEntityName }, { "MaxRow", MaxRow } };
        }
    }

    /// <summary>The reply to Dataset.GetRows: RowList/Row elements, one child element a column.</summary>
    public class InGetRows
    {
        public class RowListData
        {
            public List<Dictionary<string, string>> Rows = new List<Dictionary<string, string>>();
        }

        public RowListData RowList { get; private set; }

        public InGetRows() { RowList = new RowListData(); }

        public void Parse(XmlNode param)
        {
            RowList.Rows.Clear();
            if (param == null) return;
            foreach (XmlNode row in param.SelectNodes("RowList/Row"))
            {
                var columns = new Dictionary<string, string>();
                foreach (XmlNode column in row.ChildNodes)
                    if (column.NodeType == XmlNodeType.Element) columns[column.Name] = column.InnerText;
                RowList.Rows.Add(columns);
            }
        }
    }
}

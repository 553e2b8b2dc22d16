// Stand-in for the core SDK's message class (the original can't be had): a message of the core
// with its object type, object id, action and named parameters, and its one-line wire text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DRAREREX.Misc
{
    /// <summary>
    /// Wire text: TYPE|ID|ACTION|name=value|name=value ... on one line; '\', '|', '=', CR and LF
    /// inside a field are escaped with '\'. Table cells are parameters "table.column.row".
    /// </summary>
    public class Msg : IEnumerable<KeyValuePair<string, string>>
    {
        public static string PARAM0 = "param0";
        public static char[] FORBIDDEN_CHARACTERS = { '\0' };

        readonly List<KeyValuePair<string, string>> _params = new List<KeyValuePair<string, string>>();

        public string SourceType { get; set; }
        public string SourceId { get; set; }
        public int SourceIdAsInt32 { get { int value; return int.TryParse(SourceId, out value) ? value : 0; } }
        public string Action { get; set; }

        public Msg(string text)
        {
            var fields = split(text ?? "");
            SourceType = fields.Count > 0 ? fields[0] : "";
            SourceId = fields.Count > 1 ? fields[1] : "";
            Action = fields.Count > 2 ? fields[2] : "";
            for (int i = 3; i < fields.Count; i++)
            {
                var eq = fields[i].IndexOf('\u0001');
                if (eq >= 0)
                    SetParam(fields[i].Substring(0, eq), fields[i].Substring(eq + 1));
            }
        }

        public Msg(string type, string id) : this(type, id, "") { }

        public Msg(string type, string id, string action)
        {
            SourceType = type ?? "";
            SourceId = id ?? "";
            Action = action ?? "";
        }

        /// <summary>
        /// With the parameters in the core's text form: name&lt;value&gt; entries, optionally
        /// separated by ',' (a value may hold nested &lt;...&gt;), e.g. "param0&lt;Started&gt;".
        /// Text that isn't in that form becomes param0.
        /// </summary>
        public Msg(string type, string id, string action, string parameters) : this(type, id, action)
        {
            parameters = parameters ?? "";
            var parsed = new List<KeyValuePair<string, string>>();
            int i = 0;
            while (i < parameters.Length)
            {
                var open = parameters.IndexOf('<', i);
                if (open <= i) break;
                int depth = 0, close = -1;
                for (int j = open; j < parameters.Length && close < 0; j++)
                {
                    if (parameters[j] == '<') depth++;
                    else if (parameters[j] == '>' && --depth == 0) close = j;
                }
                if (close < 0) break;
                parsed.Add(new KeyValuePair<string, string>(parameters.Substring(i, open - i).Trim(), parameters.Substring(open + 1, close - open - 1)));
                i = close + 1;
                while (i < parameters.Length && (parameters[i] == ',' || parameters[i] == ' ')) i++;
            }
            if (i < parameters.Length)
                SetParam(PARAM0, parameters);
            else
                foreach (var p in parsed) SetParam(p.Key, p.Value);
        }

        int indexOf(string name)
        {
            for (int i = 0; i < _params.Count; i++)
                if (string.Equals(_params[i].Key, name, StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        static string cell(string table, string column, int row)
        {
            return table + "." + column + "." + row.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The value, or null when the message has no such parameter.</summary>
        public string this[string name]
        {
            get { var i = indexOf(name); return i < 0 ? null : _params[i].Value; }
        }

        public bool ContainsParam(string name) { return indexOf(name) >= 0; }

        /// <summary>The names of the message's parameters, in their order.</summary>
        public IEnumerable<string> GetParamNames()
        {
            var names = new List<string>();
            foreach (var p in _params) names.Add(p.Key);
            return names;
        }
        public bool IsExists(string name) { return indexOf(name) >= 0; }

        /// <summary>The value, or "" when the message has no such parameter.</summary>
        public string GetParam(string name)
        {
            var i = indexOf(name);
            return i < 0 ? "" : _params[i].Value;
        }

        public string GetParam(string name, int maxLen)
        {
            var value = GetParam(name);
            return value.Length > maxLen ? value.Substring(0, maxLen) : value;
        }

        public string GetParam(string table, string column, int row) { return GetParam(cell(table, column, row)); }

        public int GetParamAsInt32(string name)
        {
            int value;
            return int.TryParse(GetParam(name).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public int GetParamAsInt32(string table, string column, int row) { return GetParamAsInt32(cell(table, column, row)); }

        public bool GetParamAsBool(string name)
        {
            var value = GetParam(name).Trim();
            int number;
            if (int.TryParse(value, out number))
                return number != 0;
            return string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        public byte GetParamAsByte(string name)
        {
            byte value;
            return byte.TryParse(GetParam(name).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (byte)0;
        }

        /// <summary>The value as a number with a point or a comma as decimal separator; 0 when it is none.</summary>
        public double GetParamAsDouble(string name)
        {
            double value;
            return double.TryParse(GetParam(name).Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        /// <summary>The object that sent the react: "__src_sender" where the core set it, else "sender".</summary>
        public string GetSrcSenderParam()
        {
            return ContainsParam("__src_sender") ? GetParam("__src_sender") : GetParam("sender");
        }

        public Guid GetParamAsGuid(string name)
        {
            Guid value;
            return Guid.TryParse(GetParam(name).Trim(), out value) ? value : Guid.Empty;
        }

        /// <summary>The converted value, or default(T) when the parameter is absent or the conversion fails.</summary>
        public T GetParamAs<T>(string name, Func<string, T> converter)
        {
            if (!ContainsParam(name))
                return default(T);
            try { return converter(GetParam(name)); }
            catch (Exception) { return default(T); }
        }

        public T GetParamAs<T>(string table, string column, int row, Func<string, T> converter) { return GetParamAs(cell(table, column, row), converter); }

        public void SetParam(string name, string value)
        {
            var item = new KeyValuePair<string, string>(name, value ?? "");
            var i = indexOf(name);
            if (i < 0) _params.Add(item); else _params[i] = item;
        }

        public void SetParamInt(string name, int value) { SetParam(name, value.ToString(CultureInfo.InvariantCulture)); }

        /// <summary>Numbers in the invariant culture, bools as 1 or 0.</summary>
        public void SetParam(string name, object value)
        {
            if (value is bool) SetParam(name, (bool)value ? "1" : "0");
            else SetParam(name, Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>A value of a named type, written as SetParam(name, object) writes it (007, 070).</summary>
        public void SetParam<T>(string name, T value) { SetParam(name, (object)value); }

        /// <summary>Writes the date as dd-MM-yy and the time as HH:mm:ss.</summary>
        public void SetParamAsDateTime(DateTime value, string dateParam, string timeParam)
        {
            SetParam(dateParam, value.ToString("dd-MM-yy", CultureInfo.InvariantCulture));
            SetParam(timeParam, value.ToString("HH:mm:ss", CultureInfo.InvariantCulture));
        }

        public void RemoveParam(string name)
        {
            var i = indexOf(name);
            if (i >= 0) _params.RemoveAt(i);
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return _params.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        /// <summary>A copy with the same type, id, action and parameters.</summary>
        public object Clone()
        {
            var copy = new Msg(SourceType, SourceId, Action);
            copy._params.AddRange(_params);
            return copy;
        }

        public override string ToString() { return ToString(int.MaxValue); }

        /// <summary>The wire text with each parameter value cut to maxValueLength characters.</summary>
        public string ToString(int maxValueLength)
        {
            var sb = new StringBuilder();
            escape(sb, SourceType); sb.Append('|');
            escape(sb, SourceId); sb.Append('|');
            escape(sb, Action);
            foreach (var p in _params)
            {
                sb.Append('|');
                escape(sb, p.Key);
                sb.Append('=');
                escape(sb, p.Value.Length > maxValueLength ? p.Value.Substring(0, maxValueLength) : p.Value);
            }
            return sb.ToString();
        }

        static void escape(StringBuilder sb, string text)
        {
            foreach (var c in text ?? "")
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '|': sb.Append("\\|"); break;
                    case '=': sb.Append("\\="); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    default: sb.Append(c); break;
                }
            }
        }

        /// <summary>Splits on unescaped '|' and unescapes; an unescaped '=' becomes \u0001.</summary>
        static List<string> split(string text)
        {
            var fields = new List<string>();
            var sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (c == '\\' && i + 1 < text.Length)
                {
                    var n = text[++i];
                    sb.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else if (c == '|') { fields.Add(sb.ToString()); sb.Clear(); }
                else if (c == '=' && fields.Count >= 3 && sb.ToString().IndexOf('\u0001') < 0) sb.Append('\u0001');
                else if (c != '\r' && c != '\n') sb.Append(c);
            }
            fields.Add(sb.ToString());
            return fields;
        }
    }
}

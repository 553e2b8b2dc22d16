// Stand-in for the access-engine vendor's .NET SDK W32_ACEInterface (036): AccessEngine (login, event
// distribution), ACEQuery (SELECT over the server's tables), ACEPersons/ACEVisitors/ACECards (writing
// persons, visitors, cards, authorizations, custom fields and PINs) and ACECommands (door, reader and
// controller commands), working on the in-memory server of AceServer.cs. Only the members 036 calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using W32_ACEInterface;

// The SDK's types stand in the global namespace, as 036 names them without a using.
public enum API_RETURN_CODES_CS
{
    API_SUCCESS = 0,
    RC_NO_ERROR = 0,
    RC_NOT_LOGGED_IN = 1,
    RC_LOGIN_FAILED = 2,
    RC_CONNECT_FAILED = 3,
    RC_NOT_FOUND = 4,
    RC_INVALID_PARAM = 5,
    RC_SQL_ERROR = 6,
    RC_DUPLICATE = 7,
}

public enum ACESexT { ACE_SEX_UNKNOWN = 0, ACE_SEX_MALE = 1, ACE_SEX_FEMALE = 2 }

public enum ACECardVariationT { ACE_CVAR_STANDARD = 0, ACE_CVAR_EXTENDED = 1 }

public enum ACECardTypeT { ACE_CTYPE_DEFAULT = 0, ACE_CTYPE_WIEGAND = 1 }

public class ACEDateT
{
    public readonly uint Day, Month, Year;
    public ACEDateT(uint day, uint month, uint year) { Day = day; Month = month; Year = year; }
    public override string ToString() { return Year == 0 ? "" : string.Format("{0:0000}-{1:00}-{2:00}", Year, Month, Day); }
}

public class ACEIntervalT
{
    public readonly uint Hour, Minute, Second;
    public ACEIntervalT(uint hour, uint minute, uint second) { Hour = hour; Minute = minute; Second = second; }
}

public class ACEBoolT
{
    readonly bool? _value;
    public ACEBoolT(bool value) { _value = value; }
    internal ACEBoolT(string text) { _value = text == null ? (bool?)null : text == "1"; }
    public bool IsNull() { return !_value.HasValue; }
    public bool Value() { return _value ?? false; }
    internal string Text { get { return _value.HasValue ? (_value.Value ? "1" : "0") : null; } }
}

public class ACEColumnValue
{
    public bool isNull = true;
    public string value;
}

public class AccessEngine
{
    internal AceServer Server { get { return AceServer.Current; } }
    bool _logged;
    internal string User;

    public API_RETURN_CODES_CS Login(string user, string password, string computer)
    {
        var host = (computer ?? "").Trim();
        if (!(host.Equals("localhost", StringComparison.OrdinalIgnoreCase) || host == "127.0.0.1"
              || host.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase)))
        {
            Server.Write("login {0} on {1}: no server there", user, computer);
            return API_RETURN_CODES_CS.RC_CONNECT_FAILED;
        }
        var account = Server.Rows("ACCOUNTS", "USERNAME", user).FirstOrDefault();
        if (account == null || AceServer.Get(account, "PASSWORD") != password)
        {
            Server.Write("login {0} refused", user);
            return API_RETURN_CODES_CS.RC_LOGIN_FAILED;
        }
        _logged = true;
        User = user;
        Server.Write("login {0}", user);
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    public API_RETURN_CODES_CS Logout()
    {
        if (!_logged) return API_RETURN_CODES_CS.RC_NOT_LOGGED_IN;
        _logged = false;
        Server.Unsubscribe();
        Server.Write("logout {0}", User);
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    public bool IsLogged() { return _logged; }

    public bool StartEventMessageDistribution(uint iLogNo, string hostName, string port, int iEncrypt)
    {
        return _logged && Server.Subscribe(iLogNo, hostName, port, iEncrypt);
    }

    public bool StopEventMessageDistribution()
    {
        Server.Unsubscribe();
        return true;
    }

    public string GetErrorString(API_RETURN_CODES_CS code)
    {
        switch (code)
        {
            case API_RETURN_CODES_CS.API_SUCCESS: return "Success";
            case API_RETURN_CODES_CS.RC_NOT_LOGGED_IN: return "Not logged in";
            case API_RETURN_CODES_CS.RC_LOGIN_FAILED: return "Login failed: wrong user name or password";
            case API_RETURN_CODES_CS.RC_CONNECT_FAILED: return "Server not reachable";
            case API_RETURN_CODES_CS.RC_NOT_FOUND: return "Object not found";
            case API_RETURN_CODES_CS.RC_INVALID_PARAM: return "Invalid parameter";
            case API_RETURN_CODES_CS.RC_SQL_ERROR: return "SQL error";
            case API_RETURN_CODES_CS.RC_DUPLICATE: return "Object already exists";
            default: return "Error " + (int)code;
        }
    }

    internal API_RETURN_CODES_CS Check() { return _logged ? API_RETURN_CODES_CS.API_SUCCESS : API_RETURN_CODES_CS.RC_NOT_LOGGED_IN; }
}

/// <summary>SELECT columns FROM tables [join T on A = B]... [WHERE condition] over the server's tables.</summary>
public class ACEQuery : IDisposable
{
    readonly AccessEngine _ace;
    List<string[]> _rows;
    int _pos = -1;
    int _columns;

    public ACEQuery(AccessEngine ace) { _ace = ace; }

    public API_RETURN_CODES_CS Select(string columns, string tables, string where)
    {
        var rc = _ace.Check();
        if (rc != API_RETURN_CODES_CS.API_SUCCESS) return rc;
        try
        {
            var cols = columns.Split(',').Select(c => c.Trim()).ToArray();
            var joined = join(tables);
            var cond = string.IsNullOrWhiteSpace(where) ? null : new Condition(where);
            _rows = joined.Where(r => cond == null || cond.Test(r)).Select(r => cols.Select(c => AceServer.Get(r, c)).ToArray()).ToList();
            _columns = cols.Length;
            _pos = -1;
            return API_RETURN_CODES_CS.API_SUCCESS;
        }
        catch (FormatException ex)
        {
            _ace.Server.Write("bad query {0} | {1} | {2}: {3}", columns, tables, where, ex.Message);
            return API_RETURN_CODES_CS.RC_SQL_ERROR;
        }
    }

    List<Dictionary<string, string>> join(string tables)
    {
        var parts = Regex.Split(tables.Trim(), @"\s+join\s+", RegexOptions.IgnoreCase);
        var result = rowsOf(parts[0].Trim());
        foreach (var part in parts.Skip(1))
        {
            var m = Regex.Match(part, @"^(\w+)\s+on\s+([\w.]+)\s*=\s*([\w.]+)$", RegexOptions.IgnoreCase);
            if (!m.Success) throw new FormatException("bad join " + part);
            var right = rowsOf(m.Groups[1].Value);
            string a = m.Groups[2].Value, b = m.Groups[3].Value;
            result = (from l in result
                      from r in right
                      let merged = merge(l, r)
                      where AceServer.Get(merged, a) != null && AceServer.Get(merged, a) == AceServer.Get(merged, b)
                      select merged).ToList();
        }
        return result;
    }

    List<Dictionary<string, string>> rowsOf(string table)
    {
        lock (_ace.Server.Tables)
            return _ace.Server.Table(table).Select(r => r.ToDictionary(kv => table + "." + kv.Key, kv => kv.Value, StringComparer.OrdinalIgnoreCase)).ToList();
    }

    static Dictionary<string, string> merge(Dictionary<string, string> a, Dictionary<string, string> b)
    {
        var m = new Dictionary<string, string>(a, StringComparer.OrdinalIgnoreCase);
        foreach (var kv in b) m[kv.Key] = kv.Value;
        return m;
    }

    public bool FetchNextRow() { return _rows != null && ++_pos < _rows.Count; }

    public int GetNumColumns() { return _columns; }

    public API_RETURN_CODES_CS GetRowData(int column, ACEColumnValue value)
    {
        if (_rows == null || _pos < 0 || _pos >= _rows.Count || column < 0 || column >= _columns) return API_RETURN_CODES_CS.RC_INVALID_PARAM;
        value.value = _rows[_pos][column];
        value.isNull = value.value == null;
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    public void Dispose() { _rows = null; }

    /// <summary>A WHERE condition: comparisons (= &lt;&gt; &lt; &gt; &lt;= &gt;=, is [not] null) joined by AND/OR, parentheses, 'text' with '' for a quote.</summary>
    sealed class Condition
    {
        readonly List<string> _tokens;
        int _pos;
        readonly Func<Dictionary<string, string>, bool> _test;

        internal Condition(string text)
        {
            _tokens = Regex.Matches(text, @"'(?:[^']|'')*'|<>|<=|>=|[=<>()]|[^\s=<>()']+").Cast<Match>().Select(m => m.Value).ToList();
            _test = parseOr();
            if (_pos != _tokens.Count) throw new FormatException("unexpected " + _tokens[_pos]);
        }

        internal bool Test(Dictionary<string, string> row) { return _test(row); }

        string peek() { return _pos < _tokens.Count ? _tokens[_pos] : null; }
        string next()
        {
            if (_pos >= _tokens.Count) throw new FormatException("condition ends early");
            return _tokens[_pos++];
        }

        Func<Dictionary<string, string>, bool> parseOr()
        {
            var left = parseAnd();
            while (string.Equals(peek(), "OR", StringComparison.OrdinalIgnoreCase))
            {
                next();
                var l = left; var r = parseAnd();
                left = row => l(row) || r(row);
            }
            return left;
        }

        Func<Dictionary<string, string>, bool> parseAnd()
        {
            var left = parseAtom();
            while (string.Equals(peek(), "AND", StringComparison.OrdinalIgnoreCase))
            {
                next();
                var l = left; var r = parseAtom();
                left = row => l(row) && r(row);
            }
            return left;
        }

        Func<Dictionary<string, string>, bool> parseAtom()
        {
            if (peek() == "(")
            {
                next();
                var inner = parseOr();
                if (next() != ")") throw new FormatException("missing )");
                return inner;
            }
            var left = operand(next());
            var op = next();
            if (op.Equals("is", StringComparison.OrdinalIgnoreCase))
            {
                var not = string.Equals(peek(), "not", StringComparison.OrdinalIgnoreCase);
                if (not) next();
                if (!string.Equals(next(), "null", StringComparison.OrdinalIgnoreCase)) throw new FormatException("is needs null");
                return row => (left(row) == null) != not;
            }
            var right = operand(next());
            switch (op)
            {
                case "=": return row => left(row) != null && right(row) != null && compare(left(row), right(row)) == 0;
                case "<>": return row => left(row) != null && right(row) != null && compare(left(row), right(row)) != 0;
                case "<": return row => left(row) != null && right(row) != null && compare(left(row), right(row)) < 0;
                case ">": return row => left(row) != null && right(row) != null && compare(left(row), right(row)) > 0;
                case "<=": return row => left(row) != null && right(row) != null && compare(left(row), right(row)) <= 0;
                case ">=": return row => left(row) != null && right(row) != null && compare(left(row), right(row)) >= 0;
                default: throw new FormatException("unknown operator " + op);
            }
        }

        static Func<Dictionary<string, string>, string> operand(string token)
        {
            if (token.StartsWith("'"))
            {
                var text = token.Substring(1, token.Length - 2).Replace("''", "'");
                return row => text;
            }
            if (token.Equals("null", StringComparison.OrdinalIgnoreCase)) return row => null;
            if (Regex.IsMatch(token, @"^-?[0-9.]+$")) return row => token;
            if (token.Equals("True", StringComparison.OrdinalIgnoreCase)) return row => "1";
            if (token.Equals("False", StringComparison.OrdinalIgnoreCase)) return row => "0";
            return row => AceServer.Get(row, token);
        }

        static int compare(string a, string b)
        {
            decimal x, y;
            if (decimal.TryParse(a, out x) && decimal.TryParse(b, out y)) return x.CompareTo(y);
            return string.CompareOrdinal(a, b);
        }
    }
}


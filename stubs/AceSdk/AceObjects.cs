// Stand-in for the access-engine SDK's write side (036): ACEPersons, ACEVisitors and ACECards edit the
// in-memory server's PERSONS/ACPERSONS/VISITORS/CARDS/ADDITIONALFIELDS/AUTHPERPERSON/AUTHPERVISITOR
// tables; ACECommands checks the device and logs (and raises the events of) the command.
using System;
using System.Collections.Generic;
using System.Linq;
using W32_ACEInterface;

// The SDK's types stand in the global namespace, as 036 names them without a using.
/// <summary>A person of the access engine: PERSONS + ACPERSONS rows, custom fields, authorizations, PIN.</summary>
public class ACEPersons : IDisposable
{
    protected readonly AccessEngine _ace;
    protected AceServer Server { get { return _ace.Server; } }
    protected string _persId;
    readonly Dictionary<string, string> _custom = new Dictionary<string, string>();
    readonly List<string> _addAuths = new List<string>(), _removeAuths = new List<string>();
    string _pin, _pinUntil;
    bool _pinChanged;

    public string FIRSTNAME, LASTNAME, ADDITIONALLASTNAME, PERSCLASSID, DEPARTMENT, NUMBERPLATE, PHONEPRIVATE,
        PHONEOFFICE, ACTIVITY, REASONSTAY, IDTYPE, IDNUMBER, EMAIL, PERSNO;

    public ACEPersons(AccessEngine ace) { _ace = ace; }

    protected virtual string ClassType { get { return null; } }
    protected virtual string AuthTable { get { return "AUTHPERPERSON"; } }
    protected virtual string OwnerColumn { get { return "PERSID"; } }
    protected virtual string OwnerId { get { return _persId; } }

    public API_RETURN_CODES_CS Get(string persId)
    {
        var rc = _ace.Check();
        if (rc != API_RETURN_CODES_CS.API_SUCCESS) return rc;
        var row = Server.Rows("PERSONS", "PERSID", persId).FirstOrDefault(r => AceServer.Get(r, "DATEDELETED") == null);
        if (row == null) return API_RETURN_CODES_CS.RC_NOT_FOUND;
        _persId = persId;
        FIRSTNAME = AceServer.Get(row, "FIRSTNAME"); LASTNAME = AceServer.Get(row, "LASTNAME");
        ADDITIONALLASTNAME = AceServer.Get(row, "ADDITIONALLASTNAME"); PERSCLASSID = AceServer.Get(row, "PERSCLASSID");
        DEPARTMENT = AceServer.Get(row, "DEPARTMENT"); NUMBERPLATE = AceServer.Get(row, "NUMBERPLATE");
        PHONEPRIVATE = AceServer.Get(row, "PHONEPRIVATE"); PHONEOFFICE = AceServer.Get(row, "PHONEOFFICE");
        ACTIVITY = AceServer.Get(row, "ACTIVITY"); REASONSTAY = AceServer.Get(row, "REASONSTAY");
        IDTYPE = AceServer.Get(row, "IDTYPE"); IDNUMBER = AceServer.Get(row, "IDNUMBER");
        EMAIL = AceServer.Get(row, "EMAIL"); PERSNO = AceServer.Get(row, "PERSNO");
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    public API_RETURN_CODES_CS SetPersClassId(string persClassId)
    {
        if (string.IsNullOrEmpty(persClassId) || !Server.Rows("PERSCLASSES", "PERSCLASSID", persClassId).Any())
            return API_RETURN_CODES_CS.RC_INVALID_PARAM;
        PERSCLASSID = persClassId;
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    /// <summary>Sets (null: clears) the custom field with this label; written on Add/Update.</summary>
    public API_RETURN_CODES_CS SetCustomFieldValue(string label, string value)
    {
        if (!Server.Rows("ADDITIONALFIELDDESCRIPTORS", "LABEL", label).Any()) return API_RETURN_CODES_CS.RC_INVALID_PARAM;
        _custom[label] = value;
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    public API_RETURN_CODES_CS ResetCustomFieldValue(string label) { return SetCustomFieldValue(label, null); }

    public API_RETURN_CODES_CS AddAuthorization(string authId)
    {
        if (!Server.Rows("AUTHORIZATIONS", "AUTHID", authId).Any()) return API_RETURN_CODES_CS.RC_NOT_FOUND;
        _addAuths.Add(authId);
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    public API_RETURN_CODES_CS RemoveAuthorization(string authId)
    {
        _removeAuths.Add(authId);
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    public API_RETURN_CODES_CS SetPin(string pin, ACEDateT validUntil)
    {
        if (string.IsNullOrEmpty(pin) || !pin.All(char.IsDigit) || pin.Length < 4 || pin.Length > 8) return API_RETURN_CODES_CS.RC_INVALID_PARAM;
        _pin = pin;
        _pinUntil = validUntil == null ? null : validUntil.ToString();
        _pinChanged = true;
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    public API_RETURN_CODES_CS ClearPin()
    {
        _pin = null; _pinUntil = null; _pinChanged = true;
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    public string GetPersonId() { return _persId; }

    public virtual API_RETURN_CODES_CS Add()
    {
        var rc = _ace.Check();
        if (rc != API_RETURN_CODES_CS.API_SUCCESS) return rc;
        string classType;
        rc = classOf(out classType);
        if (rc != API_RETURN_CODES_CS.API_SUCCESS) return rc;
        rc = checkUnique();
        if (rc != API_RETURN_CODES_CS.API_SUCCESS) return rc;
        lock (Server.Tables)
        {
            _persId = Server.NewId();
            var person = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["PERSID"] = _persId, ["PERSCLASS"] = classType, ["DATECREATED"] = DateTime.Now.ToString("s"), ["SEX"] = "0",
            };
            fill(person);
            Server.Table("PERSONS").Add(person);
            Server.Table("ACPERSONS").Add(new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["ID"] = Server.NewId(), ["PERSID"] = _persId });
            added();
            store();
        }
        Server.Write("{0} added {1} {2} {3}", GetType().Name, _persId, LASTNAME, FIRSTNAME);
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    protected virtual void added() { }

    public API_RETURN_CODES_CS Update()
    {
        var rc = _ace.Check();
        if (rc != API_RETURN_CODES_CS.API_SUCCESS) return rc;
        if (_persId == null) return API_RETURN_CODES_CS.RC_NOT_FOUND;
        rc = checkUnique();
        if (rc != API_RETURN_CODES_CS.API_SUCCESS) return rc;
        lock (Server.Tables)
        {
            var person = Server.Rows("PERSONS", "PERSID", _persId).First();
            fill(person);
            person["DATEUPDATED"] = DateTime.Now.ToString("s");
            store();
        }
        Server.Write("{0} updated {1} {2} {3}", GetType().Name, _persId, LASTNAME, FIRSTNAME);
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    public API_RETURN_CODES_CS Delete()
    {
        var rc = _ace.Check();
        if (rc != API_RETURN_CODES_CS.API_SUCCESS) return rc;
        if (_persId == null) return API_RETURN_CODES_CS.RC_NOT_FOUND;
        lock (Server.Tables)
            Server.Rows("PERSONS", "PERSID", _persId).ForEach(p => p["DATEDELETED"] = DateTime.Now.ToString("s"));
        Server.Write("{0} deleted {1}", GetType().Name, _persId);
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    API_RETURN_CODES_CS classOf(out string classType)
    {
        classType = ClassType;
        var cls = Server.Rows("PERSCLASSES", "PERSCLASSID", PERSCLASSID).FirstOrDefault();
        if (cls == null) return API_RETURN_CODES_CS.RC_INVALID_PARAM;
        classType = classType ?? AceServer.Get(cls, "PERSCLASSTYPE");
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    /// <summary>A unique custom field may hold a value on one living person only.</summary>
    API_RETURN_CODES_CS checkUnique()
    {
        foreach (var kv in _custom.Where(kv => kv.Value != null))
        {
            var desc = Server.Rows("ADDITIONALFIELDDESCRIPTORS", "LABEL", kv.Key).First();
            if (AceServer.Get(desc, "ISUNIQUE") != "1") continue;
            var clash = Server.Rows("ADDITIONALFIELDS", "FIELDDESCID", AceServer.Get(desc, "ID"))
                .Where(f => AceServer.Get(f, "VALUE") == kv.Value && AceServer.Get(f, "PERSID") != _persId)
                .Any(f => Server.Rows("PERSONS", "PERSID", AceServer.Get(f, "PERSID")).Any(p => AceServer.Get(p, "DATEDELETED") == null));
            if (clash) return API_RETURN_CODES_CS.RC_DUPLICATE;
        }
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    void fill(Dictionary<string, string> person)
    {
        person["FIRSTNAME"] = FIRSTNAME; person["LASTNAME"] = LASTNAME; person["ADDITIONALLASTNAME"] = ADDITIONALLASTNAME;
        person["PERSCLASSID"] = PERSCLASSID; person["DEPARTMENT"] = DEPARTMENT; person["NUMBERPLATE"] = NUMBERPLATE;
        person["PHONEPRIVATE"] = PHONEPRIVATE; person["PHONEOFFICE"] = PHONEOFFICE; person["ACTIVITY"] = ACTIVITY;
        person["REASONSTAY"] = REASONSTAY; person["IDTYPE"] = IDTYPE; person["IDNUMBER"] = IDNUMBER;
        person["EMAIL"] = EMAIL; person["PERSNO"] = PERSNO;
    }

    void store()
    {
        foreach (var kv in _custom)
        {
            var descId = AceServer.Get(Server.Rows("ADDITIONALFIELDDESCRIPTORS", "LABEL", kv.Key).First(), "ID");
            var fields = Server.Table("ADDITIONALFIELDS");
            fields.RemoveAll(f => AceServer.Get(f, "PERSID") == _persId && AceServer.Get(f, "FIELDDESCID") == descId);
            if (kv.Value != null)
                fields.Add(new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["ID"] = Server.NewId(), ["PERSID"] = _persId, ["FIELDDESCID"] = descId, ["VALUE"] = kv.Value });
        }
        _custom.Clear();
        var auths = Server.Table(AuthTable);
        foreach (var a in _removeAuths)
            auths.RemoveAll(r => AceServer.Get(r, OwnerColumn) == OwnerId && AceServer.Get(r, "AUTHID") == a);
        foreach (var a in _addAuths.Where(a => !auths.Any(r => AceServer.Get(r, OwnerColumn) == OwnerId && AceServer.Get(r, "AUTHID") == a)))
            auths.Add(new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["ID"] = Server.NewId(), [OwnerColumn] = OwnerId, ["PERSID"] = _persId, ["AUTHID"] = a });
        if (_addAuths.Count + _removeAuths.Count > 0)
            Server.Write("{0} {1} authorizations +[{2}] -[{3}]", GetType().Name, OwnerId, string.Join(",", _addAuths), string.Join(",", _removeAuths));
        _addAuths.Clear();
        _removeAuths.Clear();
        if (_pinChanged)
        {
            var ac = Server.Rows("ACPERSONS", "PERSID", _persId).First();
            ac["PIN"] = _pin;
            ac["PINVALIDUNTIL"] = _pinUntil;
            Server.Write("{0} {1} pin {2}", GetType().Name, _persId, _pin == null ? "cleared" : "set until " + (_pinUntil ?? ""));
            _pinChanged = false;
        }
    }

    public void Dispose() { }
}

/// <summary>A visitor: a person of class V with a VISITORS row; its authorizations stand in AUTHPERVISITOR.</summary>
public class ACEVisitors : ACEPersons
{
    string _visId;

    public ACEVisitors(AccessEngine ace) : base(ace) { }

    protected override string ClassType { get { return "V"; } }
    protected override string AuthTable { get { return "AUTHPERVISITOR"; } }
    protected override string OwnerColumn { get { return "VISID"; } }
    protected override string OwnerId { get { return _visId; } }

    public new API_RETURN_CODES_CS Get(string visId)
    {
        var row = Server.Rows("VISITORS", "VISID", visId).FirstOrDefault();
        if (row == null) return API_RETURN_CODES_CS.RC_NOT_FOUND;
        var rc = base.Get(AceServer.Get(row, "PERSID"));
        if (rc == API_RETURN_CODES_CS.API_SUCCESS) _visId = visId;
        return rc;
    }

    protected override void added()
    {
        _visId = Server.NewId();
        Server.Table("VISITORS").Add(new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["VISID"] = _visId, ["PERSID"] = _persId });
    }

    public string GetVisitorId() { return _visId; }
}

/// <summary>A card (badge) of the access engine: a CARDS row.</summary>
public class ACECards : IDisposable
{
    readonly AccessEngine _ace;
    string _cardId;
    public string CARDNO, CODEDATA, PERSID;
    public ACECardTypeT CODETYPE;
    public ACECardVariationT CODEVAR;
    public ACEBoolT PINLOCKED = new ACEBoolT((string)null);

    public ACECards(AccessEngine ace) { _ace = ace; }

    public API_RETURN_CODES_CS Get(string cardId)
    {
        var rc = _ace.Check();
        if (rc != API_RETURN_CODES_CS.API_SUCCESS) return rc;
        var row = _ace.Server.Rows("CARDS", "CARDID", cardId).FirstOrDefault(r => AceServer.Get(r, "DATEDELETED") == null);
        if (row == null) return API_RETURN_CODES_CS.RC_NOT_FOUND;
        _cardId = cardId;
        CARDNO = AceServer.Get(row, "CARDNO"); CODEDATA = AceServer.Get(row, "CODEDATA"); PERSID = AceServer.Get(row, "PERSID");
        CODETYPE = (ACECardTypeT)int.Parse(AceServer.Get(row, "CODETYPE") ?? "0");
        CODEVAR = (ACECardVariationT)int.Parse(AceServer.Get(row, "CODEVAR") ?? "0");
        PINLOCKED = new ACEBoolT(AceServer.Get(row, "PINLOCKED"));
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    public string GetCardId() { return _cardId; }

    public API_RETURN_CODES_CS Add()
    {
        var rc = _ace.Check();
        if (rc != API_RETURN_CODES_CS.API_SUCCESS) return rc;
        if (string.IsNullOrEmpty(CODEDATA)) return API_RETURN_CODES_CS.RC_INVALID_PARAM;
        lock (_ace.Server.Tables)
        {
            if (_ace.Server.Rows("CARDS", "CODEDATA", CODEDATA).Any(r => AceServer.Get(r, "DATEDELETED") == null)) return API_RETURN_CODES_CS.RC_DUPLICATE;
            _cardId = _ace.Server.NewId();
            var row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["CARDID"] = _cardId, ["PINLOCKED"] = "0", ["CODEVAR2"] = "0" };
            fill(row);
            _ace.Server.Table("CARDS").Add(row);
        }
        _ace.Server.Write("card added {0} code {1} person {2}", _cardId, CODEDATA, PERSID);
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    public API_RETURN_CODES_CS Update()
    {
        var rc = _ace.Check();
        if (rc != API_RETURN_CODES_CS.API_SUCCESS) return rc;
        if (_cardId == null) return API_RETURN_CODES_CS.RC_NOT_FOUND;
        if (PERSID != null && !_ace.Server.Rows("PERSONS", "PERSID", PERSID).Any()) return API_RETURN_CODES_CS.RC_NOT_FOUND;
        lock (_ace.Server.Tables)
        {
            var row = _ace.Server.Rows("CARDS", "CARDID", _cardId).First();
            fill(row);
            row["PINLOCKED"] = PINLOCKED.Text ?? AceServer.Get(row, "PINLOCKED");
        }
        _ace.Server.Write("card updated {0} code {1} person {2} pinlocked {3}", _cardId, CODEDATA, PERSID ?? "-", PINLOCKED.Text);
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    public API_RETURN_CODES_CS Delete()
    {
        var rc = _ace.Check();
        if (rc != API_RETURN_CODES_CS.API_SUCCESS) return rc;
        if (_cardId == null) return API_RETURN_CODES_CS.RC_NOT_FOUND;
        lock (_ace.Server.Tables)
            _ace.Server.Rows("CARDS", "CARDID", _cardId).ForEach(r => r["DATEDELETED"] = DateTime.Now.ToString("s"));
        _ace.Server.Write("card deleted {0}", _cardId);
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    void fill(Dictionary<string, string> row)
    {
        row["CARDNO"] = CARDNO; row["CODEDATA"] = CODEDATA; row["PERSID"] = PERSID;
        row["CODETYPE"] = ((int)CODETYPE).ToString(); row["CODEVAR"] = ((int)CODEVAR).ToString();
    }

    public void Dispose() { }
}

/// <summary>Door, reader and controller commands: the device must exist; each is logged, door commands raise the door's events.</summary>
public class ACECommands : IDisposable
{
    public enum Actions { COLD_START = 1, WARM_START = 2, ActResetAmcCold = 3, ActResetAmcWarm = 4 }
    public enum RdrCommands { RdrActWriteOutput = 1, RdrActSetEntryManual = 2, RdrActSetEntryBlock = 3 }
    public enum DoorCommands { DrActGrantAccess = 1, DrActBlock = 2 }

    readonly AccessEngine _ace;

    public ACECommands(AccessEngine ace) { _ace = ace; }

    API_RETURN_CODES_CS run(string device, string format, params object[] args)
    {
        var rc = _ace.Check();
        if (rc != API_RETURN_CODES_CS.API_SUCCESS) return rc;
        if (!_ace.Server.IsDevice(device))
        {
            _ace.Server.Write("refused " + string.Format(format, args) + ": no device " + device);
            return API_RETURN_CODES_CS.RC_NOT_FOUND;
        }
        _ace.Server.Write(format, args);
        return API_RETURN_CODES_CS.API_SUCCESS;
    }

    public API_RETURN_CODES_CS RequestStartMAC(string macId, int action) { return run(macId, "RequestStartMAC {0} {1}", macId, (Actions)action); }
    public API_RETURN_CODES_CS RequestSwitchMAC(string macId) { return run(macId, "RequestSwitchMAC {0}", macId); }
    public API_RETURN_CODES_CS RequestSynchronizeMAC(string macId) { return run(macId, "RequestSynchronizeMAC {0}", macId); }
    public API_RETURN_CODES_CS ActivateThreatLevel(string macId, int level) { return run(macId, "ActivateThreatLevel {0} {1}", macId, level); }
    public API_RETURN_CODES_CS DeactivateThreatLevel(string macId) { return run(macId, "DeactivateThreatLevel {0}", macId); }
    public API_RETURN_CODES_CS RequestStartAMC(string amcId, int action) { return run(amcId, "RequestStartAMC {0} {1}", amcId, (Actions)action); }
    public API_RETURN_CODES_CS SetAntiPassback(string readerId, bool active) { return run(readerId, "SetAntiPassback {0} {1}", readerId, active); }
    public API_RETURN_CODES_CS SetVideoVerification(string readerId, bool active) { return run(readerId, "SetVideoVerification {0} {1}", readerId, active); }
    public API_RETURN_CODES_CS ReaderCmd(string readerId, int activate, int cmd) { return run(readerId, "ReaderCmd {0} {1} {2}", readerId, activate, (RdrCommands)cmd); }
    public API_RETURN_CODES_CS RequestAccessReply(string readerId, string cardId, bool grant, string addCheck) { return run(readerId, "RequestAccessReply {0} card {1} grant {2}", readerId, cardId, grant); }
    public API_RETURN_CODES_CS RequestGrantAccess(string readerId, int openTime) { return run(readerId, "RequestGrantAccess {0} {1}", readerId, openTime); }
    public API_RETURN_CODES_CS RequestGrantDoorIn(string devId, int openTime) { return run(devId, "RequestGrantDoorIn {0} {1}", devId, openTime); }
    public API_RETURN_CODES_CS RequestGrantDoorOut(string devId, int openTime) { return run(devId, "RequestGrantDoorOut {0} {1}", devId, openTime); }
    public API_RETURN_CODES_CS RequestVerificationPersId(string devId, string persId) { return run(devId, "RequestVerificationPersId {0} {1}", devId, persId); }
    public API_RETURN_CODES_CS RequestVerificationCardId(string devId, string cardId) { return run(devId, "RequestVerificationCardId {0} {1}", devId, cardId); }

    public API_RETURN_CODES_CS DoorCmd(string doorId, int permanent, int cmd)
    {
        var rc = run(doorId, "DoorCmd {0} {1} {2}", doorId, permanent, (DoorCommands)cmd);
        if (rc != API_RETURN_CODES_CS.API_SUCCESS) return rc;
        // the door answers with its new state, as a controller does
        switch ((DoorCommands)cmd)
        {
            case DoorCommands.DrActGrantAccess: _ace.Server.RaiseEvent(permanent != 0 ? "ACS_DOOR_OPEN_PERM" : "ACS_DOOR_OPEN", doorId); break;
            case DoorCommands.DrActBlock: _ace.Server.RaiseEvent("ACS_DEVICE_BLOCKED", doorId); break;
        }
        return rc;
    }

    public void Dispose() { }
}


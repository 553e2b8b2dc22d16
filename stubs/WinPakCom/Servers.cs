// Stands in for the vendor's COM servers of part 083 (see Site.cs): the administration API
// (NCIHelperLib: Application, card holders, cards, access levels, devices, accounts) and the
// communication server (Accw.MTSCBServer with its callback), as classes carrying the servers' CLSIDs.
// Both work on Site.Current; calls fail with a COMException while the site is stopped.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using NCIHelperLib;
using WinPakCom;

namespace NCIHelperLib
{
    public interface IAccount { int AccountID { get; } string AccountName { get; } }
    public interface IAccessLevel { int AccessLevelID { get; } string AccessLevelName { get; } }

    public class Account : IAccount { public int AccountID { get; set; } public string AccountName { get; set; } }

    public class HWDevice
    {
        public int DeviceID { get; set; }
        public int HWDeviceID { get; set; }
        public int DeviceType { get; set; }
        public string DeviceName { get; set; }
        internal int Status, Mode;
    }

    [Guid("6B362945-E8F6-4755-BAD7-01E784670987")]
    public class AccessLevel : IAccessLevel { public int AccessLevelID { get; set; } public string AccessLevelName { get; set; } }

    [Guid("2790663C-B550-4086-B993-E9DCE7A82A54")]
    public class CardHolder
    {
        public string AccountName { get; set; }
        public string SubAccountName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int CardHolderID { get; set; }
    }

    [Guid("2D703BC2-B690-42D7-A4E4-03BDBE36F481")]
    public class Card
    {
        public string AccountName { get; set; }
        public string SubAccountName { get; set; }
        public string CardNumber { get; set; }
        public string AccessLevelName { get; set; }
        public int CardStatus { get; set; }
        public int CardHolderID { get; set; }
        public string ActivationDate { get; set; }
        public string ExpirationDate { get; set; }
        public int NetAXSCardType { get; set; }
        public int NetAXSTempCard { get; set; }
        public int NetAXSLimitedCard { get; set; }
        public int NetAXSUsageLimit { get; set; }
        public string PIN1 { get; set; }
    }

    /// <summary>The administration API: a login session, then reads and writes of the site's records.</summary>
    [Guid("43216BE2-5B1A-402A-B556-DA95B8D348ED")]
    public class Application
    {
        readonly Site _site = Site.Current;
        bool _session;

        Site session()
        {
            _site.Check();
            if (!_session) throw new COMException("Not logged in", unchecked((int)0x80070005));
            return _site;
        }

        public void Login(string login, string password, string domain, out int result)
        {
            lock (_site)
            {
                _site.Check();
                _session = login == _site.Operator && password == _site.Password;
                result = _session ? 1 : 0;
                Site.Print("Login {0}: {1}", login, result);
            }
        }

        public void Logout() { _session = false; }

        public void IsConnected(ref int connected) { connected = _session ? 1 : 0; }

        public void GetAccounts(out object accounts)
        {
            lock (_site) accounts = new object[] { session().Account };
        }

        public void GetPanelsByAcctID(int accountId, out object panels)
        {
            lock (_site) panels = session().Devices.Where(d => accountId == _site.Account.AccountID && d.DeviceType >= 22 && d.DeviceType <= 29).ToArray<object>();
        }

        public void GetADVDetailsByAccountName(string accountName, out object devices)
        {
            lock (_site) devices = session().Devices.Where(d => accountName == _site.Account.AccountName).ToArray<object>();
        }

        public void GetAllAccessLevels(out object levels)
        {
            lock (_site) levels = session().Levels.ToArray<object>();
        }

        /// <summary>Status 0 added, 105 unknown account, 301 no first/last name.</summary>
        public void AddCardHolder(CardHolder holder, out int status)
        {
            lock (_site)
            {
                status = holder.AccountName != session().Account.AccountName ? 105
                    : string.IsNullOrEmpty(holder.FirstName) && string.IsNullOrEmpty(holder.LastName) ? 301 : 0;
                if (status == 0) _site.AddHolder(holder);
                Site.Print("AddCardHolder {0} {1}: {2} id {3}", holder.FirstName, holder.LastName, status, holder.CardHolderID);
            }
        }

        /// <summary>Status 0 added, 1 no such card holder, 101 number taken, 102 number not digits,
        /// 104 unknown access level, 105 unknown account, 109 PIN not digits.</summary>
        public void AddCard(Card card, out int status)
        {
            lock (_site)
            {
                Func<string, bool> digits = s => s.Length > 0 && s.All(char.IsDigit);
                status = card.AccountName != session().Account.AccountName ? 105
                    : !digits(card.CardNumber ?? "") ? 102
                    : _site.Cards.ContainsKey(card.CardNumber) ? 101
                    : !_site.Levels.Any(l => l.AccessLevelName == card.AccessLevelName) ? 104
                    : !_site.Holders.ContainsKey(card.CardHolderID) ? 1
                    : card.PIN1 != "" && !digits(card.PIN1 ?? "") ? 109 : 0;
                if (status == 0) _site.Cards[card.CardNumber] = card;
                Site.Print("AddCard {0} level {1} holder {2} expires {3}: {4}", card.CardNumber, card.AccessLevelName, card.CardHolderID, card.ExpirationDate, status);
            }
        }

        /// <summary>Status 0 deleted, 301 no such card holder; cards are deleted (cardOption 1) or detached.</summary>
        public void DeleteCardHolder(int cardHolderId, int imageOption, int cardOption, out int status)
        {
            lock (_site)
            {
                status = session().Holders.Remove(cardHolderId) ? 0 : 301;
                foreach (var card in _site.Cards.Values.Where(c => c.CardHolderID == cardHolderId).ToList())
                {
                    if (cardOption == 1) _site.Cards.Remove(card.CardNumber);
                    else card.CardHolderID = 0;
                }
                Site.Print("DeleteCardHolder {0}: {1}", cardHolderId, status);
            }
        }
    }
}

namespace Accw
{
    /// <summary>What the communication server calls back with NLZ XML documents.</summary>
    public interface IWPAVCallBack
    {
        void OnEvent(string xml);
        void OnError(string xml);
    }

    /// <summary>The communication server: live device states, events and device commands.</summary>
    [Guid("5F016B52-7B30-438F-9C67-036878ACF734")]
    public class MTSCBServer
    {
        readonly Site _site = Site.Current;
        IWPAVCallBack _callback;

        public bool InitServer(IWPAVCallBack callback, int clientType, string login, string password, int flags)
        {
            lock (_site)
            {
                _site.Check();
                if (login != _site.Operator || password != _site.Password) return false;
                _callback = callback;
                _site.Callbacks.Add(callback);
                Site.Print("InitServer {0}", login);
                return true;
            }
        }

        public void IsConnected(out int connected)
        {
            lock (_site) connected = _site.Running && _site.Callbacks.Contains(_callback) ? 1 : 0;
        }

        public void DoneServer(IWPAVCallBack callback)
        {
            lock (_site) _site.Callbacks.Remove(callback);
            Site.Print("DoneServer");
        }

        /// <summary>Runs a command on a device of the site; the device's reaction is reported to the callbacks.</summary>
        void command(string name, int hid, Action<HWDevice> run)
        {
            lock (_site)
            {
                _site.Check();
                Site.Print("{0} {1}", name, hid);
                run(_site.Device(hid));
            }
        }

        public void GetStatus(int hid, int deviceType) { command("GetStatus", hid, d => _site.SetStatus(d, d.Status)); }
        public void EntryPointLockByHID(int hid) { command("Lock", hid, d => _site.Event(hid, 725)); }
        public void EntryPointUnLockByHID(int hid) { command("Unlock", hid, d => _site.Event(hid, 703)); }
        public void AlarmShuntByHID(int hid) { command("Shunt", hid, d => _site.SetStatus(d, Site.IsEntrance(d) ? 350 : 450)); }
        public void AlarmUnShuntByHID(int hid) { command("Unshunt", hid, _site.SetNormal); }
        public void Energize(int hid) { command("Energize", hid, d => { _site.Event(hid, 602); _site.SetStatus(d, 503); }); }
        public void DeEnergize(int hid) { command("DeEnergize", hid, d => { _site.Event(hid, 601); _site.SetStatus(d, 502); }); }
        public void PulseByHID(int hid) { command("Pulse", hid, d => { _site.Event(hid, 602); _site.Event(hid, 601); }); }
        public void RestoreTZByHID(int hid) { command("RestoreTZ", hid, _site.SetNormal); }
        public void TimedPulseByHID(int hid, int unit, int time)
        {
            command("TimedPulse " + unit + " " + time, hid, d => { _site.Event(hid, 602); _site.Event(hid, 601); });
        }
        public void AckAlarm(string alarmXml, int hid, int point) { command("AckAlarm point " + point, hid, d => _site.Acknowledge(hid, point)); }
        public void DoorModeByHID(int hid, int mode) { command("DoorMode " + mode, hid, d => d.Mode = mode); }
    }
}

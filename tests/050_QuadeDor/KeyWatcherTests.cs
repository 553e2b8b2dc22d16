extern alias keywatcher;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DRAREREX.Misc;
using KeyCabinetLine;
using keywatcher::QuadeDor.Base;
using SharpHandlers;
using Xunit;

namespace Tests.KeyWatcher
{
    /// <summary>The key-cabinet driver as its Program joins it (DevicesHandler with the Program's factory),
    /// the cabinet stand-in on a pty as COM50.</summary>
    [Collection("TreeBase")]
    public class KeyWatcherTests : IDisposable, IMessageSender
    {
        readonly List<Msg> _sent = new List<Msg>();
        readonly SerialPair _serial = new SerialPair(50);
        readonly Cabinet _cabinet = new Cabinet();
        readonly string _cwd = Environment.CurrentDirectory;
        readonly DevicesHandler _handler;

        public KeyWatcherTests()
        {
            _cabinet.Log = s => { };
            _cabinet.Users[1] = 1234;
            foreach (ushort k in new ushort[] { 1, 2, 3 })
                _cabinet.Keys[k] = new Key { Name = "Key " + k };
            var line = new FileStream(_serial.Device, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            new Thread(() => { try { _cabinet.Serve(line); } catch (IOException) { } }) { IsBackground = true }.Start();
            Environment.CurrentDirectory = _serial.Folder;
            var factory = (IDevicesFactory)Activator.CreateInstance(typeof(DevicesHandler).Assembly.GetType("QuadeDor.Program+DevicesFactory"), true);
            _handler = new DevicesHandler("1", factory);
            _handler.SetMessageSender(this);
        }

        public void Dispose()
        {
            _handler.Release();
            _serial.Dispose();
            Environment.CurrentDirectory = _cwd;
        }

        public int SendMsg(ref Msg msg)
        {
            lock (_sent) { _sent.Add(new Msg(msg.ToString())); Monitor.PulseAll(_sent); }
            return 0;
        }

        void core(string text) { var msg = new Msg(text); _handler.OnMessage(ref msg); }

        /// <summary>Waits (30 s at most) for a message not waited for yet: this action of this object, whose
        /// state (SET_STATE), param0 or the named param is value when given.</summary>
        Msg wait(string id, string action, string value = null, string param = null)
        {
            var until = DateTime.Now.AddSeconds(30);
            lock (_sent)
                while (true)
                {
                    var found = _sent.FirstOrDefault(m => m.Action == action && (m.SourceId == id || m.GetParam("objid") == id) &&
                        (value == null || m.GetParam(param ?? (action == "SET_STATE" ? "state" : "param0")) == value));
                    if (found != null) { _sent.Remove(found); return found; }
                    Assert.True(Monitor.Wait(_sent, until - DateTime.Now > TimeSpan.Zero ? until - DateTime.Now : TimeSpan.Zero),
                        string.Format("no {0} {1} {2}", id, action, value));
                }
        }

        /// <summary>The root linked (port open, link found; the device handshake follows on the driver's task queue).</summary>
        void start(string pin = "1234")
        {
            core("KEYWATCHER|1|INIT|name=Cabinet|_com_port=50|_user=1|_pin=" + pin + "|_timeout=5");
            wait("1", "SET_STATE", "NOLINK");
            core("KEYWATCHER|1|TREE_BUILD");
            wait("1", "PORT_OPENED");
            wait("1", "CONNECTION_FIND");
        }

        void keys(params int[] numbers)
        {
            foreach (var n in numbers)
                core(string.Format("KEYWATCHER_KEY|1.{0}|INIT|parent_id=1|name=Key {0}|_number={0}", n));
        }

        [Fact]
        public void TreeBuildLinksAndPolledEventsReachKeysAndRoot()
        {
            start();
            keys(1, 2, 3);
            wait("1.2", "SET_STATE", "INVENTORY");
            _cabinet.Operate("take 2 7");
            wait("1.2", "18");
            wait("1.2", "SET_STATE", "USE");
            _cabinet.Operate("add 4 Spare");
            var created = wait("", "CREATE_OBJECT");
            Assert.Equal("4", created.GetParam("_number"));
            Assert.Equal("Key number: 4", wait("1", "16").GetParam("param0"));
            _cabinet.Operate("event 5");
            Assert.Equal(DateTime.Now.ToString("dd-MM-yy"), wait("1", "5").GetParam("date"));
            _cabinet.Operate("delete 3");
            wait("1.3", "25");
            Assert.Equal("1.3", wait("", "DELETE_OBJECT").GetParam("objid"));
        }

        [Fact]
        public void AlarmsSetTheRootStateAndAreListedAndReset()
        {
            start();
            wait("1", "SET_STATE", "NORMAL");
            _cabinet.Operate("alarm 3 1");
            _cabinet.Operate("alarm 4 2");
            wait("1", "SET_STATE", "ALARM");
            core("KEYWATCHER|1|GET_ALARMS");
            Assert.StartsWith("Alarm 1: code 3, key 1", wait("1", "SYSTEM_MESSAGE").GetParam("param0"));
            Assert.StartsWith("Alarm 2: code 4, key 2", wait("1", "SYSTEM_MESSAGE").GetParam("param0"));
            core("KEYWATCHER|1|RESET_ALARMS");
            wait("1", "SET_STATE", "NORMAL");
            core("KEYWATCHER|1|GET_ALARMS");
            wait("1", "SYSTEM_MESSAGE", "There are no alarms");
            Assert.Empty(_cabinet.Alarms);
        }

        [Fact]
        public void SynchKeysCreatesMissingAndDeletesGoneKeysAndSynchTimeSetsTheClock()
        {
            start();
            keys(1, 9);
            // Key 1 shows INVENTORY only once the handshake read the cabinet (after Identify gave the
            // serial that SYNCH_KEYS names); sent earlier, SYNCH_KEYS would meet serial 0 and fail.
            wait("1.1", "SET_STATE", "INVENTORY");
            core("KEYWATCHER|1|SYNCH_KEYS");
            wait("1", "SYNCH_KEYS_SUCCESS");
            lock (_sent)
            {
                Assert.Equal(new[] { "2", "3" }, _sent.Where(m => m.Action == "CREATE_OBJECT").Select(m => m.GetParam("_number")).ToArray());
                Assert.Equal("1.9", _sent.Single(m => m.Action == "DELETE_OBJECT").GetParam("objid"));
            }
            _cabinet.ClockOffset = TimeSpan.FromDays(3);
            core("KEYWATCHER|1|SYNCH_TIME");
            var until = DateTime.Now.AddSeconds(20);
            while (_cabinet.ClockOffset.Duration() > TimeSpan.FromSeconds(2) && DateTime.Now < until) Thread.Sleep(100);
            Assert.True(_cabinet.ClockOffset.Duration() <= TimeSpan.FromSeconds(2), "clock not set: " + _cabinet.ClockOffset);
        }

        [Fact]
        public void CardAssignShowsTheDialogAndRemoveKeysReleasesTheChosenKeys()
        {
            start();
            keys(1, 2, 3);
            core("KEYWATCHER|1|CARD_ASSIGN|user_id=7|user_name=Ann|user_surname=Lee|user_patronymic=B|user_expired=2001-01-01|KEYS.count=2|KEYS.id.0=1.1|KEYS.id.1=1.3");
            var dialog = wait("1", "SHOW_DIALOG");
            Assert.Equal("1", dialog.GetParam("user_is_expired"));
            Assert.Equal("3", dialog.GetParam("KEYS.count"));
            Assert.Equal(new[] { "1", "0", "1" }, Enumerable.Range(0, 3).Select(i => dialog.GetParam("KEYS.access." + i)).ToArray());
            Assert.Equal(new[] { "1", "1", "1" }, Enumerable.Range(0, 3).Select(i => dialog.GetParam("KEYS.inventory." + i)).ToArray());
            // A reply naming another transaction is ignored.
            core("KEYWATCHER|1|REMOVE_KEYS|transaction_id=1|KEYS.count=1|KEYS.id.0=1.2");
            core("KEYWATCHER|1|REMOVE_KEYS|transaction_id=" + dialog.GetParam("transaction_id") + "|KEYS.count=2|KEYS.id.0=1.1|KEYS.id.1=1.3");
            wait("1", "HIDE_DIALOG");
            wait("1.1", "18", "Lee Ann B (7)");
            wait("1.3", "18", "Lee Ann B (7)");
            wait("1.3", "ANALOG_PARAMS", "Lee Ann B (7)", "ANALOG.value.0");
            Assert.Equal(new ushort[] { 2 }, _cabinet.Keys.Where(k => k.Value.In).Select(k => k.Key).ToArray());
            lock (_sent) Assert.DoesNotContain(_sent, m => m.Action == "HIDE_DIALOG");
        }

        [Fact]
        public void ActionReturnKeysCancelAndTimeoutEndTheDialog()
        {
            _cabinet.Operate("take 1");
            _cabinet.Operate("take 3");
            start();
            keys(1, 2, 3);
            core("KEYWATCHER|1|ACTION");
            var dialog = wait("1", "SHOW_DIALOG");
            Assert.True(string.IsNullOrEmpty(dialog.GetParam("user_id")));
            Assert.Equal(new[] { "0", "1", "0" }, Enumerable.Range(0, 3).Select(i => dialog.GetParam("KEYS.inventory." + i)).ToArray());
            core("KEYWATCHER|1|RETURN_KEYS|transaction_id=" + dialog.GetParam("transaction_id") + "|count_keys=2");
            wait("1", "HIDE_DIALOG");
            wait("1.1", "17");
            wait("1.3", "17");
            wait("1.3", "SET_STATE", "INVENTORY");

            core("KEYWATCHER|1|ACTION");
            dialog = wait("1", "SHOW_DIALOG");
            core("KEYWATCHER|1|CANCEL|transaction_id=" + dialog.GetParam("transaction_id"));
            wait("1", "HIDE_DIALOG");
            core("KEYWATCHER|1|ACTION");
            dialog = wait("1", "SHOW_DIALOG");
            // _timeout=5: the dialog is hidden after 5 s without an answer, and its late answer is ignored.
            wait("1", "HIDE_DIALOG");
            core("KEYWATCHER|1|CANCEL|transaction_id=" + dialog.GetParam("transaction_id"));
            Thread.Sleep(500);
            lock (_sent) Assert.DoesNotContain(_sent, m => m.Action == "HIDE_DIALOG");
        }

        [Fact]
        public void BlockedKeyKeepsItsStateUntilUnblocked()
        {
            start();
            keys(2);
            wait("1.2", "SET_STATE", "INVENTORY");
            core("KEYWATCHER_KEY|1.2|BLOCK");
            Assert.Equal("1", wait("1.2", "UPDATE_OBJECT").GetParam("is_blocked"));
            wait("1.2", "SET_STATE", "BLOCKED");
            _cabinet.Operate("take 2");
            wait("1.2", "18");
            core("KEYWATCHER_KEY|1.2|UNBLOCK");
            Assert.Equal("0", wait("1.2", "UPDATE_OBJECT").GetParam("is_blocked"));
            wait("1.2", "SET_STATE", "USE");
        }

        [Fact]
        public void KeyStoredBlockedInTheCabinetIsInInventoryOnceUnblocked()
        {
            start();
            keys(1);
            wait("1.1", "SET_STATE", "INVENTORY");
            core("KEYWATCHER_KEY|1.2|INIT|parent_id=1|name=Key 2|_number=2|is_blocked=1");
            wait("1.2", "SET_STATE", "BLOCKED");
            core("KEYWATCHER_KEY|1.2|UNBLOCK");
            wait("1.2", "SET_STATE", "INVENTORY");
        }

        [Fact]
        public void AWrongPinIsReportedOnceAndNewParametersReconnect()
        {
            start("1111");
            wait("1", "CONNECTION_ERROR", "Device error 0x05");
            Thread.Sleep(3000);
            lock (_sent) Assert.DoesNotContain(_sent, m => m.Action == "CONNECTION_ERROR");
            core("KEYWATCHER|1|SET_PARAMS|name=Cabinet|_com_port=50|_user=1|_pin=1234|_timeout=5");
            wait("1", "PORT_OPENED");
            _cabinet.Operate("alarm 1");
            wait("1", "SET_STATE", "ALARM");
        }

        [Fact]
        public void AMissingPortIsReported()
        {
            core("KEYWATCHER|1|INIT|_com_port=49|_user=1|_pin=1234");
            core("KEYWATCHER|1|TREE_BUILD");
            wait("1", "OPEN_PORT_FAILED");
            wait("1", "SET_STATE", "NOLINK");
        }
    }
}

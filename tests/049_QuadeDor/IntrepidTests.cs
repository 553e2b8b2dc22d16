using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using DRAREREX.Misc;
using IntrepidLine;
using JaldeRen;
using QuadeDor;
using SharpHandlers;
using Xunit;

namespace Tests.Intrepid
{
    /// <summary>The perimeter line driver as Program joins it: the core's messages, the bus stand-in on a pty as COM6.</summary>
    [Collection("TreeBase")]
    public class IntrepidTests : IDisposable, IMessageSender
    {
        readonly List<Msg> _sent = new List<Msg>();
        readonly SerialPair _serial = new SerialPair(6);
        readonly Line _line = new Line("1:PM", "2:330", "3:ROM8");
        readonly string _cwd = Environment.CurrentDirectory;
        readonly Intrepid3 _root;

        public IntrepidTests()
        {
            var bus = new FileStream(_serial.Device, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            new Thread(() => { try { _line.Serve(bus); } catch (IOException) { } }) { IsBackground = true }.Start();
            Environment.CurrentDirectory = _serial.Folder;
            var program = typeof(Intrepid3).Assembly.GetType("QuadeDor.Program");
            var form = new PerformanceForm();
            form.Show();
            form.Hide();
            program.GetProperty("PerformanceFormInst", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, form);
            _root = new Intrepid3("1", (CreateChildDelegate)Delegate.CreateDelegate(typeof(CreateChildDelegate),
                program.GetMethod("createDelegate", BindingFlags.NonPublic | BindingFlags.Static)));
            _root.SetMessageSender(this);
            core("INTREPID3|1|INIT|_port=6");
            wait("1", "PORT_OPENED", "COM6");
            foreach (var text in new[] {
                "INTREPID3_PM|1.1|INIT|parent_id=1|_address=1|name=PM",
                "INTREPID3_PM_LINE|1.1.1|INIT|parent_id=1.1|_address=0|_number=0",
                "INTREPID3_PM_CS|1.1.1.1|INIT|parent_id=1.1.1|_address=0|_number=0|_start=10|_end=20|_line=0|name=S",
                "INTREPID3_330|1.2|INIT|parent_id=1|_address=2",
                "INTREPID3_RMODULE8|1.3|INIT|parent_id=1|_address=3|_relay_status=0",
                "INTREPID3_ROUT8|1.3.1|INIT|parent_id=1.3|_address=0|_number=2" })
                core(text);
            Assert.Equal("001C2B000001", wait("1.1", "SYSTEM_MESSAGE", "Initialized").GetParam("_physical_address"));
            foreach (var id in new[] { "1.1", "1.1.1.1", "1.2", "1.3.1" })
                wait(id, "SET_STATE", "NORM");
        }

        public void Dispose()
        {
            _root.Release();
            _serial.Dispose();
            Environment.CurrentDirectory = _cwd;
        }

        public int SendMsg(ref Msg msg)
        {
            lock (_sent) { _sent.Add(new Msg(msg.ToString())); Monitor.PulseAll(_sent); }
            return 0;
        }

        void core(string text) { var msg = new Msg(text); _root.OnMessage(ref msg); }

        /// <summary>Waits (30 s at most) for a message not waited for yet: this action of this object, with this
        /// state (SET_STATE) or param0 (SYSTEM_MESSAGE)); a value ending in * is matched as a prefix.</summary>
        Msg wait(string id, string action, string value = null)
        {
            var until = DateTime.Now.AddSeconds(30);
            lock (_sent)
                while (true)
                {
                    var found = _sent.FirstOrDefault(m => m.Action == action && (m.SourceId == id || m.GetParam("objid") == id) &&
                        (value == null || matches(m.GetParam(action == "SET_STATE" ? "state" : "param0"), value)));
                    if (found != null) { _sent.Remove(found); return found; }
                    Assert.True(Monitor.Wait(_sent, until - DateTime.Now > TimeSpan.Zero ? until - DateTime.Now : TimeSpan.Zero),
                        string.Format("no {0} {1} {2}", id, action, value));
                }
        }

        static bool matches(string text, string value)
        {
            return value.EndsWith("*") ? text != null && text.StartsWith(value.TrimEnd('*')) : text == value;
        }

        [Fact]
        public void SilentDeviceAndItsLinesAreLost()
        {
            _line.Operate("off 1");
            wait("1.1", "LOST");
            wait("1.1", "SET_STATE", "LOST");
            wait("1.1.1", "SET_STATE", "LOST");
        }

        [Fact]
        public void StatusBitsRaiseTamperAndCableFault()
        {
            _line.Operate("byte 1 55 05");
            wait("1.1", "TAMPER_ALARM");
            wait("1.1", "SET_STATE", "TAMPER");
            wait("1.1.1", "CABLE_FAULT");
        }

        [Fact]
        public void ClockRebootAndFlushReactsAnswerAsSystemMessages()
        {
            core("INTREPID3_PM|1.1|SET_DT");
            wait("1.1", "SYSTEM_MESSAGE", "The device time is set to *");
            core("INTREPID3_PM|1.1|GET_DT");
            wait("1.1", "SYSTEM_MESSAGE", "The device time is *");
            core("INTREPID3_PM|1.1|REBOOT");
            wait("1.1", "SYSTEM_MESSAGE", "The device is rebooting");
            core("INTREPID3_RMODULE8|1.3|FLUSH");
            wait("1.3", "SYSTEM_MESSAGE", "Communication buffer cleaning");
        }

        [Fact]
        public void DetectorAlarmIsResetByProcessAlarmAndDisarmed()
        {
            _line.Operate("byte 2 0 01");
            wait("1.2", "SET_STATE", "ALARM");
            core("INTREPID3_330|1.2|PROCESS_ALARM|param0=seen");
            Assert.Equal("1", wait("1.2", "DEL_ALL_AP").GetParam("all_params_to_map"));
            wait("1.2", "SET_STATE", "NORM");
            core("INTREPID3_330|1.2|UNARMED|param0=guard");
            wait("1.2", "UNARMED", "guard");
            wait("1.2", "SET_STATE", "UNARMED");
        }

        [Fact]
        public void SegmentCellSetsAnAlarmPointAndOnlyStates()
        {
            _line.Operate("cell 1 A 12 1");
            var point = wait("1.1.1.1", "SET_ALARM_POINT");
            Assert.Equal(new[] { "A", "12", "255:0:0" }, new[] { point.GetParam("side"), point.GetParam("cell_number"), point.GetParam("color") });
            wait("1.1.1.1", "SET_STATE", "ALARM");
            lock (_sent) Assert.DoesNotContain(_sent, m => m.Action == "");
        }

        [Fact]
        public void ExternalAlarmModeTurnsCellAlarmsFalse()
        {
            core("INTREPID3_PM_CS|1.1.1.1|ENABLE_EXT_ALARM_MODE");
            wait("1.1.1.1", "SYSTEM_MESSAGE", "The external alarm mode is on");
            _line.Operate("cell 1 A 15 1");
            wait("1.1.1.1", "FALSE_ALARM");
            wait("1.1.1.1", "SET_STATE", "FALSE_ALARM");
            core("INTREPID3_PM_CS|1.1.1.1|ENABLE_EXT_ALARM");
            wait("1.1.1.1", "EXT_ALARM");
            wait("1.1.1.1", "SET_STATE", "ALARM");
        }

        [Fact]
        public void NewSegmentBoundsClearTheMap()
        {
            core("INTREPID3_PM_CS|1.1.1.1|SET_PARAMS|parent_id=1.1.1|_address=0|_number=0|_start=30|_end=40|_line=0|name=S");
            wait("1.1.1.1", "DEL_ALL_AP", "The segment bounds have changed");
        }

        [Fact]
        public void RelayOnIsSentToTheModule()
        {
            core("INTREPID3_ROUT8|1.3.1|ON");
            wait("1.3.1", "SET_STATE", "ALARM");
            Assert.Equal(4, _line.Devices[3].Status[0]);
        }

        [Fact]
        public void BadAddressDeletesTheObject()
        {
            core("INTREPID3_330|1.9|INIT|parent_id=1|_address=x");
            wait("1.9", "SYSTEM_MESSAGE", "The address is not valid");
            wait("1.9", "DELETE_OBJECT");
        }

        [Fact]
        public void AddressChangedPastAByteDeletesTheObject()
        {
            core("INTREPID3_330|1.8|INIT|parent_id=1|_address=2");
            core("INTREPID3_330|1.8|SET_PARAMS|parent_id=1|_address=300");
            wait("1.8", "SYSTEM_MESSAGE", "The address is not valid");
            wait("1.8", "DELETE_OBJECT");
        }

        [Fact]
        public void RelayModuleWithoutItsStatesIsLeftOut()
        {
            core("INTREPID3_RMODULE8|1.4|INIT|parent_id=1|_address=4");
            Assert.Null(_root.FindFirstChild<TreeBase>(n => n.CoreId == "1.4"));
        }
    }
}

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.BACnet;
using System.Linq;
using DRAREREX.Misc;
using QuadeDor.CerberusProRun;
using Xunit;

namespace Tests.CerberusPro
{
    public class PanelFixture : IDisposable
    {
        public readonly BACnetDeviceProcess Panel = new BACnetDeviceProcess(47870);
        public void Dispose() { Panel.Dispose(); }
    }

    /// <summary>The driver as Program joins it (Handler, the core's messages) and the fire panel stand-in at 127.0.0.2:47870.</summary>
    public class CerberusProTests : IClassFixture<PanelFixture>, IDisposable
    {
        const string Device = "CERBERUSPRO_DEVICE|10|{0}|parent_id=1|_ip=127.0.0.2|_port=47870|_device_id=100";
        const string Ids = "|_object_id_type=22|_object_id_instance=1|_command_id_type=19|_command_id_instance=1";
        static int _port = 47880;
        readonly int port = ++_port;
        readonly CoreProbe core = new CoreProbe();
        readonly BACnetDeviceProcess panel;
        readonly Handler handler;

        public CerberusProTests(PanelFixture fixture)
        {
            panel = fixture.Panel;
            panel.Clear();
            QuadeDor.CerberusProRun.Program.Log = log4net.LogManager.GetLogger(typeof(CerberusProTests));
            // the driver reads its device from beside its assembly, which the runner may shadow-copy
            var descriptor = Path.Combine(Path.GetDirectoryName(typeof(Handler).Assembly.Location), "YabeDeviceDescriptor.xml");
            if (!File.Exists(descriptor)) File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "YabeDeviceDescriptor.xml"), descriptor);
            handler = new Handler("1");
            handler.SetMessageSender(core);
        }

        public void Dispose() { handler.Release(); }

        void send(string text, params object[] args)
        {
            var msg = new Msg(string.Format(text, args));
            handler.OnMessage(ref msg);
        }

        void start(int refreshSec = 60)
        {
            send("CERBERUSPRO|1|INIT|_ip=127.0.0.1|_port={0}|_device_id=7|_timeout=3000|_retries=2|_refresh_subscription_time_sec={1}|_refresh_subscription_time_min=5", port, refreshSec);
            Assert.Equal("LINK_SET", core.Next("SET_STATE").GetParam("state"));
        }

        /// <summary>The device with its panel object and command object, subscribed (the panel answers NORMAL).</summary>
        void device()
        {
            send(Device + Ids, "INIT");
            panel.Expect("SubscribeCOV OBJECT_LIFE_SAFETY_ZONE:1");
            Assert.Equal("NORMAL", core.Next("SET_STATE").GetParam("state"));
        }

        [Fact]
        public void InitWithABadAddressLosesTheLink()
        {
            send("CERBERUSPRO|1|INIT|_ip=no.such.ip|_port={0}|_device_id=7|_refresh_subscription_time_sec=60", port);
            Assert.Equal("CERBERUSPRO", core.Next("LINK_LOST").SourceType);
            Assert.Equal("LINK_LOST", core.Next("SET_STATE").GetParam("state"));
        }

        [Fact]
        public void ServesItsOwnDeviceToOtherBacnetClients()
        {
            start();
            using (var client = new BacnetClient(new BacnetIpUdpProtocolTransport(port, false, false, 1472, "127.0.0.3"), 1000, 2))
            {
                var iam = new BlockingCollection<uint>();
                client.OnIam += (sender, adr, id, maxApdu, segmentation, vendor) => iam.Add(id);
                client.Start();
                var driver = new BacnetAddress(BacnetAddressTypes.IP, "127.0.0.1:" + port);
                client.WhoIs(7, 7, driver);
                uint device;
                Assert.True(iam.TryTake(out device, 30000));
                Assert.Equal(7u, device);
                IList<BacnetValue> name;
                Assert.True(client.ReadPropertyRequest(driver, new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, 7), BacnetPropertyIds.PROP_OBJECT_NAME, out name));
                Assert.Equal("Fire panel driver", name[0].ToString());
                IList<BacnetReadAccessResult> all;
                Assert.True(client.ReadPropertyMultipleRequest(driver, new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, 7),
                    new[] { new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_ALL, uint.MaxValue) }, out all));
                Assert.Equal(6, all[0].values.Count);
                var error = Assert.Throws<Exception>(() => client.ReadPropertyRequest(driver, new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, 8), BacnetPropertyIds.PROP_OBJECT_NAME, out name));
                Assert.Contains("ERROR_CODE_OTHER", error.Message);
            }
        }

        [Fact]
        public void ReadChildrenCreatesThePanelTree()
        {
            start();
            send(Device + "|user_id=5|sender=op", "INIT");
            send(Device + "|user_id=5|sender=op", "READ_CHILDREN");
            Assert.Equal("READ_CHILDREN", core.Next("CMD_START").GetParam("param0"));
            var created = Enumerable.Range(0, 6).Select(i => core.Next("CREATE_OBJECT")).ToList();
            Assert.Equal(new[] { "CERBERUSPRO_DEVICE:10:1", "CERBERUSPRO_AREA_FIRE_DETECTION:1.1:10", "CERBERUSPRO_SECTION:1.1:1.1",
                "CERBERUSPRO_ZONE:1.1:1.1", "CERBERUSPRO_SENSOR:1.1.1:1.1", "CERBERUSPRO_SENSOR:1.2.1:1.1" },
                created.Select(m => m.GetParam("objtype") + ":" + m.GetParam("objid") + ":" + m.GetParam("parent_id")));
            Assert.Equal("Panel 1 (10)", created[0].GetParam("name"));
            Assert.Equal("1", created[0].GetParam("_command_id_instance"));
            Assert.Equal("2", created[1].GetParam("_command_id_instance"));
            Assert.Equal("CPRO_DET_OPT", created[4].GetParam("_marker"));
            Assert.Equal("CPRO_DET_MCP", created[5].GetParam("_marker"));
            var done = core.Next("CMD_DONE");
            Assert.Equal(new[] { "READ_CHILDREN", "5", "op" }, new[] { done.GetParam("param0"), done.GetParam("param1"), done.GetParam("param2") });
        }

        [Fact]
        public void ReadChildrenTakesADescriptionWithoutAValue()
        {
            // the same panel, but its panel object's description holds no value
            var storage = Path.Combine(Path.GetTempPath(), "panel_" + port + ".xml");
            File.WriteAllText(storage, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "panel.xml")).Replace("<Value>Panel 1</Value>", ""));
            using (new BACnetDeviceProcess(47871, storage))
            {
                start();
                var bare = Device.Replace("47870", "47871");
                send(bare, "INIT");
                send(bare, "READ_CHILDREN");
                var panelObject = core.Next("CREATE_OBJECT");
                Assert.Equal("CERBERUSPRO_DEVICE:10", panelObject.GetParam("objtype") + ":" + panelObject.GetParam("objid"));
                Assert.True(string.IsNullOrEmpty(panelObject.GetParam("name")));
                Assert.Equal("READ_CHILDREN", core.Next("CMD_DONE").GetParam("param0"));
            }
            File.Delete(storage);
        }

        [Fact]
        public void DeviceCommandsWriteTheCommandObject()
        {
            start();
            device();
            send(Device + "|user_id=5", "SILENCE_BUZZER");
            Assert.Contains("= 9 (priority 16)", panel.Expect("WriteProperty OBJECT_MULTI_STATE_VALUE:1 PROP_PRESENT_VALUE"));
            Assert.Equal("SILENCE_BUZZER", core.Next("CMD_DONE").GetParam("param0"));
            send("CERBERUSPRO_DEVICE|11|INIT|parent_id=1|_ip=127.0.0.2|_port=47870|_device_id=100|_object_id_type=22|_object_id_instance=1");
            send("CERBERUSPRO_DEVICE|11|ACK_ALL");
            Assert.Equal("ACK_ALL", core.Next("CMD_FAIL").GetParam("param0"));
        }

        [Fact]
        public void ChildStatesFollowTheirCovNotificationsAndReachTheDevice()
        {
            start();
            device();
            send("CERBERUSPRO_SENSOR|1.1.1|INIT|parent_id=1.1|_device_id=10|_object_id_type=21|_object_id_instance=1|_subscribe=1");
            Assert.Equal("NORMAL", core.Next("SET_STATE").GetParam("state"));
            panel.Send("set LP_SENSOR_AUTOMATIC_1_1_1_0_0 2 1000");
            Assert.Equal("CERBERUSPRO_SENSOR", core.Next("ALARM").SourceType);
            Assert.Equal("ALARM", core.Next("SET_STATE").GetParam("state"));
            Assert.Equal("NORMAL|CHILD_ALARM", core.Next("SET_STATE").GetParam("state"));
            panel.Send("set LP_SENSOR_AUTOMATIC_1_1_1_0_0 3 0100");
            core.Next("FAULT");
            Assert.Equal("1.1.1", core.Next("ALARM_END").SourceId);
            Assert.Equal("FAULT", core.Next("SET_STATE").GetParam("state"));
            Assert.Equal("NORMAL|CHILD_FAULT", core.Next("SET_STATE").GetParam("state"));
            send("CERBERUSPRO_SENSOR|1.1.1|DELETE|_device_id=10");
            panel.Expect("SubscribeCOV OBJECT_LIFE_SAFETY_POINT:1 process");
            panel.Send("set LP_SENSOR_AUTOMATIC_1_1_1_0_0 0 0000");
        }

        [Fact]
        public void ChildCommandsWriteAndModeIsOnlyForSectionsZonesAndSensors()
        {
            start();
            device();
            send("CERBERUSPRO_SENSOR|1.1.2|INIT|parent_id=1.1|_device_id=10|_object_id_type=21|_object_id_instance=2|_subscribe=0");
            Assert.Equal("NOT_STARTED", core.Next("SET_STATE").GetParam("state"));
            send("CERBERUSPRO_SENSOR|1.1.2|DISABLE_BCNT|_device_id=10");
            Assert.Contains("= 0", panel.Expect("WriteProperty OBJECT_LIFE_SAFETY_POINT:2 PROP_MODE"));
            Assert.Equal("DISABLE_BCNT", core.Next("CMD_DONE").GetParam("param0"));
            send("CERBERUSPRO_AREA_FIRE_DETECTION|1.1|INIT|parent_id=10|_device_id=10|_object_id_type=22|_object_id_instance=2|_command_id_type=19|_command_id_instance=2");
            send("CERBERUSPRO_AREA_FIRE_DETECTION|1.1|ENABLE_BCNT|_device_id=10");
            Assert.Equal("ENABLE_BCNT", core.Next("CMD_FAIL").GetParam("param0"));
            send("CERBERUSPRO_AREA_FIRE_DETECTION|1.1|UNSILENCE_ALL|_device_id=10");
            Assert.Contains("= 5", panel.Expect("WriteProperty OBJECT_MULTI_STATE_VALUE:2 PROP_PRESENT_VALUE"));
        }

        [Fact]
        public void SubscriptionsAreRenewedOnTheTimerAndCancelledOnDelete()
        {
            start(1);
            device();
            Assert.Contains("lifetime 2 s", panel.Expect("SubscribeCOV OBJECT_LIFE_SAFETY_ZONE:1"));
            send(Device, "DELETE");
            Assert.Contains("cancel", panel.Expect("SubscribeCOV OBJECT_LIFE_SAFETY_ZONE:1"));
        }
    }
}

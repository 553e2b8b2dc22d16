extern alias p003;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.BACnet;
using System.Linq;
using DRAREREX.Misc;
using p003::CSharpRunUtils;
using p003::QuadeDor.bacnetwrapper_run;
using Xunit;

namespace Tests.BacnetWrapper
{
    public class DeviceFixture : IDisposable
    {
        public readonly BACnetDeviceProcess Device = new BACnetDeviceProcess(47808);
        public void Dispose() { Device.Dispose(); }
    }

    /// <summary>The driver as Program joins it (App with the DevicesFactory, the core's messages) and the device stand-in at 127.0.0.2:47808.</summary>
    public class BacnetWrapperTests : IClassFixture<DeviceFixture>, IDisposable
    {
        const string Device = "BACNET_DEVICE|1.1|INIT|parent_type=BACNET|parent_id=1|_ip_address=127.0.0.2|_ip_port=47808|_device_id=100";
        const string Rule = "BACNET_RULE|1.9|INIT|parent_type=BACNET|parent_id=1|EVENTS._number.count=1|EVENTS._number.0=1|EVENTS._enable.0=1|EVENTS._sign.0=0|EVENTS._value.0=2|EVENTS._event.0=FIRE|EVENTS._event_text.0=Alarm on point"
            + "|STATES._number.count=1|STATES._number.0=1|STATES._enable.0=1|STATES._sign.0=0|STATES._value.0=2|STATES._state.0=ALARM|INDICATORS._number.count=0";
        readonly CoreProbe core = new CoreProbe();
        readonly BACnetDeviceProcess device;
        readonly string folder = Directory.GetCurrentDirectory();
        string temporary;

        public BacnetWrapperTests(DeviceFixture fixture)
        {
            device = fixture.Device;
            device.Clear();
            App.Init(new DevicesFactory(), "1");
            App.Inst.SetMessageSender(core);
            send("BACNET|1|INIT|parent_type=SLAVE|_search_time=1500");
        }

        public void Dispose()
        {
            App.Inst.Invoke(() => { }).Wait();
            App.Inst.Release();
            Directory.SetCurrentDirectory(folder);
            if (temporary != null) Directory.Delete(temporary, true);
        }

        /// <summary>The provider writes its storage file into the working folder: a temporary one.</summary>
        void inTemporaryFolder()
        {
            temporary = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            Directory.SetCurrentDirectory(temporary);
        }

        static void send(string text)
        {
            var msg = new Msg(text);
            App.Inst.OnMessage(ref msg);
        }

        Msg analog(string id, string value)
        {
            for (;;)
            {
                var msg = core.Next("ANALOG_PARAMS");
                if (msg.SourceId == id && msg.GetParam("ANALOG.value.0") == value) return msg;
            }
        }

        [Fact]
        public void SearchCreatesTheFoundDeviceWithItsObjects()
        {
            send("BACNET|1|SEARCH_DEVICES");
            send("BACNET|1|SEARCH_DEVICES");
            core.Next("SEARCH_DEVICES_START");
            core.Next("SEARCH_DEVICES_IN_PROCESS");
            var created = core.Next("CREATE_OBJECT");
            Assert.Equal(new[] { "BACNET_DEVICE", "1.1", "Panel 100 1.1", "127.0.0.2", "47808", "100" },
                new[] { "objtype", "objid", "name", "_ip_address", "_ip_port", "_device_id" }.Select(n => created.GetParam(n)));
            created = core.Next("CREATE_OBJECT");
            Assert.Equal(new[] { "BACNET_OBJECT", "1.1.1", "1.1", "8" }, new[] { "objtype", "objid", "parent_id", "_object_type" }.Select(n => created.GetParam(n)));
            Assert.Equal("Find 1 devices.", core.Next("SEARCH_DEVICES_FINISH").GetParam("param0"));
        }

        [Fact]
        public void AKnownDeviceIsPingedAndReadOnRequest()
        {
            send(Device);
            var state = core.Next("SET_STATE");
            Assert.Equal("1.1 CONNECTED", state.GetParam("objid") + " " + state.GetParam("state"));
            send("BACNET_DEVICE|1.1|READ_CFG");
            var created = Enumerable.Range(0, 109).Select(i => core.Next("CREATE_OBJECT")).ToList();
            Assert.Equal(16, created.Count(m => m.GetParam("objtype") == "BACNET_OBJECT"));
            var point = created.Single(m => m.GetParam("name") == "LP_SENSOR_AUTOMATIC_1_1_1_0_0 1.1.15");
            Assert.Equal("21:1", point.GetParam("_object_type") + ":" + point.GetParam("_object_id"));
            var value = created.Single(m => m.GetParam("parent_id") == "1.1.15" && m.GetParam("_property_type") == "85");
            Assert.Equal("9:0", value.GetParam("_value_type") + ":" + value.GetParam("_value"));
        }

        [Fact]
        public void ANewObjectDoesNotTakeTheIdOfAnObjectTheDeviceNoLongerHas()
        {
            send(Device);
            send("BACNET_OBJECT|1.1.1|INIT|parent_type=BACNET_DEVICE|parent_id=1.1|_object_type=2|_object_id=99|_subscribe=0|_update_time=1000");
            send("BACNET_DEVICE|1.1|READ_CFG");
            Msg created;
            do created = core.Next("CREATE_OBJECT"); while (created.GetParam("objtype") != "BACNET_OBJECT");
            Assert.Equal("1.1.2", created.GetParam("objid"));
        }

        [Fact]
        public void CovValuesGoToTheMapAndTheRules()
        {
            send(Rule);
            send(Device);
            send("BACNET_OBJECT|1.1.1|INIT|parent_type=BACNET_DEVICE|parent_id=1.1|_object_type=21|_object_id=1|_subscribe=1|_update_time=1000");
            send("BACNET_PROPERTY|1.1.1.1|INIT|parent_type=BACNET_OBJECT|parent_id=1.1.1|_property_type=85|_value_type=9|_send_value_to_map=1|_rule=1.9");
            core.Next("SUBSCRIBE_SUCCESS");
            analog("1.1.1.1", "0");
            device.Send("set LP_SENSOR_AUTOMATIC_1_1_1_0_0 2 1000");
            analog("1.1.1.1", "2");
            Assert.Equal("Alarm on point", core.Next("FIRE").GetParam("param0"));
            Assert.Equal("ALARM", core.Next("SET_STATE").GetParam("state"));
            device.Send("set LP_SENSOR_AUTOMATIC_1_1_1_0_0 0 0000");
            analog("1.1.1.1", "0");
            send("BACNET_OBJECT|1.1.1|DELETE");
            core.Next("UNSUBSCRIBE_SUCCESS");
            Assert.Contains("SubscribeCOV OBJECT_LIFE_SAFETY_POINT:1", device.Expect(" cancel"));
        }

        [Fact]
        public void ADecimalRuleValueReadsTheSameWithADotOrAComma()
        {
            var storage = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(storage, "<DeviceStorage><Objects><Object Type=\"OBJECT_DEVICE\" Instance=\"100\"><Properties>"
                + "<Property Id=\"PROP_OBJECT_NAME\" Tag=\"BACNET_APPLICATION_TAG_CHARACTER_STRING\"><Value>Room 100</Value></Property></Properties></Object>"
                + "<Object Type=\"OBJECT_ANALOG_VALUE\" Instance=\"1\"><Properties>"
                + "<Property Id=\"PROP_OBJECT_NAME\" Tag=\"BACNET_APPLICATION_TAG_CHARACTER_STRING\"><Value>AV_TEMPERATURE</Value></Property>"
                + "<Property Id=\"PROP_PRESENT_VALUE\" Tag=\"BACNET_APPLICATION_TAG_REAL\"><Value>20</Value></Property>"
                + "<Property Id=\"PROP_STATUS_FLAGS\" Tag=\"BACNET_APPLICATION_TAG_BIT_STRING\"><Value>0000</Value></Property></Properties></Object></Objects></DeviceStorage>");
            using (var room = new BACnetDeviceProcess(47809, storage))
            {
                send(Rule.Replace("_sign.0=0|EVENTS._value.0=2|EVENTS._event.0=FIRE", "_sign.0=4|EVENTS._value.0=25.5|EVENTS._event.0=OVERHEAT")
                    .Replace("_sign.0=0|STATES._value.0=2|STATES._state.0=ALARM", "_sign.0=4|STATES._value.0=25,5|STATES._state.0=HOT"));
                send(Device.Replace("47808", "47809"));
                send("BACNET_OBJECT|1.1.1|INIT|parent_type=BACNET_DEVICE|parent_id=1.1|_object_type=2|_object_id=1|_subscribe=1|_update_time=1000");
                send("BACNET_PROPERTY|1.1.1.1|INIT|parent_type=BACNET_OBJECT|parent_id=1.1.1|_property_type=85|_value_type=4|_send_value_to_map=1|_rule=1.9");
                analog("1.1.1.1", "20");
                room.Send("set AV_TEMPERATURE 27");
                analog("1.1.1.1", "27");
                var overheat = core.Next("OVERHEAT", "ANALOG_PARAMS");
                Assert.Equal("OVERHEAT Alarm on point", overheat.Action + " " + overheat.GetParam("param0"));
                Msg state;
                do state = core.Next("SET_STATE"); while (state.GetParam("objid") != "1.1.1.1");
                Assert.Equal("HOT", state.GetParam("state"));
                send("BACNET_OBJECT|1.1.1|DELETE");
                core.Next("UNSUBSCRIBE_SUCCESS");
            }
            File.Delete(storage);
        }

        [Fact]
        public void PolledValuesAreWrittenByType()
        {
            send(Device);
            send("BACNET_OBJECT|1.1.2|INIT|parent_type=BACNET_DEVICE|parent_id=1.1|_object_type=19|_object_id=1|_subscribe=2|_update_time=300");
            send("BACNET_PROPERTY|1.1.2.1|INIT|parent_type=BACNET_OBJECT|parent_id=1.1.2|_property_type=85|_value_type=2|_send_value_to_map=1");
            core.Next("READ_PROPERTIES_SUCCESS");
            send("BACNET_PROPERTY|1.1.2.1|SET_VALUE|value=-7");
            Assert.Equal("The value is not valid.", core.Next("SET_VALUE_FAIL").GetParam("param0"));
            send("BACNET_PROPERTY|1.1.2.1|SET_VALUE|value=7");
            core.Next("SET_VALUE_SUCCESS");
            Assert.Contains("= 7", device.Expect("WriteProperty OBJECT_MULTI_STATE_VALUE:1 PROP_PRESENT_VALUE"));
            analog("1.1.2.1", "7");
            send("BACNET_PROPERTY|1.1.2.1|SET_VALUE|value=1");
            core.Next("SET_VALUE_SUCCESS");
        }

        [Fact]
        public void ARuleTableThatDoesNotParseIsReported()
        {
            send(Rule.Replace("EVENTS._sign.0=0", "EVENTS._sign.0=equal"));
            Assert.Equal("1.9", core.Next("RULE_DATA_ERROR").SourceId);
        }

        [Fact]
        public void AnObjectWhoseParentIsNotInTheTreeIsNotInitialised()
        {
            var broken = Rule.Replace("EVENTS._sign.0=0", "EVENTS._sign.0=equal");
            send(broken.Replace("BACNET_RULE|1.9|", "BACNET_RULE|2.9|").Replace("parent_id=1|", "parent_id=2|"));
            send(broken);
            Assert.Equal("1.9", core.Next("RULE_DATA_ERROR").SourceId);
        }

        [Fact]
        public void TheProviderServesCoreObjectsAsABacnetDevice()
        {
            inTemporaryFolder();
            send("BACNET_PROVIDER|1.5|INIT|parent_type=BACNET|parent_id=1");
            core.Next("CHECK_INIT");
            send("BACNET_PROVIDER|1.5|REINIT|port=47821|provide_obj_type=CAM|provide_obj_id=3|pr_param_zoom=5|pr_param_title=Gate|pr_event_MOTION=1|pr_state_ALARMED=1|pr_state_DISARMED=1|state=ALARMED|objtype=CAM");
            Assert.Equal("Object CAM changed state: ALARMED", core.Next("PROVIDER_MESSAGE").GetParam("param0"));
            using (var client = new BacnetClient(new BacnetIpUdpProtocolTransport(47821, false, false, 1472, "127.0.0.3"), 1000, 2))
            {
                var iam = new BlockingCollection<uint>();
                var cov = new BlockingCollection<string>();
                client.OnIam += (sender, adr, id, maxApdu, segmentation, vendor) => iam.Add(id);
                client.OnCOVNotification += (sender, adr, invokeId, process, dev, obj, time, confirm, values, max) =>
                    cov.Add(obj + " " + string.Join(",", values.Where(v => v.property.GetPropertyId() == BacnetPropertyIds.PROP_PRESENT_VALUE).Select(v => v.value[0])));
                client.Start();
                var provider = new BacnetAddress(BacnetAddressTypes.IP, "127.0.0.1:47821");
                client.WhoIs(-1, -1, provider);
                uint id;
                Assert.True(iam.TryTake(out id, 30000));
                Func<BacnetObjectTypes, uint, string> read = (type, instance) =>
                {
                    IList<BacnetValue> value;
                    Assert.True(client.ReadPropertyRequest(provider, new BacnetObjectId(type, instance), BacnetPropertyIds.PROP_PRESENT_VALUE, out value));
                    return value[0].ToString();
                };
                IList<BacnetValue> list;
                Assert.True(client.ReadPropertyRequest(provider, new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, id), BacnetPropertyIds.PROP_OBJECT_LIST, out list));
                Assert.Equal(new[] { "OBJECT_DEVICE:" + id, "OBJECT_ANALOG_VALUE:0", "OBJECT_CHARACTERSTRING_VALUE:0", "OBJECT_CHARACTERSTRING_VALUE:1", "OBJECT_BINARY_VALUE:0", "OBJECT_BINARY_VALUE:1" },
                    list.Select(v => v.ToString()));
                Assert.Equal("5 Gate 1 0", string.Join(" ", read(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0), read(BacnetObjectTypes.OBJECT_CHARACTERSTRING_VALUE, 0),
                    read(BacnetObjectTypes.OBJECT_BINARY_VALUE, 0), read(BacnetObjectTypes.OBJECT_BINARY_VALUE, 1)));

                Assert.True(client.SubscribeCOVRequest(provider, new BacnetObjectId(BacnetObjectTypes.OBJECT_BINARY_VALUE, 1), 4, false, false, 60));
                string notified;
                Assert.True(cov.TryTake(out notified, 30000));
                Assert.Equal("OBJECT_BINARY_VALUE:1 0", notified);

                send("BACNET_PROVIDER|1.5|STATE_CHANGED|state=DISARMED|objtype=CAM");
                Assert.Equal("Object CAM changed state: DISARMED", core.Next("PROVIDER_MESSAGE").GetParam("param0"));
                Assert.Equal("0 1", read(BacnetObjectTypes.OBJECT_BINARY_VALUE, 0) + " " + read(BacnetObjectTypes.OBJECT_BINARY_VALUE, 1));
                send("BACNET_PROVIDER|1.5|UPDATE_PROVIDE_PARAMS|pr_param_zoom=9");
                send("BACNET_PROVIDER|1.5|MOTION|provide_obj_type=CAM|provide_obj_id=3|zone=2");
                App.Inst.Invoke(() => { }).Wait();
                Assert.Equal("9", read(BacnetObjectTypes.OBJECT_ANALOG_VALUE, 0));
                Assert.Equal("|provide_obj_type:CAM|provide_obj_id:3|zone:2", read(BacnetObjectTypes.OBJECT_CHARACTERSTRING_VALUE, 1));
            }
        }

        [Fact]
        public void AProviderThatCannotOpenItsPortReportsAnError()
        {
            inTemporaryFolder();
            send("BACNET_PROVIDER|1.5|INIT|parent_type=BACNET|parent_id=1");
            send("BACNET_PROVIDER|1.5|REINIT|port=70000|provide_obj_type=CAM|provide_obj_id=3|pr_state_ALARMED=1|state=ALARMED|objtype=CAM");
            Assert.Equal("Failed to start the BACnet provider.", core.Next("ERROR").GetParam("param0"));
        }
    }
}

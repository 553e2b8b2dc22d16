using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;
using Xunit;

namespace Tests.RennovioCamsCore
{
    using Rennovio.Cams.Core;

    /// <summary>
    /// An installed bin directory as the registry names it, with the message resources
    /// (neutral and de-DE) in its Resources folder; the registry value is put back once read.
    /// </summary>
    static class CamsInstall
    {
        const string Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\PelteVio\Cams 3";
        static Cams3ResourceManager rm;

        public static Cams3ResourceManager Resources()
        {
            if (rm != null) return rm;
            string bin = Path.Combine(Path.GetTempPath(), "cams3-bin");
            string res = bin + "\\Resources"; // as Cams3ResourceManager builds it
            Directory.CreateDirectory(res);
            Write(Path.Combine(res, "MessagesResource.resources"), "Zone", "Const_UTMString", "{0:F0}E {1:F0}N {2} {3}");
            Write(Path.Combine(res, "MessagesResource.de-DE.resources"), "Zone", "Const_UTMString", "{0:F0}O {1:F0}N {2} {3}");
            object old = Registry.GetValue(Key, "Bin Directory", null);
            Registry.SetValue(Key, "Bin Directory", bin);
            try { rm = Cams3ResourceManager.Instance(); }
            finally
            {
                if (old != null) Registry.SetValue(Key, "Bin Directory", old);
                else using (var k = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\PelteVio\Cams 3", true)) k.DeleteValue("Bin Directory", false);
            }
            return rm;
        }

        static void Write(string file, string zone, string key, string utm)
        {
            using (var w = new ResourceWriter(file))
            {
                w.AddResource("Enum_Zone", zone);
                w.AddResource(key, utm);
            }
        }
    }

    public class CamsCoreTests
    {
        [Fact]
        public void SensorSectionKnowsDirectionAndCableRange()
        {
            var s = new SensorSection(1, 7, 10, 20, 50, 40, 0, 1, new List<Coordinate>());
            Assert.True(s.Reversed);
            Assert.True(s.CableDistanceInSection(15));
            Assert.False(s.CableDistanceInSection(20));
            Assert.False(new SensorSection(2, 7, 30, 20, 50, 40, 0, 1, new List<Coordinate>()).Reversed);
        }

        [Fact]
        public void StoredCoordinateReadsBackUnderCommaCulture()
        {
            CamsInstall.Resources();
            string stored = new Coordinate(-33.8568, 151.2153, 12.5).ToString();
            CultureInfo old = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Coordinate back = new Coordinate(stored);
                Assert.Equal(-33.8568, back.Lat, 6);
                Assert.Equal(151.2153, back.Long, 6);
                Assert.Equal(12.5, back.Alt, 3);
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = old; }
        }

        [Fact]
        public void CoordinateIsShownInUtm()
        {
            CamsInstall.Resources();
            var geo = new GeoProjectionConverter();
            double e = 0, n = 0; string zone = null; bool north = false;
            Assert.True(geo.LLtoUTM(48.8584, 2.2945, ref e, ref n, ref zone, ref north));
            Assert.Equal("31", zone);
            Assert.True(north);
            Assert.InRange(e, 448251.0, 448253.0);
            Assert.InRange(n, 5411954.0, 5411956.0);
            Assert.Equal("334901E 6252289N S 56",
                new Coordinate(-33.8568, 151.2153).ToString(ProjectionType.UTM, LatLongFormat.DecimalDegrees, geo));
            Assert.False(geo.LLtoUTM(85, 0, ref e, ref n, ref zone, ref north));
        }

        [Fact]
        public void TrialLicenceExpiryOutlivesItsXml()
        {
            var lic = new ServerLicenceInfo(Registration("SERIAL-1"));
            lic.SetTrialValues(TrialLicenceMode.StandardServerTrialLicence);
            ServerLicenceInfo back = RoundTrip(lic);
            Assert.Equal(LicenceLifetime.ActiveTrial, back.LicenceLifetime);
            Assert.Equal(25, back.MaxControllers);

            lic.TrialExpiry = DateTime.UtcNow.AddDays(-1);
            Assert.Equal(LicenceLifetime.ExpiredTrial, RoundTrip(lic).LicenceLifetime);
        }

        static ServerLicenceInfo RoundTrip(ServerLicenceInfo lic)
        {
            string xml = null, msg = null;
            Assert.True(lic.SerializeToXmlString(ref xml));
            var back = new ServerLicenceInfo();
            Assert.True(ServerLicenceInfo.ExtractLicenceInfoFromText(xml, ref back, ref msg), msg);
            return back;
        }

        static RegInfo Registration(string osSerial)
        {
            var r = new RegInfo { FingerPrintType = FingerprintType.Server, Timestamp = DateTime.UtcNow, Hostname = "host", OperatingSystemSerial = osSerial,
                ValidMacAddresses = true, ValidUsbControllers = true, ValidIdeControllers = true, ValidOperatingSystemSerial = true };
            r.MacAddresses.Add(new MacAddressItem("00:11:22:33:44:55", "eth0"));
            r.UsbControllers.Add("PCI\\VEN_8086&DEV_1");
            r.IdeControllers.Add("PCI\\VEN_8086&DEV_2");
            return r;
        }

        [Fact]
        public void RegistrationMatchesOnlyItsOwnMachine()
        {
            XmlDocument doc;
            Assert.True(Registration("SERIAL-1").RegInfoToXmlDocument(out doc));
            RegInfo file;
            Assert.True(RegInfo.ExtractRegistrationInfoFromXml(XElement.Parse(doc.OuterXml), out file));
            Assert.True(Registration("SERIAL-1").Compare(file));
            Assert.False(Registration("SERIAL-2").Compare(file));
            int codes = 0;
            var otherNic = Registration("SERIAL-1");
            otherNic.MacAddresses[0].Mac = "66:77:88:99:AA:BB";
            Assert.False(otherNic.Compare(file, ref codes));
            Assert.NotEqual(0, codes);
        }

        [Fact]
        public void NoDongleNoDongleRegistration()
        {
            RegInfo reg;
            Assert.False(HardwareInfo.CreateDongleFingerprint(FingerprintType.Server, out reg));
            Assert.Equal(CamsId.NotSet, reg.DongleId);
            var hasp = new HaspWrapper();
            Assert.False(hasp.DonglePresent);
            Assert.False(hasp.ReadCamsIdsFromDongle());
            Assert.False(hasp.WriteToDongle("<CamsIds/>"));
        }

        [Fact]
        public void DefaultAccountKeepsCipheredPasswordAndRights()
        {
            UserPermissionsAccount op = UserPermissionsAccount.CreateDefaultAccounts(1).Single(a => a.Username == "Operator");
            string xml = null, msg = null;
            Assert.True(op.SerializeToXml(ref xml));
            var back = new UserPermissionsAccount();
            Assert.True(UserPermissionsAccount.ExtractAccountInfo(XElement.Parse(xml), ref back, ref msg));
            Assert.Equal(Ciphers.GetCipheredPassword("operator", "Operator"), back.Password);
            Assert.NotEqual(Ciphers.GetCipheredPassword("Operator", "operator"), back.Password);
            Assert.Equal(new[] { PermissionEnum.AckSingleZoneAlarm, PermissionEnum.AckSingleSensorAlarms, PermissionEnum.ViewLogs },
                back.Permissions.Select(p => p.Permission).ToArray());
        }

        [Fact]
        public void ConfigFileIsEditedAndSavedWithBackup()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<Config><Camera><Items><Item id=\"1\">a</Item></Items><Port>1</Port></Camera></Config>");
            var cfg = new CamsXmlFile(file, "Config");
            Assert.True(cfg.Initialize());
            Assert.True(cfg.SetPropertyByXPath("/Config/Camera/Port", 8080));
            cfg.AddPropertyByXPath("/Config/Camera/Items", "Item", "b", "", "", "id", "2");
            Assert.True(cfg.RemoveSingleProperty("/Config/Camera/Port"));
            Assert.False(cfg.RemoveSingleProperty("/Config/Camera/Port"));
            cfg.Save(true);

            var again = new CamsXmlFile(file, "Config");
            Assert.True(again.Initialize());
            Assert.Equal("a", again.GetPropertyByXPath<string>("/Config/Camera/Items/Item[@id=1]"));
            Assert.Equal("b", again.GetPropertyByXPath<string>("/Config/Camera/Items/Item[@id=2]"));
            Assert.Null(again.GetNodeByXPath("/Config/Camera/Port"));
            Assert.Contains("<Port>1</Port>", File.ReadAllText(file + ".bak"));
            Assert.Throws<Rennovio.Common.Core.RennovioException>(() => cfg.AddPropertyByXPath("/Config/None", "Item", "c", "", "", null, null));
            File.Delete(file);
            File.Delete(file + ".bak");
        }

        class LogUser : IMessageExchangeUser
        {
            public readonly BlockingCollection<Cams3Message> Got = new BlockingCollection<Cams3Message>();
            public void MessageReceiveHandler(object message) { Got.Add((Cams3Message)message); }
        }

        class ServerLogger : Logger
        {
            protected override uint messageType { get; set; } = 42;
        }

        [Fact]
        public void LogMessagesReachSubscribers()
        {
            CamsInstall.Resources();
            var exchange = new MessageExchange();
            var user = new LogUser();
            exchange.SubscribeToMessage(user, 42);
            Logger.messageExchange = exchange;
            try
            {
                var log = new ServerLogger();
                log.Log("Log_Debug", MessageSeverity.Debug, LogCategory.General);
                log.Log("Log_ZoneAlarm", MessageSeverity.Warning, LogCategory.Communication, 17, null);
                Cams3Message got;
                Assert.True(user.Got.TryTake(out got, 30000));
                var lm = (LogMessage)got.Message;
                Assert.Equal("Log_ZoneAlarm", lm.ResourceKey);
                Assert.Equal(MessageSeverity.Warning, lm.Sevirity);
                Assert.Contains("17", lm.XmlParams);
                Assert.False(user.Got.TryTake(out got, 300));
            }
            finally
            {
                Logger.messageExchange = null;
                exchange.Close();
                exchange.ShutdownEvent.WaitOne(2000);
            }
        }

        [Fact]
        public void LogParameterOfOtherAssemblyTypeReadsBack()
        {
            CamsInstall.Resources();
            var logged = new LogParameters();
            logged.Add(System.Net.IPAddress.Parse("10.0.0.7"), null, null);
            var back = new LogParameters(logged.XmlParameters);
            Assert.Equal(System.Net.IPAddress.Parse("10.0.0.7"), Assert.Single(back.Parameters).Param);
        }

        [Fact]
        public void EmailSettingsLoadFromXml()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<Email><Config><SmtpServer>mail.local</SmtpServer><Port>x</Port><SMS><Enabled>true</Enabled>" +
                "<IpAddress>127.0.0.1</IpAddress><Port>9000</Port><Username>u</Username><Password>pw</Password></SMS></Config>" +
                "<Contacts><Contact id=\"1\" name=\"Ann\" address=\"ann@site\"/><Contact id=\"2\" name=\"Bob\" phonenumber=\"0400\"/><Contact id=\"x\" name=\"Bad\"/></Contacts>" +
                "<Groups><Group id=\"1\" name=\"Night\"><ContactId>1</ContactId><ContactId>9</ContactId><ContactId>2</ContactId></Group></Groups>" +
                "<Messages><Message id=\"4\"><Subject>Alarm</Subject><Body>Zone</Body></Message></Messages>" +
                "<TriggeredMessages><TriggeredMessage id=\"1\"><SendTo><GroupId>1</GroupId><ContactId>2</ContactId></SendTo><MessageId>4</MessageId><Triggers>" +
                "<Trigger id=\"1\"><ZoneAlarm><ZoneId>12</ZoneId></ZoneAlarm><Class>Intruder</Class></Trigger>" +
                "<Trigger id=\"2\"><SensorAlarm><ControllerId>3</ControllerId><SensorId>5</SensorId><Alarm>Intrusion</Alarm></SensorAlarm></Trigger>" +
                "<Trigger id=\"3\"><Unknown/></Trigger></Triggers></TriggeredMessage>" +
                "<TriggeredMessage id=\"2\"><SendTo/><MessageId>99</MessageId><Triggers/></TriggeredMessage></TriggeredMessages></Email>");
            var email = new EmailCore();
            string server = null, sender = null, address = null, domain = null, user = null, password = null;
            int port = 0; bool ssl = false, defaultCredentials = false;
            var sms = new SmsGatewayConfiguration();
            email.SharedLoadEmailConfigFromXml(doc, ref server, ref port, ref sender, ref address, ref ssl, ref defaultCredentials, ref domain, ref user, ref password, sms);
            email.SharedLoadContactsFromXml(doc);
            email.SharedLoadGroupsFromXml(doc);
            email.SharedLoadMessagesFromXml(doc);
            email.SharedLoadTriggeredMessagesFromXml(doc);

            Assert.Equal("mail.local", server);
            Assert.Equal(EmailCore.defaultSmtpPort, port);
            Assert.True(sms.SmsEnabled);
            Assert.Equal((ushort)9000, sms.Port);
            Assert.Equal("pw", sms.Password);
            Assert.Equal(new[] { 1, 2 }, email.ContactsById.Keys.OrderBy(k => k));
            Assert.IsType<SmsContact>(email.ContactsById[2]);
            Assert.Equal(new[] { "Ann", "Bob" }, email.Groups.Single().Contacts.Select(c => c.Name));
            EmailTriggeredMessage tm = email.TriggeredMessages.Single();
            Assert.Equal("Alarm", tm.Message.Subject);
            Assert.Equal("Bob", tm.Contacts.Single().Name);
            Assert.Equal(2, tm.Triggers.Count);
            Assert.Equal(OutputMessageType.ZoneAlarm, tm.Triggers[0].Type);
            Assert.Equal(12, tm.Triggers[0].ZoneId);
            Assert.Equal("Intruder", tm.Triggers[0].ZoneClass);
            Assert.Equal(OutputMessageType.LaserAlarm, tm.Triggers[1].Type);
            Assert.Equal(AlarmType.Intrusion, tm.Triggers[1].Alarm);
            Assert.Equal(5, tm.Triggers[1].SensorId);
        }

        [Fact]
        public void TextsFollowTheChosenCulture()
        {
            Cams3ResourceManager rm = CamsInstall.Resources();
            var de = new CultureInfo("de-DE");
            Assert.Equal(new[] { "en-AU", "de-DE" }, rm.SupportedCultures.Select(c => c.Name));
            var seen = new List<string>();
            CultureChangedHandler h = (s, e) => seen.Add(e.ci.Name);
            rm.CultureChangedEvent += h;
            try
            {
                Assert.True(rm.SetCurrentCulture(de, false));
                Assert.False(rm.SetCurrentCulture(new CultureInfo("fr-FR"), false));
                Assert.Equal("{0:F0}O {1:F0}N {2} {3}", rm.GetString("Const_UTMString"));
                Assert.True(rm.SetCurrentCulture(rm.SupportedCultures[0], false));
                Assert.Equal("{0:F0}E {1:F0}N {2} {3}", rm.GetString("Const_UTMString"));
                Assert.Equal("Zone", rm.EnumToConstName(IsolationObjectType.Zone));
                Assert.Equal(new[] { "de-DE", "en-AU" }, seen);
            }
            finally { rm.CultureChangedEvent -= h; }
        }
    }
}

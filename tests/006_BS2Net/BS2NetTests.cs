using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BS2Net;
using BS2Sdk;
using Xunit;

namespace Tests.BS2NetWrapper
{
    /// <summary>
    /// The wrapper's public calls on the SDK stand-in (stubs/BS2Sdk). Its per-device calls address
    /// m_deviceId, which nothing assigns, so they reach terminal 0. Serial with the 038 tests: both
    /// use the one process-wide context.
    /// </summary>
    [Collection("SprParser")]
    public class BS2NetTests : IDisposable
    {
        readonly string logFolder = Path.Combine(Path.GetTempPath(), "006-bs2-" + Guid.NewGuid().ToString("N"));

        public BS2NetTests()
        {
            BS2NetConnection.UnInitialize();
            Terminals.Clear();
        }

        public void Dispose()
        {
            BS2NetConnection.UnInitialize();
            Terminals.Clear();
            if (Directory.Exists(logFolder))
                Directory.Delete(logFolder, true);
        }

        [Fact]
        public void InitializeSetsUpOneContextAndUnInitializeReleasesIt()
        {
            Assert.Throws<InvalidOperationException>(() => BS2NetConnection.SetKeepAliveTimeout(1000));

            Assert.Equal(BS2NetError.Success, BS2NetConnection.Initialize());
            Context first = Context.Current;
            Assert.True(first.Initialized);
            Assert.Equal(BS2NetError.Success, BS2NetConnection.Initialize());
            Assert.Same(first, Context.Current);

            BS2NetConnection.UnInitialize();
            Assert.Null(Context.Current);
            Assert.False(first.Initialized);
            Assert.Equal(BS2NetError.Success, BS2NetConnection.Initialize());
            Assert.NotSame(first, Context.Current);
        }

        [Fact]
        public void DebugLogAndKeepAliveGoToTheSdkAndBadValuesAreRefused()
        {
            Assert.Throws<InvalidOperationException>(() => BS2NetConnection.SetDebugFileLog(0, 0, logFolder));
            BS2NetConnection.Initialize();

            Assert.Throws<ArgumentNullException>(() => BS2NetConnection.SetDebugFileLog(0, 0, null));
            Assert.Throws<ArgumentOutOfRangeException>(() => BS2NetConnection.SetDebugFileLog(0, 0, new string('a', 256)));
            Assert.Equal(BS2NetError.Success, BS2NetConnection.SetDebugFileLog((DebugLevel)3, (DebugModule)7, logFolder));
            Assert.Equal(3u, DebugLog.Level);
            Assert.Equal(7u, DebugLog.Module);

            Assert.Throws<ArgumentOutOfRangeException>(() => BS2NetConnection.SetKeepAliveTimeout(-1));
            Assert.Equal(BS2NetError.Success, BS2NetConnection.SetKeepAliveTimeout(5000));
            Assert.Equal(5000, Context.Current.KeepAliveTimeout);

            Terminals.Add(0);
            using (var connection = new BS2NetConnection())
                connection.ClearLog();
            string log = File.ReadAllText(Path.Combine(logFolder, "bs2sdk.log"));
            Assert.Contains("debug log level 3 module 7", log);
            Assert.Contains("clear log device 0 -> 0", log);
        }

        [Fact]
        public void PerDeviceCallsChangeTheTerminalAndFailWhenItIsAway()
        {
            BS2NetConnection.Initialize();
            using (var connection = new BS2NetConnection())
            {
                Assert.NotEqual(BS2NetError.Success, connection.ClearLog());

                Terminal t = Terminals.Add(connection.DeviceId);
                t.Record(0x1000, "7");
                t.Record(0x1100, "8");
                t.HolidayGroups.AddRange(new uint[] { 1, 2 });
                t.AccessSchedules.AddRange(new uint[] { 2, 3 });
                t.AccessLevels.Add(4);
                t.AccessGroups.Add(4);
                t.AuthOperatorLevels.Add(9);
                t.ScheduledLockUnlockZones.Add(5);

                var time = new DateTime(2030, 5, 6, 7, 8, 9);
                Assert.Equal(BS2NetError.Success, connection.SetDeviceTime(time));
                Assert.InRange((t.Clock - time).TotalSeconds, 0, 60);
                Assert.Equal(BS2NetError.Success, connection.ClearLog());
                Assert.Empty(t.Log);
                Assert.Equal(BS2NetError.Success, connection.StopMonitoringLog());
                Assert.False(t.Monitoring);
                Assert.Equal(BS2NetError.Success, connection.RemoveAllHolidayGroup());
                Assert.Equal(BS2NetError.Success, connection.RemoveAllAccessSchedule());
                Assert.Equal(BS2NetError.Success, connection.RemoveAllAccessLevel());
                Assert.Equal(BS2NetError.Success, connection.RemoveAllAccessGroup());
                Assert.Equal(BS2NetError.Success, connection.RemoveAllAuthOperatorLevelEx());
                Assert.Equal(BS2NetError.Success, connection.RemoveAllScheduledLockUnlockZone());
                Assert.Empty(t.HolidayGroups.Concat(t.AccessSchedules).Concat(t.AccessLevels).Concat(t.AccessGroups)
                    .Concat(t.AuthOperatorLevels).Concat(t.ScheduledLockUnlockZones));

                Assert.Equal(BS2NetError.Success, connection.DisconnectDevice());
                Assert.False(t.Connected);
                Assert.NotEqual(BS2NetError.Success, connection.RemoveAllAccessLevel());
            }
        }

        [Fact]
        public void TerminalsComingAndGoingRaiseTheDeviceEvents()
        {
            var seen = new List<string>();
            DeviceEventDelegate found = id => seen.Add("found " + id);
            DeviceEventDelegate accepted = id => seen.Add("accepted " + id);
            DeviceEventDelegate connected = id => seen.Add("connected " + id);
            DeviceEventDelegate gone = id => seen.Add("disconnected " + id);
            BS2NetConnection.DeviceFound += found;
            BS2NetConnection.DeviceAccepted += accepted;
            BS2NetConnection.DeviceConnected += connected;
            BS2NetConnection.DeviceDiconnected += gone;
            try
            {
                Terminals.Add(41);
                Assert.Empty(seen);

                BS2NetConnection.Initialize();
                Terminals.Add(42);
                Terminals.Drop(42);
                Terminals.Drop(42);
                Assert.Equal(new[] { "found 42", "accepted 42", "connected 42", "disconnected 42" }, seen);
            }
            finally
            {
                BS2NetConnection.DeviceFound -= found;
                BS2NetConnection.DeviceAccepted -= accepted;
                BS2NetConnection.DeviceConnected -= connected;
                BS2NetConnection.DeviceDiconnected -= gone;
            }
        }
    }
}

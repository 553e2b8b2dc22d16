using System;
using System.Collections.Concurrent;
using System.Linq;
using CSharpRunUtils.AssociationStorage;
using QuadeDor.zalrifen_run.Utils;
using Xunit;

namespace Tests.RunUtils
{
    public class AssociationTests
    {
        [Fact]
        public void LinksCoreIdsToDeviceIds()
        {
            var zones = new AssociationCollection<int, uint>();
            Assert.True(zones.Add(Association.Create(5, 2u, "Day")));
            Assert.True(zones.Add(Association.Create(6, 3u, "Night")));
            Assert.False(zones.Add(Association.Create(7, 2u, "Clash")));
            Assert.Equal(5, zones.FindByDeviceId(2u).IntellectId);

            Assert.Null(zones.Update(Association.Create(5, 9u, "Moved")));
            Assert.Equal("Day", zones.Update(Association.Create(5, 2u, "Day shift")).Name);
            Assert.Equal("Day shift", zones.FindByIntellectId(5).Name);

            Assert.Equal(6, zones.RemoveByDeviceId(3u).IntellectId);
            Assert.Null(zones.FindByIntellectId(6));
            Assert.Equal(new[] { 5 }, zones.Select(a => a.IntellectId).ToArray());

            var cards = new[] { "A", "B" }.ToAssociationCollection(s => Association.Create(s, s[0] - 'A', (byte)s[0]));
            Assert.Equal("B", cards.RemoveByDeviceId2((byte)'B').IntellectId);
            Assert.Null(cards.FindByDeviceId2((byte)'B'));
            Assert.Equal("A", cards.FindByDeviceId1(0).IntellectId);
        }

        [Fact]
        public void ProgressIsReportedByTheTimer()
        {
            var seen = new BlockingCollection<int>();
            using (var progress = new ProgressReport(4, TimeSpan.FromMilliseconds(20)))
            {
                progress.Report += seen.Add;
                progress.Start();
                progress.Increment(2);
                int p;
                Assert.True(seen.TryTake(out p, 30000));
                Assert.Equal(50, p);
                progress.Increment(5);
                Assert.True(seen.TryTake(out p, 30000));
                Assert.Equal(100, p);
                progress.Stop();
            }
        }
    }
}

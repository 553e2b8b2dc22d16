/*
 * Maps event type and subtype IDs to event subtype definitions. EventsDefinitionCache is the JSON
 * shape, which the helper loads from an embedded resource at construction to answer
 * GetDescription. GetAllDefinitions builds a fresh cache from a session using the same key scheme.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading.Tasks;

using Newtonsoft.Json;
using CfgObjects;
using Elrevex;
using DebugForm;
using System.Diagnostics;

namespace QuadeDor
{
    public class EventsDefinitionCache
    {
        public Dictionary<ulong, LNLEventSubtypeDefinition>     Sync;

        public EventsDefinitionCache()
        {
            Sync                = new Dictionary<ulong, LNLEventSubtypeDefinition>();
        }
    }

    class EventsDefinitionHelper
    {
        private ConcurrentDictionary<ulong, LNLEventSubtypeDefinition>      _sync;

        internal EventsDefinitionHelper()
        {
            string json        = System.Text.Encoding.Default.GetString(lenelog_run.Properties.Resources.EventsDefinitionsCache);
            // The deserialized Sync map is copied once into a ConcurrentDictionary, and
            // GetDescription only reads from it.
            _sync = new ConcurrentDictionary<ulong, LNLEventSubtypeDefinition>(JsonConvert.DeserializeObject<EventsDefinitionCache>(json).Sync);
            GC.Collect();
        }

        internal async Task<EventsDefinitionCache> GetAllDefinitions(IElrevexSession session)
        {
            Stopwatch sw    = new Stopwatch();
            sw.Start();
            List<LNLEventType> et = await session.ReadElements<LNLEventType>();
            EventsDefinitionCache sync  = new EventsDefinitionCache();

            foreach (var t in et)
            {
                var edList  = await session.ReadElements<LNLEventSubtypeDefinition>();
                // Entries are keyed by getKey, so a definition with an existing key replaces the
                // earlier one.
                edList.ForEach(d => sync.Sync[getKey(d.TypeID, d.SubtypeID)] = d);
            }

            Trace.WriteLine(string.Format("lenelog: definitions time elapsed: m: {0}, s {1}, ms {2} ({3} ticks)", sw.ElapsedMilliseconds / 1000 / 60, sw.ElapsedMilliseconds / 1000, sw.ElapsedMilliseconds, sw.ElapsedTicks));

            sw.Stop();
            return sync;
        }

        private static ulong getKey(long typeId, long subTypeId )
        {
            // Example: typeId 4 and subTypeId 7 give (4 << 24) | 7 = 67108871. The cast keeps only
            // the low 32 bits, which is 8 bits of typeId above 24 bits of subtype.
            return (UInt32)(((typeId) << 24) | subTypeId);
        }

        internal string GetDescription(long typeId, long subTypeId)
        {
            if (_sync.TryGetValue(getKey(typeId, subTypeId), out var definition))
            {
                return definition.Description;
            } else
            {
                // A miss returns this quoted placeholder, never null.
                return "'Unknown Event Definition'";
            }
        }
    }
}

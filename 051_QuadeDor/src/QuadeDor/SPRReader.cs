// Writes the core's access database to the server on WRITE_ACS_DB (declared nowhere; written
// from Root.writeSPR, its one caller): reads the access levels and persons the SPR parser holds
// and adds to the server those not yet linked to it (no "elrevex_id"), a level with its readers,
// then links them in the core with UPDATE_OBJECT ... elrevex_id, as the dynamic push does for one object.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Elrevex;
using JaldeRen;
using Newtonsoft.Json.Linq;
using SPRObjects;

namespace QuadeDor
{
    class SPRReader
    {
        /// <summary>True when every unlinked level and person was added.</summary>
        internal async Task<bool> ReadAsync(IElrevexSession session, CancellationToken token)
        {
            var parser = SprParser.Get();
            bool allAdded = true;

            foreach (var level in parser.IntellectLevels.Values.Where(l => string.IsNullOrWhiteSpace(extended(l.ExtendedParams, "elrevex_id"))).ToList())
            {
                token.ThrowIfCancellationRequested();
                var added = await APIUtils.AddInstanceAsync<LNLAccessLevel>(session, JObject.FromObject(new LNLAccessLevelProp(extended(level.ExtendedParams, "name"), false)));
                if (added == null) { allAdded = false; continue; }
                TreeBase.SendMessage(CoreMessageHelper.GetUpdateObjectMessage("LEVEL", level.Number.ToString(), new Dictionary<string, object> { { "elrevex_id", added.ID } }));
                // its readers (core id "root.panel.reader") with their time zones, as the dynamic push sets them
                await session.ModifyLevelAsync(added.ID, new AccessLevel
                {
                    Name = extended(level.ExtendedParams, "name"),
                    Readers = level.AccessPoints.Where(ap => ap.Type == "LENELOG_READER").Select(ap => new Readers
                    {
                        Panel_id = int.Parse(ap.Id.Split('.')[1]),
                        Reader_id = int.Parse(ap.Id.Split('.')[2]),
                        Timezone_id = Root.drarerexTzNumberToElrevexTzNumber(ap.TimeZone),
                    }).ToList()
                });
            }

            foreach (var user in parser.IntellectUsers.Values.Where(u => string.IsNullOrWhiteSpace(extended(u.ExtendedParams, "elrevex_id"))).ToList())
            {
                token.ThrowIfCancellationRequested();
                var added = await APIUtils.AddInstanceAsync<LNLCardholder>(session, LNLCardholder.CreateData(user));
                if (added == null) { allAdded = false; continue; }
                TreeBase.SendMessage(CoreMessageHelper.GetUpdateObjectMessage("PERSON", user.Id, new Dictionary<string, object> { { "elrevex_id", added.ID } }));
            }
            return allAdded;
        }

        static string extended(IReadOnlyDictionary<string, string> source, string name)
        {
            string value;
            return source != null && source.TryGetValue(name, out value) ? value : null;
        }
    }
}

/*
 * Keeps a shared registry of time-zone modes, each holding the access points assigned to one zone
 * plus arm/disarm flags, and turns them into database packets. InitTimeZoneCollections fills the
 * registry from SprParser levels. UpdateMods, ChangeAPs and the + and - operators then edit it and
 * report each edit through the static OnChangeMode handler. UpdateMode reads a zone's rule id from
 * ACCESSRULES into DataBaseID, which GetRuleConfig's counterpart GetDevBinds writes into bind
 * packets, so binds carry whatever id UpdateMode last stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JaldeRen;
using AccessPoint = JaldeRen.Level.AccessPoint;

namespace QuadeDor.DeviceProtocol
{
    enum ChangesType{
        TZAdded,TZRemoved,APAdded,APRemoved,Done
    }

    /// <summary>
    /// Carries the affected mode (null for the empty Done signal from ChangeAPs), the kind of
    /// change and the zone or access point id involved.
    /// </summary>
    class ModeChangeArgs : EventArgs
    {
        internal Mode Mode { get; private set; }
        internal ChangesType TypeChanges { get; private set; }
        internal string OldIDChangedObj { get; private set; }
        internal ModeChangeArgs(Mode m, ChangesType tc, string oldId)
        {
            Mode = m;
            TypeChanges = tc;
            OldIDChangedObj = oldId;
        }
    }

    class Mode : IDateBaseObject<Mode>, IEquatable<Mode>, IDisposable
    {
        private const string
                    GET_MODS = "select id,name from ACCESSRULES",
                    DRAREREX_FILTER_FORMAT = " where name like '|ITVTZ{0}|%'",
                    DRAREREX_FULL_ACC_FRMT = " where name like 'DRAREREXFullAccess'",
                    DBG_STRING = "|TZ ID: {0} CastleID: {1} APS Count {2}|";
        internal const string RULE_NAME_FORMAT = "DRAREREX.AP({0})-TZ({1}), DRA({2})";
        /// <summary>
        /// After string.Format with two delimiter characters, it matches the first delimiter,
        /// digits captured as tz_id, the second delimiter, digits captured as tz_bind_id and the
        /// first delimiter again.
        /// </summary>
        internal const string PARSE_FORMAT = "\\{0}(?<tz_id>\\d*)\\{1}(?<tz_bind_id>\\d*)\\{0}";

        internal static EventHandler<ModeChangeArgs> OnChangeMode;
        internal static ReadOnlyCollection<Mode> Mods { get; private set; }
        /// <summary>
        /// Mods wraps this list, so adds and removes here show through Mods without rebuilding it.
        /// </summary>
        static List<Mode> _mods;
        static Object _myLock;
        IList<AccessPoint> _aps;
        int _timeZoneID,_timeZoneIDCastle;
        internal ReadOnlyCollection<AccessPoint> Aps { get; private set; }
        /// <summary>
        /// Looks the zone number up in the parser's time-zone table and returns null when the zone
        /// is not listed.
        /// </summary>
        public Timezone IntellectLink
        {
            get
            {
                Timezone tz ;
                if (SprParser.Get().IntellectTimeZones.TryGetValue(_timeZoneID, out tz))
                    return tz;
                else return null;
            }
        }
        /// <summary>
        /// Holds the ACCESSRULES row id read by UpdateMode, not the zone number.
        /// </summary>
        public int DataBaseID
        {
            get
            {
                return _timeZoneIDCastle;
            }
            set
            {
                if (value == _timeZoneIDCastle)
                    return;
                _timeZoneIDCastle = value;
            }
        }
        public String IntellectID 
        {
            get
            {
                return _timeZoneID.ToString();
            }
        }
        internal int TimezoneID{
            get { return _timeZoneID;}
        }
        bool _arm;
        internal bool Arm {
            get { return _arm; }
        }
        bool _disarm;
        internal bool Disarm {
            get { return _disarm; }
        }
        /// <summary>
        /// Packs the flags into two bits, with arm adding 2 and disarm adding 1: arm alone gives 2,
        /// both give 3.
        /// </summary>
        internal int DRA {
            get {
                return (_arm ? 2 : 0) + (_disarm ? 1 : 0);
            }
        }
        public string Name { get; private set; }

        static Mode()
        {
            _myLock = new Object();
            _mods = new List<Mode>();
            Mods = new ReadOnlyCollection<Mode>(_mods);
        }

        public Mode(){}
        private Mode(int tzID, bool arm, bool disarm, IList<AccessPoint> aps)
        {
            // A null list becomes an empty one, so Aps is not null for modes built here; Aps wraps
            // _aps, so edits made by + and - appear in it.
            _aps = aps==null ? new List<AccessPoint>(): aps;
            Aps = new ReadOnlyCollection<AccessPoint>(_aps);
            _timeZoneID = tzID;
            _arm = arm;
            _disarm = disarm;
        }

        /// <summary>
        /// Registers a mode only when its zone has none yet; a duplicate zone returns null and
        /// leaves the registry unchanged. No event is raised here.
        /// </summary>
        internal static Mode AddMode(int tzID, bool arm, bool disarm, IList<AccessPoint> aps)
        {
            if (!_mods.Exists(x => x._timeZoneID == tzID))
            {
                Mode m = new Mode(tzID, arm, disarm, aps);
                _mods.Add(m);
                return m;
            }
            else
                return null;
        }

        /// <summary>
        /// Builds the mode as AddMode does but leaves it out of Mods.
        /// </summary>
        internal static Mode CreateMode(int tzID, bool arm, bool disarm, IList<AccessPoint> aps)
        {
            if(!_mods.Exists(x=> x._timeZoneID == tzID))
                return new  Mode(tzID, arm, disarm, aps);
            else
                return null;
        }

        #region operators

        /// <summary>
        /// The check and the removal both match by Id, so an equal-Id instance that is not the
        /// stored one still removes the stored entry.
        /// </summary>
        public static Mode operator -(Mode mode, AccessPoint ap)
        {
            if (mode != null && mode.Aps != null && mode.Aps.FirstOrDefault(x => x.Id == ap.Id) != null)
            {
                mode._aps.Remove(mode.Aps.First(x => x.Id == ap.Id));
                onChangeMode(mode, ChangesType.APRemoved, ap.Id);
            }
            return mode;
        }
        
        public static Mode operator +(Mode mode, AccessPoint ap)
        {
            // Membership here uses AccessPoint's own equality, not Id as the - operator does.
            if (mode != null && mode.Aps != null && !mode.Aps.Contains(ap))
            {
                mode._aps.Add(ap);
                onChangeMode(mode, ChangesType.APAdded, ap.Id);
            }
            return mode;
        }

        
        #endregion

        internal void Remove()
        {
            // removeMode raises TZRemoved before removing, so handlers still find this mode in
            // Mods.
            removeMode(this);
        }
        #region equal
        public bool Equals(Mode other)
        {
            // Equality compares zone and arm/disarm combination only; the access point lists are
            // ignored.
            if (other._timeZoneID == _timeZoneID && other.DRA == DRA)
                return true;
            return false;
        }
        #endregion

        #region disposable
        public void Dispose()
        {
            // Clears the static registry shared by every mode, not just data of this instance.
            _mods.Clear();
        }
        #endregion

        #region static methodsой
        static void removeMode(Mode m)
        {
            lock (_myLock)
            {
                onChangeMode(m, ChangesType.TZRemoved, m.TimezoneID.ToString());
                _mods.Remove(m);
            }
        }

        static void onChangeMode(Mode m, ChangesType tc, string id)
        {
            var eh = OnChangeMode;
            if (eh != null)
                eh(m, new ModeChangeArgs(m, tc, id));
        }
        #endregion

        internal PktDb GetRuleConfig()
        {
            // The filter equals the prefix that UpdateMode's LIKE pattern looks for (zone 5 gives
            // |ITVTZ5|); zone 0 sends no filter.
            string drarerexFlt = string.Format("|ITVTZ{0}|", _timeZoneID);
            return new PktDbInsert(7, TimezoneID.ToString(),_timeZoneID==0?null: drarerexFlt, DRA);
        }

        #region system config members

        internal static void InitTimeZoneCollections(SprParser spr,IEqualityComparer<AccessPoint> ec)
        {
            if (Mods.Count > 0)
                _mods.Clear();
            // Groups access points from all levels by zone and drops duplicates with the given
            // comparer, giving one mode per zone with arm and disarm off.
            foreach (var item in spr.IntellectLevels
                .SelectMany(x => x.Value.AccessPoints).GroupBy(x => x.TimeZone, x => x)
                .ToDictionary(x => x.Key, x => x.Distinct(ec)))
                AddMode(item.Key, false, false, item.Value.ToList());
            // Zone 0 is added last with no access points, and AddMode skips it if a level already
            // used zone 0.
            AddMode(0, false, false,null);
        }

        /// <summary>
        /// For a known zone, replaces its access point list with a fresh one from the parser and
        /// reports TZRemoved. For an unknown zone, registers a new mode directly, without AddMode's
        /// duplicate check, and reports Done.
        /// </summary>
        internal static void UpdateMods(Timezone tz, IEqualityComparer<AccessPoint> ec)
        {
            var nm = Mods.FirstOrDefault(x => x.TimezoneID == tz.Number);
            var acc_pts = SprParser.Get().IntellectLevels.SelectMany(x => x.Value.AccessPoints
                .Where(y => y.TimeZone == tz.Number)).Distinct(ec).ToList();
            if (nm != null)
            {
                nm._aps = acc_pts;
                nm.Aps = new ReadOnlyCollection<AccessPoint>(nm._aps);
                onChangeMode(nm, ChangesType.TZRemoved, tz.Number.ToString());
            }
            else
            {
                var md = new Mode(tz.Number, false, false, acc_pts);
                _mods.Add(md);
                onChangeMode(md, ChangesType.Done, md.TimezoneID.ToString());
            }
        }

        internal static IEnumerable<Mode> GetMods(User user){
            // Always-level users get only the zone 0 mode.
            if (user.IsAlwaysLevel)
                return Mods.Where(x => x.TimezoneID == 0);
            List<Mode> mods = new List<Mode>();
            // Gathers the mode for each access point's zone across the user's levels, keeping
            // first occurrences and skipping zones that have no mode.
            foreach (var level in SprParser.Get().GetLevels(user,true))
                foreach (var ap_zone in level.AccessPoints.Select(x =>new {amod =Mods.FirstOrDefault(y => x.TimeZone == y.TimezoneID)}) )
                    if (ap_zone.amod != null && !mods.Contains(ap_zone.amod))
                        mods.Add(ap_zone.amod);
            return mods;
        }

        /// <summary>
        /// Each change is matched to the mode of its point's zone. A zone with no mode gets a new
        /// one holding that point, whatever the change kind, and reports TZAdded. A point held by a
        /// different mode is ignored; otherwise the change is applied, and removing the last point
        /// drops the mode. Other kinds throw. A Done event with a null mode fires only when no
        /// change reached the apply step.
        /// </summary>
        internal static void ChangeAPs(List<Tuple<ChangesType, AccessPoint>> changeList)
        {
            int counter = 0;
            foreach (var change in changeList)
            {
                Mode mode = Mods.FirstOrDefault(x => x.TimezoneID == change.Item2.TimeZone);
                if (mode == null)
                {
                    var nm = AddMode(change.Item2.TimeZone, false, false, new List<AccessPoint>() { change.Item2 });
                    if (nm != null)
                        onChangeMode(nm, ChangesType.TZAdded, nm.TimezoneID.ToString());
                }
                else if (!_mods.Exists(x => x.Aps.Contains(change.Item2) && x != mode))
                {
                    counter++;
                    switch (change.Item1)
                    {
                        case ChangesType.APRemoved:
                            mode -= change.Item2;
                            if (mode.Aps.Count == 0)
                                mode.Remove();
                            break;
                        case ChangesType.APAdded:
                            mode += change.Item2;
                            break;
                        default: throw new Exception();
                    }
                }
            }
            if (counter == 0)
                onChangeMode(null, ChangesType.Done, "");
        }

        /// <summary>
        /// Emits one debug block per mode with zone, rule id and point count, joined without a
        /// separator.
        /// </summary>
        public static String ToString()
        {
            if (Mods.Count > 0)
                return string.Concat(Mods.Select(x => string.Format(DBG_STRING, x.TimezoneID, x.DataBaseID, x.Aps.Count)));
            return "!warning! empty mods";
        }

        /// <summary>
        /// Emits one type-11 packet per access point that has a device entry with the same CoreId,
        /// binding its ApId to DataBaseID; points with no entry are skipped.
        /// </summary>
        internal List<PktDb> GetDevBinds(IEnumerable<SphinxAp> sphinxAps)
        {
            List<PktDb> pkts = new List<PktDb>();
            foreach (var ap in Aps)
            {
                SphinxAp sphinxAp = sphinxAps.FirstOrDefault(x => x.CoreId == ap.Id);
                if (sphinxAp != null)
                {
                    pkts.Add(new PktDbInsert(11, (int)sphinxAp.ApId, DataBaseID));
                }
            }
            return pkts;
        }
        #endregion

        /// <summary>
        /// Throws ArgumentException unless the connection is already open; the token cancels both
        /// the query and the row reads.
        /// </summary>
        internal async Task<Mode> UpdateMode(DbConnection dbConnection, CancellationToken token)
        {
            if (dbConnection.State != System.Data.ConnectionState.Open)
                throw new ArgumentException("MODS: DB connect was not opened");
            var cmd = dbConnection.CreateCommand();
            // Zone 0 picks the full-access rule by exact name; other zones match names starting
            // with |ITVTZ and the zone number.
            if(IntellectID =="0")
                cmd.CommandText = GET_MODS+DRAREREX_FULL_ACC_FRMT;
            else
                cmd.CommandText = GET_MODS + string.Format(DRAREREX_FILTER_FORMAT, IntellectID);

            using (var reader = await cmd.ExecuteReaderAsync(token))
            {
                // Each row overwrites DataBaseID, so the last row wins and no rows leave the old
                // value; the name column is read and discarded.
                while (await reader.ReadAsync(token))
                {
                    reader.GetString(1);
                    DataBaseID = reader.GetInt32(0);
                }
            }
            return this;
        }
    }        
}

/*
 * Reads a panel configuration from an Access .mdb file over ODBC and flattens it into a list of
 * GalaxyDatabaseObject entries. ReadTree opens one connection and picks inclusive address ranges
 * by panel type. It runs parameterized queries that fill the lists of a DataBase through
 * executeCommand and a row-reading delegate. build then turns those lists into objects whose ids
 * are dotted paths under rootId. Child rows (DCM readers, zones, outputs) hold their parent's
 * address in the tens: address / 10 gives the parent and address % 10 gives the child index. Any
 * failure gives false with error text.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;

//
// Чтение из .mdb
//
namespace QuadeDor.TreeBuilder
{
    internal class DeviceTreeReader
    {
        // GD_48
        private const int GD_48_GROUP_MIN = 1;

        /// <summary>
        /// Ranges are inclusive because they feed SQL BETWEEN. DCM and RIO ranges may overlap
        /// because they are queried against different tables.
        /// </summary>
        private const int GD_48_GROUP_MAX = 8;
        private const int GD_48_DCM_MIN = 100;
        private const int GD_48_DCM_MAX = 103;
        private const int GD_48_RIO_MIN = 100;
        private const int GD_48_RIO_MAX = 105;
        private const int GD_48_KEYPAD_MIN = 10;
        private const int GD_48_KEYPAD_MAX = 19;

        // GD_96
        private const int GD_96_GROUP_MIN = 1;

        private const int GD_96_GROUP_MAX = 16;
        private const int GD_96_DCM_MIN = 100;
        private const int GD_96_DCM_MAX = 207;
        private const int GD_96_RIO_MIN = 100;
        private const int GD_96_RIO_MAX = 105;
        /// <summary>
        /// GD_96 has a second RIO block, 200–205, next to 100–105; both blocks go to the queries
        /// that take two BETWEEN pairs.
        /// </summary>
        private const int GD_96_RIO_MIN2 = 200;
        private const int GD_96_RIO_MAX2 = 205;
        private const int GD_96_KEYPAD_MIN = 10;
        private const int GD_96_KEYPAD_MAX = 29;

        // GD_264
        private const int GD_264_GROUP_MIN = 1;

        private const int GD_264_GROUP_MAX = 32;
        private const int GD_264_DCM_MIN = 100;
        private const int GD_264_DCM_MAX = 207;
        /// <summary>
        /// From GD_264 on, RIO addresses form one range starting at 1, so zone 15 belongs to RIO 1
        /// as index 5.
        /// </summary>
        private const int GD_264_RIO_MIN = 1;
        private const int GD_264_RIO_MAX = 215;
        private const int GD_264_KEYPAD_MIN = 10;
        private const int GD_264_KEYPAD_MAX = 29;


        // GD_520
        private const int GD_520_GROUP_MIN = 1;

        private const int GD_520_GROUP_MAX = 32;
        private const int GD_520_DCM_MIN = 100;
        /// <summary>
        /// The GD_520 ranges are also used for any panel type that the switch in ReadTree doesn't
        /// list.
        /// </summary>
        private const int GD_520_DCM_MAX = 407;
        private const int GD_520_RIO_MIN = 1;
        private const int GD_520_RIO_MAX = 415;
        private const int GD_520_KEYPAD_MIN = 10;
        /// <summary>
        /// Keypads 50 and 51 are added for every panel type by the keypad query itself, on top of
        /// this range.
        /// </summary>
        private const int GD_520_KEYPAD_MAX = 51;

        //
        // SQL QUERIES
        //
        private const string CONNECTION_STRING_TEMPLATE = "Driver={{Microsoft Access Driver (*.mdb)}};DBQ={0}";

        // GROUP
        private const string QUERY_SELECT_FROM_GROUP = "SELECT " +
                                                       "Collection_ID, " +
                                                       "Description " +
                                                       "FROM V6_Group " +
                                                       "WHERE Collection_ID BETWEEN ? AND ? " +
                                                       " ORDER BY Collection_ID";

        // DCM
        private const string QUERY_SELECT_FROM_DCM = "SELECT " +
                                                     "Collection_ID, " +
                                                     "Description " +
                                                     "FROM V6_DCM " +
                                                     "WHERE Collection_ID BETWEEN ? AND ?" +
                                                     " ORDER BY Collection_ID";

        /// <summary>
        /// Links each reader to its DCM through INT(reader id / 10): reader 1013 gives INT(101.3) =
        /// 101. Readers are then filtered by the DCM's address range.
        /// </summary>
        private const string QUERY_SELECT_FROM_DCM_READER = "SELECT " +
                                                            "V6_DCMReader.Collection_ID, " +
                                                            " V6_DCMReader.Description " +
                                                            "FROM V6_DCMReader " +
                                                            "INNER JOIN V6_DCM ON INT(V6_DCMReader.Collection_ID / 10) = V6_DCM.Collection_ID " +
                                                            "WHERE V6_DCM.Collection_ID BETWEEN ? AND ?" +
                                                            " ORDER BY V6_DCMReader.Collection_ID";

        // RIO
        private const string QUERY_SELECT_FROM_ZONE = "SELECT " +
                                                      "V6_Zone.Collection_ID, " +
                                                      "V6_Zone.Group, " +
                                                      "V6_Zone.Description " +
                                                      "FROM V6_Zone " +
                                                      "INNER JOIN V6_RIO ON INT(V6_Zone.Collection_ID / 10) = V6_RIO.Collection_ID " +
                                                      "WHERE V6_RIO.Collection_ID BETWEEN ? AND ? AND V6_RIO.Present = 1" +
                                                      " ORDER BY V6_Zone.Collection_ID";

        /// <summary>
        /// Unlike the zone and output queries, this one doesn't filter on Present = 1, so RIOs that
        /// are not present still become objects, but without zones or outputs.
        /// </summary>
        private const string QUERY_SELECT_FROM_RIO = "SELECT " +
                                                     "Collection_ID, " +
                                                     "Description " +
                                                     "FROM V6_RIO " +
                                                     "WHERE Collection_ID BETWEEN ? AND ?" +
                                                     " ORDER BY Collection_ID";

        /// <summary>
        /// The four placeholders are bound in order: first min, first max, second min, second max.
        /// </summary>
        private const string QUERY_SELECT_FROM_RIO2 = "SELECT " +
                                                      "Collection_ID, " +
                                                      "Description " +
                                                      "FROM V6_RIO " +
                                                      "WHERE (Collection_ID BETWEEN ? AND ? OR Collection_ID BETWEEN ? AND ?)" +
                                                      "ORDER BY Collection_ID";

        /// <summary>
        /// Returns only outputs whose parent RIO has Present = 1, with the parent found by INT(id /
        /// 10).
        /// </summary>
        private const string QUERY_SELECT_FROM_RIO_OUTPUTS = "SELECT " +
                                                             "V6_RIOOutput.Collection_ID, " +
                                                             "V6_RIOOutput.Description " +
                                                             "FROM V6_RIOOutput " +
                                                             "INNER JOIN V6_RIO ON INT(V6_RIOOutput.Collection_ID / 10) = V6_RIO.Collection_ID " +
                                                             "WHERE V6_RIO.Collection_ID BETWEEN ? AND ? AND V6_RIO.Present = 1" +
                                                             " ORDER BY V6_RIOOutput.Collection_ID";

        /// <summary>
        /// Two-range form of the zone query, with the same Present = 1 filter.
        /// </summary>
        private const string QUERY_SELECT_FROM_ZONE2 = "SELECT " +
                                                       "V6_Zone.Collection_ID, " +
                                                       "V6_Zone.Group, " +
                                                       "V6_Zone.Description " +
                                                       "FROM V6_Zone " +
                                                       "INNER JOIN V6_RIO ON INT(V6_Zone.Collection_ID / 10) = V6_RIO.Collection_ID " +
                                                       "WHERE (V6_RIO.Collection_ID BETWEEN ? AND ? OR V6_RIO.Collection_ID BETWEEN ? AND ?) AND V6_RIO.Present = 1" +
                                                       " ORDER BY V6_Zone.Collection_ID";

        /// <summary>
        /// Two-range form of the output query; parameters are bound in the same order as for the
        /// RIO query.
        /// </summary>
        private const string QUERY_SELECT_FROM_RIO_OUTPUTS2 = "SELECT " +
                                                              "V6_RIOOutput.Collection_ID, " +
                                                              "V6_RIOOutput.Description " +
                                                              "FROM V6_RIOOutput " +
                                                              "INNER JOIN V6_RIO ON INT(V6_RIOOutput.Collection_ID / 10) = V6_RIO.Collection_ID " +
                                                              "WHERE (V6_RIO.Collection_ID BETWEEN ? AND ? OR V6_RIO.Collection_ID BETWEEN ? AND ?) AND V6_RIO.Present = 1" +
                                                              " ORDER BY V6_RIOOutput.Collection_ID";

        // Keypad
        private const string QUERY_SELECT_FROM_KEYPADS = "SELECT " +
                                                         "Collection_ID, " +
                                                         "Description " +
                                                         "FROM V6_Keypad " +
                                                         "WHERE Collection_ID BETWEEN ? AND ? OR Collection_ID BETWEEN 50 AND 51" +
                                                         " ORDER BY Collection_ID";

        /// <summary>
        /// rootId becomes the first segment of every object id. On success objects holds the flat
        /// list; on failure it stays null.
        /// </summary>
        public static bool ReadTree(string filename,
            GalaxyPanel.GalaxyType galaxyType,
            string rootId,
            out List<GalaxyDatabaseObject> objects,
            out string error)
        {
            // Both out values are set first, so the failure path returns them defined.
            objects = null;
            error = string.Empty;

            try
            {
                // Collects the rows of each query in its own list; build reads them only after
                // every query has run.
                var db = new DataBase();
                // The connection is closed by the using block before build runs, so build works
                // only on the lists in memory.
                using (var connection = new OdbcConnection(string.Format(CONNECTION_STRING_TEMPLATE, filename)))
                {
                    connection.Open();
                    switch (galaxyType)
                    {
                        // GD_48: groups 1–8, DCMs 100–103, RIOs 100–105, keypads 10–19.
                        case GalaxyPanel.GalaxyType.GD_48:
                            // Groups
                            executeCommand(connection, QUERY_SELECT_FROM_GROUP, new[] { GD_48_GROUP_MIN, GD_48_GROUP_MAX },
                                readRecord, db.Groups);
                            // Zones
                            executeCommand(connection, QUERY_SELECT_FROM_ZONE, new[] { GD_48_RIO_MIN, GD_48_RIO_MAX },
                                readZoneRecord, db.RIOZones);
                            // DCMs
                            executeCommand(connection, QUERY_SELECT_FROM_DCM, new[] { GD_48_DCM_MIN, GD_48_DCM_MAX },
                                readRecord, db.DCMs);
                            // Reader rows are selected by their parent DCM's range, not by their
                            // own address.
                            executeCommand(connection, QUERY_SELECT_FROM_DCM_READER,
                                new[] { GD_48_DCM_MIN, GD_48_DCM_MAX }, readRecord, db.DCMReaders);
                            // RIO
                            executeCommand(connection, QUERY_SELECT_FROM_RIO, new[] { GD_48_RIO_MIN, GD_48_RIO_MAX },
                                readRecord, db.RIOs);
                            // Outputs use the RIO range of their parent, like zones.
                            executeCommand(connection, QUERY_SELECT_FROM_RIO_OUTPUTS,
                                new[] { GD_48_RIO_MIN, GD_48_RIO_MAX }, readRecord, db.RIOOutputs);
                            // Keypads
                            executeCommand(connection, QUERY_SELECT_FROM_KEYPADS, new[] { GD_48_KEYPAD_MIN, GD_48_KEYPAD_MAX },
                                readRecord, db.Keypads);
                            // Each list is filled once per panel type; executeCommand clears it
                            // first.
                            break;
                        // GD_96 uses the two-range queries for zones, RIOs and outputs; groups,
                        // DCMs and keypads use single ranges.
                        case GalaxyPanel.GalaxyType.GD_96:
                            // Groups
                            executeCommand(connection, QUERY_SELECT_FROM_GROUP, new[] { GD_96_GROUP_MIN, GD_96_GROUP_MAX },
                                readRecord, db.Groups);
                            // Zones
                            executeCommand(connection, QUERY_SELECT_FROM_ZONE2, new[]
                                {
                                    GD_96_RIO_MIN, GD_96_RIO_MAX,
                                    GD_96_RIO_MIN2, GD_96_RIO_MAX2
                                },
                                readZoneRecord,
                                db.RIOZones);
                            // DCMs
                            executeCommand(connection, QUERY_SELECT_FROM_DCM, new[] { GD_96_DCM_MIN, GD_96_DCM_MAX },
                                readRecord, db.DCMs);
                            // DCMs for GD_96 span 100–207.
                            executeCommand(connection, QUERY_SELECT_FROM_DCM_READER,
                                new[] { GD_96_DCM_MIN, GD_96_DCM_MAX }, readRecord, db.DCMReaders);
                            // RIO
                            executeCommand(connection,
                                QUERY_SELECT_FROM_RIO2,
                                new[]
                                {
                                    GD_96_RIO_MIN, GD_96_RIO_MAX,
                                    GD_96_RIO_MIN2, GD_96_RIO_MAX2
                                },
                                readRecord, db.RIOs);
                            // Same four parameters, in the same order, as the zone and RIO queries
                            // above.
                            executeCommand(connection, QUERY_SELECT_FROM_RIO_OUTPUTS2,
                                new[]
                                {
                                    GD_96_RIO_MIN, GD_96_RIO_MAX,
                                    GD_96_RIO_MIN2, GD_96_RIO_MAX2
                                },
                                readRecord, db.RIOOutputs);
                            // Keypads
                            executeCommand(connection, QUERY_SELECT_FROM_KEYPADS, new[] { GD_96_KEYPAD_MIN, GD_96_KEYPAD_MAX },
                                readRecord, db.Keypads);
                            // End of GD_96.
                            break;
                        // GD_264: groups 1–32, DCMs 100–207, RIOs 1–215 in one range, keypads
                        // 10–29.
                        case GalaxyPanel.GalaxyType.GD_264:
                            // Groups
                            executeCommand(connection, QUERY_SELECT_FROM_GROUP,
                                new[] { GD_264_GROUP_MIN, GD_264_GROUP_MAX }, readRecord, db.Groups);
                            // Zones
                            executeCommand(connection, QUERY_SELECT_FROM_ZONE, new[] { GD_264_RIO_MIN, GD_264_RIO_MAX },
                                readZoneRecord, db.RIOZones);
                            // DCMs
                            executeCommand(connection, QUERY_SELECT_FROM_DCM, new[] { GD_264_DCM_MIN, GD_264_DCM_MAX },
                                readRecord, db.DCMs);
                            // Readers are taken for DCMs 100–207.
                            executeCommand(connection, QUERY_SELECT_FROM_DCM_READER,
                                new[] { GD_264_DCM_MIN, GD_264_DCM_MAX }, readRecord,
                                db.DCMReaders);
                            // RIO
                            executeCommand(connection, QUERY_SELECT_FROM_RIO, new[] { GD_264_RIO_MIN, GD_264_RIO_MAX },
                                readRecord, db.RIOs);
                            // Outputs are taken for RIOs 1–215 that are present.
                            executeCommand(connection, QUERY_SELECT_FROM_RIO_OUTPUTS,
                                new[] { GD_264_RIO_MIN, GD_264_RIO_MAX }, readRecord,
                                db.RIOOutputs);
                            // Keypads
                            executeCommand(connection, QUERY_SELECT_FROM_KEYPADS,
                                new[] { GD_264_KEYPAD_MIN, GD_264_KEYPAD_MAX }, readRecord, db.Keypads);
                            // End of GD_264.
                            break;
                        // Covers GD_520 and every other panel type value, with groups 1–32, DCMs
                        // 100–407, RIOs 1–415 and keypads 10–51.
                        default:
                            // Groups
                            executeCommand(connection, QUERY_SELECT_FROM_GROUP,
                                new[] { GD_520_GROUP_MIN, GD_520_GROUP_MAX },
                                readRecord, db.Groups);
                            // Zones
                            executeCommand(connection, QUERY_SELECT_FROM_ZONE, new[] { GD_520_RIO_MIN, GD_520_RIO_MAX },
                                readZoneRecord, db.RIOZones);
                            // DCMs
                            executeCommand(connection, QUERY_SELECT_FROM_DCM,
                                new[] { GD_520_DCM_MIN, GD_520_DCM_MAX }, readRecord, db.DCMs);
                            // Readers are taken for DCMs 100–407.
                            executeCommand(connection, QUERY_SELECT_FROM_DCM_READER,
                                new[] { GD_520_DCM_MIN, GD_520_DCM_MAX }, readRecord, db.DCMReaders);
                            // RIO
                            executeCommand(connection, QUERY_SELECT_FROM_RIO, new[] { GD_520_RIO_MIN, GD_520_RIO_MAX },
                                readRecord, db.RIOs);
                            // Outputs are taken for RIOs 1–415 that are present.
                            executeCommand(connection, QUERY_SELECT_FROM_RIO_OUTPUTS,
                                new[] { GD_520_RIO_MIN, GD_520_RIO_MAX }, readRecord, db.RIOOutputs);
                            // Keypads
                            executeCommand(connection, QUERY_SELECT_FROM_KEYPADS,
                                new[] { GD_520_KEYPAD_MIN, GD_520_KEYPAD_MAX },
                                readRecord, db.Keypads);
                            // End of the default case.
                            break;
                    }
                }

                // Runs only when every query succeeded; an exception in any of them skips it.
                objects = build(db, rootId);
                return true;
            }
            catch
            {
                // Any exception lands here, such as a missing driver or file, or a NULL in an
                // integer column. Its details are discarded, error is set from the resource
                // _SYS_CFG_SUCCESS, and objects stays null.
                error = QuadeDor.fentador_run.Properties.Resources._SYS_CFG_SUCCESS;
                return false;
            }
        }

        private static Record readRecord(OdbcDataReader reader)
        {
            // Column 0 is the integer id and column 1 the description; a NULL description becomes
            // an empty string, while a NULL id makes GetInt32 throw.
            return new Record(reader.GetInt32(0), reader.IsDBNull(1) ? string.Empty : reader.GetString(1));
        }

        private static ZoneRecord readZoneRecord(OdbcDataReader reader)
        {
            // Column 1 is the zone's group number. A NULL group makes GetInt32 throw, which
            // ReadTree turns into a failed read.
            return new ZoneRecord(reader.GetInt32(0), reader.GetInt32(1), reader.IsDBNull(2) ? string.Empty : reader.GetString(2));
        }

        /// <summary>
        /// Runs one query and maps each row through func into result, keeping the order set by the
        /// query's ORDER BY.
        /// </summary>
        private static void executeCommand<T>(OdbcConnection connection,
            string commandString,
            int[] prms,
            Func<OdbcDataReader, T> func,
            List<T> result)
        {
            // Clearing first leaves result with only this query's rows, even if the list was
            // filled before.
            result.Clear();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = commandString;
                // ODBC binds the '?' placeholders by position, so the order of prms must match the
                // order of the placeholders in the SQL text.
                foreach (var prm in prms)
                {
                    var p = new OdbcParameter();
                    command.Parameters.Add(p);
                    p.Value = prm;
                }
                using (var reader = command.ExecuteReader())
                {
                    // An exception from func stops the read and propagates to ReadTree, leaving
                    // result partly filled.
                    while (reader.Read())
                    {
                        var obj = func(reader);
                        result.Add(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the flat list in a fixed order: groups, DCMs, DCM readers, RIOs, zones, outputs,
        /// keypads. Parents always come before their children.
        /// </summary>
        private static List<GalaxyDatabaseObject> build(DataBase db, string rootId)
        {
            var result = new List<GalaxyDatabaseObject>();
            // Top-level id is rootId.address; for example rootId "P1" and group 3 give "P1.3".
            result.AddRange(db.Groups.Select(g => new GalaxyDatabaseObject("FENTADOR_GROUP",
                string.Format("{0}.{1}", rootId, g.Address),
                g.Name, g.Address)));
            result.AddRange(db.DCMs.Select(d => new GalaxyDatabaseObject("FENTADOR_DCM",
                string.Format("{0}.{1}", rootId, d.Address),
                d.Name, d.Address)));
            // Finds the parent by address / 10, taking the first DCM that matches. Reader 1013
            // gives DCM 101, id "P1.101.3" and address 3. A reader with no matching DCM is
            // skipped.
            foreach (var dcmReader in db.DCMReaders)
            {
                var dcm = db.DCMs.FirstOrDefault(d => d.Address == dcmReader.Address / 10);
                if (dcm != null)
                    result.Add(new GalaxyDatabaseObject("FENTADOR_DCM_READER",
                        string.Format("{0}.{1}.{2}", rootId, dcm.Address, dcmReader.Address % 10),
                        dcmReader.Name,
                        dcmReader.Address % 10));
            }
            // Includes every RIO row the query returned, present or not.
            result.AddRange(db.RIOs.Select(r => new GalaxyDatabaseObject("FENTADOR_RIO",
                string.Format("{0}.{1}", rootId, r.Address),
                r.Name, r.Address)));

            // Each zone lookup scans the RIO list, so the cost grows with zones times RIOs.
            foreach (var zone in db.RIOZones)
            {
                // Zone 1015 gives RIO 101 and index 5, so the id is "P1.101.5". A zone whose RIO
                // is missing from the list is skipped.
                var rio = db.RIOs.FirstOrDefault(r => r.Address == zone.Address / 10);
                if (rio != null)
                {
                    // The group is linked only when a group with that number was loaded; a zone in
                    // group 40 on a GD_48 panel (groups 1–8) gets null.
                    int? groupAddress = db.Groups.FirstOrDefault(g => g.Address == zone.Group)?.Address ?? null;
                    result.Add(new GalaxyDatabaseObject("FENTADOR_RIO_ZONE",
                        string.Format("{0}.{1}.{2}", rootId, rio.Address, zone.Address % 10),
                        zone.Name,
                        zone.Address % 10,
                        groupAddress));
                }
            }
            // Outputs use the same scheme as zones, with the parent at address / 10 and the index
            // at address % 10, but carry no group.
            foreach (var rioOutput in db.RIOOutputs)
            {
                var rio = db.RIOs.FirstOrDefault(r => r.Address == rioOutput.Address / 10);
                if (rio != null)
                {
                    result.Add(new GalaxyDatabaseObject("FENTADOR_RIO_OUTPUT",
                    string.Format("{0}.{1}.{2}", rootId, rio.Address, rioOutput.Address % 10),
                    rioOutput.Name,
                    rioOutput.Address % 10));
                }
            }
            // Keypads include 50 and 51 when the database has them, for every panel type.
            result.AddRange(db.Keypads.Select(k => new GalaxyDatabaseObject("FENTADOR_KEYPAD",
                    string.Format("{0}.{1}", rootId, k.Address),
                    k.Name,
                    k.Address)));
            // An empty database gives an empty list, not null.
            return result;
        }
    }


    /// <summary>
    /// A Record that also carries the group number read from the zone row's second column.
    /// </summary>
    internal class ZoneRecord : Record
    {
        internal int Group { get; private set; }

        internal ZoneRecord(int address, int group, string name)
            : base(address, name)
        {
            // The group is stored as read; build checks it against the loaded groups.
            Group = group;
        }
    }
}

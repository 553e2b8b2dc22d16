/*
 * Reads areas, zones, doors and users from an Access database through Jet OLE DB and returns each
 * row as a dictionary keyed by fixed names. Connect must succeed before any Get method is called,
 * because every query runs on the connection it opens, and Dispose closes that connection. Each
 * Get method passes a SQL query and a row-mapping lambda to getObjects, which reads rows into
 * object arrays and appends the mapped dictionaries to the caller's list. Only rows whose Deleted
 * column is false are selected.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace QuadeDor.run.Database
{
    internal class DatabaseReader : IDisposable
    {
        internal const string AREA_NUMBER = "area_number";

        //Константы для подключения БД.
        private static string _connectionString =
            "Provider=Microsoft.Jet.OLEDB.4.0;Jet OLEDB:Database Password=YOUR_DB_PASSWORD";

        /// <summary>
        /// The connection is created by Connect and used by every query, so it stays null until
        /// Connect has been called.
        /// </summary>
        private OleDbConnection _connection;

        /// <summary>
        /// Maps one row's column values, in SELECT order, to a dictionary entry.
        /// </summary>
        private delegate Dictionary<string, object> GetParameters(params object[] values);
        
        /// <summary>
        /// Overrides only the data source of the fixed template with filePath and keeps the
        /// provider and password settings. It returns false instead of throwing when opening fails,
        /// and in that case _connection is still assigned but is not open.
        /// </summary>
        internal bool Connect(string filePath)
        {
            OleDbConnectionStringBuilder builder = 
                new OleDbConnectionStringBuilder(_connectionString)
            {
                DataSource = filePath
            };
            _connection = new OleDbConnection(builder.ConnectionString);
            try
            {
                _connection.Open();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs commandText and adds one dictionary per row to result. Any exception, whether from
        /// an unopened connection, a bad query or a mapping lambda, is caught. The caller then
        /// keeps whatever rows were added before the failure, possibly none, and gets no error.
        /// </summary>
        private void getObjects(List<Dictionary<string, object>> result, string commandText, GetParameters getParameters)
        {
            using (OleDbCommand command = new OleDbCommand(commandText, _connection))
            {
                try
                {
                    using (OleDbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The array is sized from the reader's column count, which is what the
                            // lambdas check before indexing.
                            var values = new object[reader.FieldCount];
                            reader.GetValues(values);
                            var entry = getParameters(values);
                            result.Add(entry);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        #region получение отдельных записей из БД

        /// <summary>
        /// Keys are "number", "name" and "elredex_id", taken from AreaNr, Area and AreaID of areas
        /// not marked deleted.
        /// </summary>
        internal List<Dictionary<string, object>> GetAreas()
        {
            var result = new List<Dictionary<string, object>>();
            getObjects(result, "select AreaNr, Area, AreaID " +
                                "from Areas where Deleted = false", (values) => 
                                {
                                    // A row with an unexpected column count still adds an entry,
                                    // but the entry is an empty dictionary rather than being
                                    // skipped.
                                    if (values.Length != 3)
                                        return new Dictionary<string, object>();
                                
                                    // In names, '>' and '<' are replaced by '›' and '‹', so
                                    // returned names never contain angle brackets.
                                    return new Dictionary<string, object>
                                    {
                                        {"number", values[0].ToString()},
                                        {"name", values[1].ToString().Replace('>', '›').Replace('<', '‹')},
                                        {"elredex_id", values[2].ToString()}
                                    };
                                });
            return result;
        }

        internal List<Dictionary<string, object>> GetZones()
        {
            var result = new List<Dictionary<string, object>>();
            // Square brackets quote the Zone column name as an identifier in the Jet SQL text.
            getObjects(result, "select ZoneNr, [Zone], AreaNr, ZonesID " +
                                "from Zones where Deleted = false", (values) => 
                                {
                                    if (values.Length != 4)
                                        return new Dictionary<string, object>();
                                
                                    // The dictionary order differs from the SELECT order:
                                    // elredex_id comes from ZonesID (index 3) and the area number
                                    // from AreaNr (index 2).
                                    return new Dictionary<string, object>
                                    {
                                        {"number", values[0].ToString()},
                                        {"name", values[1].ToString().Replace('>', '›').Replace('<', '‹')},
                                        {"elredex_id", values[3].ToString()},
                                        {AREA_NUMBER, values[2].ToString()}
                                    };
                                });
            return result;
        }

        internal List<Dictionary<string, object>> GetDoors()
        {
            var result = new List<Dictionary<string, object>>();
            getObjects(result, "select DoorID, DoorControllerNr, DoorInController, DoorName from Doors where Deleted = false",
                (values) => 
                {
                    if (values.Length != 4)
                        return new Dictionary<string, object>();
                                
                    // elredex_id joins the controller number and the door-in-controller number
                    // with a dot; for example, controller 2 and door 5 give "2.5". Here "number"
                    // holds DoorID.
                    return new Dictionary<string, object>
                    {
                        {"elredex_id", string.Format("{0}.{1}", values[1], values[2])},
                        {"name", values[3].ToString().Replace('>', '›').Replace('<', '‹')},
                        {"number", values[0].ToString()}
                    };
                });
            return result;
        }

        internal List<Dictionary<string, object>> GetUsers()
        {
            var result = new List<Dictionary<string, object>>();
            // Only users that have a card number or a PIN are returned.
            getObjects(result, "SELECT UserID, FirstName, LastName, CardSer, CardNr, PIN, BDay, BMonth, BYear, EDay, EMonth, EYear FROM Users WHERE Deleted = False and (cardnr is not null or pin is not null)",
                (values) => 
                {
                    if (values.Length != 12)
                        return new Dictionary<string, object>();

                    // Each date is built as "day.month.year" from three separate columns; for
                    // example, EDay 1, EMonth 2 and EYear 3 give "1.2.3". A null column becomes an
                    // empty part, such as "..".
                    return new Dictionary<string, object>
                    {
                        {"elredex_id", values[0].ToString()},
                        {"card", values[4].ToString()},
                        {"facility_code", values[3].ToString()},
                        {"pin", values[5].ToString()},
                        {"name", values[2].ToString()},
                        {"surname", values[1].ToString()},
                        {"expired", string.Format("{0}.{1}.{2}", values[9], values[10], values[11])},
                        {"card_date", string.Format("{0}.{1}.{2}", values[6], values[7], values[8])}
                    };
                });
            return result;
        }
        #endregion

        /// <summary>
        /// This does nothing if Connect was never called; otherwise it closes and releases the
        /// connection opened by Connect.
        /// </summary>
        public void Dispose()
        {
            if (_connection != null)
            {
                _connection.Close();
                _connection.Dispose();
            }
        }
    }
}

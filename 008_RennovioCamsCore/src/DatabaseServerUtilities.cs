/*
 * Wraps SQL Server Management Objects (SMO) for one named instance to back up, restore, check,
 * create, attach, drop and switch user access on the CAMS databases, and to answer install-time
 * questions about the instance and its service. The constructor builds one ServerConnection and
 * Server that most methods share, while GetInstanceSettings and GetDatabaseSettings open their own
 * Server on the stored instance name and IsDatabaseMirrored opens its own SqlConnection. Backups
 * and RestoreFromFile report progress through BackupPercentComplete, which scales SMO percentages
 * into the Start..End window and raises UpdateProgressBarEvent. The restore methods share the res
 * field. Most methods report failure by returning false or a partial result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System.Collections;
using Microsoft.SqlServer.Management.Smo.Agent;
using System.Collections.Specialized;
using System.Text;
using System.ServiceProcess;
using System.Data.SqlClient;
using System.Linq;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Server utilities(e.g. backup db to file,copy, truncate,shrink, etc)
    /// </summary>
    public class DatabaseServerUtilities
    {
        /// <summary>
        /// Database consistency check options.
        /// </summary>
        public const int OptionCheckCatalog = 1;
        /// <summary>
        /// These values are bit flags for CheckIntegrity's options argument and combine with
        /// bitwise OR; e.g. OptionCheckCatalog | OptionCheckAllocations = 9 runs just those two
        /// checks.
        /// </summary>
        public const int OptionCheckTables = 2;
        public const int OptionCheckTablesDataOnly = 4;
        public const int OptionCheckAllocations = 8;
        public const int OptionCheckAllocationsDataOnly = 0x10;

        /// <summary>
        /// This is the shared SMO server, bound to serverConnection and used by backups, restores,
        /// integrity checks, create, attach, drop and user-access changes.
        /// </summary>
        private Server server = null;
        /// <summary>
        /// Start and End mark the slice of a caller's progress bar that one operation fills; both
        /// begin at 0, so progress events report 0 until the caller sets them.
        /// </summary>
        public int Start { get; set; }
        public int End { get; set; }

        public event UpdateProgressBarDeleg UpdateProgressBarEvent;
        public event RestoreCompleteDeleg RestoreCompleteEvent;
        /// <summary>
        /// The constructor always replaces this value with its argument; GetInstanceSettings and
        /// GetDatabaseSettings connect to this name.
        /// </summary>
        private string InstanceName = ".\\CAMS3";
        /// <summary>
        /// This Restore is shared by the three restore methods; each creates it when it is null and
        /// sets it back to null on success or failure, so device and relocation lists do not carry
        /// over into the next restore.
        /// </summary>
        private Restore res = null;
        /// <summary>
        /// This service name and the stop timeout are handed to Cams3ServerServiceController when
        /// checking whether SQL Server is installed and running.
        /// </summary>
        private string serviceName = "MSSQL$CAMS3";
        private int serviceShutdownTimeout = 20;

        /// <summary>
        /// SECONDS_TIMEOUT is passed to Alter when switching databases to multi-user;
        /// STATEMENT_TIMEOUT becomes the connection's statement timeout in seconds (900 = 15
        /// minutes), leaving room for long backups and restores.
        /// </summary>
        private int SECONDS_TIMEOUT = 20;
        private int STATEMENT_TIMEOUT = 900;

        private ServerConnection serverConnection;

        public DatabaseServerUtilities(string dbInstance)
        {
            InstanceName = dbInstance;
            Start = 0;
            End = 0;
            serverConnection = new ServerConnection(dbInstance);
            serverConnection.StatementTimeout = STATEMENT_TIMEOUT;
            server = new Server(serverConnection);
        }

        /// <summary>
        /// Appends one entry per SQL Server found on the network to the caller's list, as "server"
        /// or as "server\instance" when an instance name is present; e.g. Server=HOST with
        /// Instance=SQLEXPRESS gives HOST\SQLEXPRESS. The list must already exist, and its existing
        /// entries are kept.
        /// </summary>
        public static void GetServers(ref List<string> serverList)
        {
            DataTable dt = SmoApplication.EnumAvailableSqlServers(false);
            StringBuilder sb = new StringBuilder();
            foreach (DataRow row in dt.Rows)
            {
                string server = row["Server"].ToString();
                if ((row["Instance"] != null) && (row["Instance"].ToString().Length > 0))
                {
                    server += "\\" + row["Instance"].ToString();
                }
                serverList.Add(server);
            }
        }

        /// <summary>
        /// Backup SQL database
        /// </summary>
        /// <param name="backupActionType"></param>
        /// <param name="dbName"></param>
        /// <param name="backupFile"></param>
        /// <returns></returns>
        public bool BackupToFile(BackupActionType backupActionType, string dbName, string backupFile)
        {
            try
            {
                // Initialize = true overwrites any backup sets already in the file instead of
                // appending to them, and progress is reported every 10 percent through
                // BackupPercentComplete.
                Backup bkp = new Backup();
                bkp.Devices.AddDevice(backupFile, DeviceType.File);
                bkp.Database = dbName;
                bkp.Action = backupActionType;
                bkp.BackupSetDescription = "RENNOVIO backup of " + dbName;
                bkp.Initialize = true;
                bkp.PercentCompleteNotification = 10;
                bkp.PercentComplete += new PercentCompleteEventHandler(BackupPercentComplete);
                // The backup runs synchronously; any SMO failure is caught below and turned into
                // false, and the exception is discarded.
                bkp.SqlBackup(server);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Restore a SQL database from backup file
        /// </summary>
        /// <param name="dbName"></param>
        /// <param name="backupFile"></param>
        /// <returns></returns>
        public bool RestoreFromFile(string dbName, string backupFile, bool replaceDatabase)
        {
            try
            {
                if (res == null)
                    res = new Restore();
                res.Database = dbName;
                res.Action = RestoreActionType.Database;
                res.Devices.AddDevice(backupFile, DeviceType.File);
                // replaceDatabase allows the restore to overwrite an existing database of the same
                // name; this is the only restore method that wires progress and
                // RestoreCompleteEvent.
                res.ReplaceDatabase = replaceDatabase;
                res.PercentCompleteNotification = 10;
                res.PercentComplete += new PercentCompleteEventHandler(BackupPercentComplete);
                res.Complete += new ServerMessageEventHandler(DatabaseRestoreCompleted);
                res.SqlRestore(server);
                res = null;
                return true;
            }
            catch (Exception ex)
            {
                res = null;
                return false;
            }
        }

        /// <summary>
        /// Restore a data only backup to an empty database installed with the new Cams Installer
        /// </summary>
        /// <param name="dbName"></param>
        /// <param name="backupFile"></param>
        /// <returns></returns>
        public bool RestoreDataWithMove(string dbName, string backupFile, string dataInstanceFilePath, string logInstanceFilePath, ref string msg )
        {
            try
            {
                if(res==null)
                    res = new Restore();
                res.Database = dbName;
                res.Action = RestoreActionType.Database;
                // NoRecovery leaves the database in the restoring state so that
                // RestoreTransactionLogFromFile can apply log backups afterwards, and
                // ReplaceDatabase overwrites the empty database that already exists.
                res.NoRecovery = true;       
                res.ReplaceDatabase = true;         
                // RelocateFile takes logical file names, so the backup's data and log files must
                // be named dbName and dbName + "_log", e.g. Cams3Config and Cams3Config_log, for
                // the move to the new paths to succeed.
                res.RelocateFiles.Add(new RelocateFile(dbName, dataInstanceFilePath));
                res.RelocateFiles.Add(new RelocateFile(dbName + "_log", logInstanceFilePath));
                res.Devices.AddDevice(backupFile, DeviceType.File);                
                res.SqlRestore(server);
                res = null;
                return true;
            }
            catch (Exception ex)
            {
                // The failure text and stack trace are returned through msg; neither this method
                // nor RestoreTransactionLogFromFile raises progress or completion events.
                msg = ex.Message + ":" + ex.StackTrace;
                res = null;
                return false;
            }
        }

        /// <summary>
        /// Restore a log only backup to a database installed with the new Cams Installer
        /// </summary>
        /// <param name="dbName"></param>
        /// <param name="backupFile"></param>
        /// <returns></returns>
        public bool RestoreTransactionLogFromFile(string dbName, string transactionFile, ref string msg )
        {
            try
            {
                if (res == null)
                    res = new Restore();
                res.Database = dbName;
                // Applies one log backup; NoRecovery keeps the database restoring, so later log
                // backups can follow in their sequence.
                res.Action = RestoreActionType.Log;
                res.NoRecovery = true;
                res.Devices.AddDevice(transactionFile, DeviceType.File);
                res.SqlRestore(server);
                res = null;
                return true;
            }
            catch (Exception ex)
            {
                msg = ex.Message + ":" + ex.StackTrace;
                res = null;
                return false;
            }
        }


        /// <summary>
        /// Show percent complete for backup progress bar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BackupPercentComplete(object sender, PercentCompleteEventArgs e)
        {
            // Maps SMO's 0-100 percent into the Start..End range; e.g. Start 20, End 60 and 50
            // percent give 20 + (40 / 100) * 50 = 40. The double cast keeps 40 / 100 from
            // truncating to 0.
            int percent = Start + (int) (((double)(End - Start)/100)*e.Percent);
            if(UpdateProgressBarEvent != null)
            {
                UpdateProgressBarEvent(percent);
            }
        }

        private void DatabaseRestoreCompleted(object sender, ServerMessageEventArgs e)
        {
            // The sender is the Restore that finished, and its Database name is passed to
            // RestoreCompleteEvent subscribers.
            Restore restore = sender as Restore;            
            if (RestoreCompleteEvent != null)
            {
                RestoreCompleteEvent(restore.Database);
            }
        }

        /// <summary>
        /// Check database integrity
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public List<string> CheckIntegrity(string dbName,int options)
        {
            List<string> messages = new List<string>();
            try
            {
                // An unknown dbName yields null here, so the first selected check throws and the
                // caller gets only the failure line; with options 0 nothing runs and the list
                // comes back empty.
                Database db = server.Databases[dbName];
                StringCollection results = null;
                // Each selected check appends a heading, then one line per message SMO returns, or
                // "OK." when it returns none; checks run in flag order and use RepairType.None, so
                // nothing is repaired.
                if ((options & OptionCheckCatalog) == OptionCheckCatalog)
                {
                    results = db.CheckCatalog();
                    messages.Add("CheckCatalog:\n");
                    for (int i = 0; i < results.Count; i++)
                    {
                        messages.Add(results[i] + "\n");
                    }
                    if (results.Count == 0)
                    {
                        messages.Add("OK.\n");
                    }
                }
                if ((options & OptionCheckTables) == OptionCheckTables)
                {
                    results = db.CheckTables(RepairType.None);
                    messages.Add("CheckTables:\n");
                    for (int i = 0; i < results.Count; i++)
                    {
                        messages.Add(results[i] + "\n");
                    }
                    if (results.Count == 0)
                    {
                        messages.Add("OK.\n");
                    }
                }
                if ((options & OptionCheckTablesDataOnly) == OptionCheckTablesDataOnly)
                {
                    results = db.CheckTablesDataOnly();
                    messages.Add("CheckTablesDataOnly:\n");
                    for (int i = 0; i < results.Count; i++)
                    {
                        messages.Add(results[i] + "\n");
                    }
                    if (results.Count == 0)
                    {
                        messages.Add("OK.\n");
                    }
                }
                if ((options & OptionCheckAllocations) == OptionCheckAllocations)
                {
                    results = db.CheckAllocations(RepairType.None);
                    messages.Add("CheckAllocations:\n");
                    for (int i = 0; i < results.Count; i++)
                    {
                        messages.Add(results[i] + "\n");
                    }
                    if (results.Count == 0)
                    {
                        messages.Add("OK.\n");
                    }
                }
                if ((options & OptionCheckAllocationsDataOnly) == OptionCheckAllocationsDataOnly)
                {
                    results = db.CheckAllocationsDataOnly();
                    messages.Add("CheckAllocationsDataOnly:\n");
                    for (int i = 0; i < results.Count; i++)
                    {
                        messages.Add(results[i] + "\n");
                    }
                    if (results.Count == 0)
                    {
                        messages.Add("OK.\n");
                    }
                }
            }
            catch (Exception ex)
            {
                // Messages gathered before the exception are kept, so the caller receives the
                // partial output followed by this line.
                messages.Add("Unable to check database integrity");
            }
            return messages;
        }

        public bool DropCamsDatabases()
        {

            try
            {
                // KillDatabase drops each database after ending its connections; a failure on any
                // name skips the rest and returns false, while earlier drops stay in effect.
                server.KillDatabase("Cams3Config");
                server.KillDatabase("Cams3Runtime");
                server.KillDatabase("Cams3Log");
                server.Alter();
                return true;
            }

            catch (Exception ex)
            {
                return false;
            }
     
        }

        public bool CreateCamsDatabasesFromScratch()
        {
            try
            {
                bool TransAction=false;

                // Creates Cams3Config and then TestTable, which has an identity ID column (seed 1,
                // step 1) as primary key and a nullable varchar(20) Name column.
                var DatabaseConfig = new Database(server, "Cams3Config");
                DatabaseConfig.Create(TransAction);

                Table TestTable;
                TestTable = new Table(DatabaseConfig, "TestTable");

                Column ID = new Column(TestTable, "ID");
                ID.DataType = DataType.Int;
                ID.Nullable = false;
                ID.Identity = true;
                ID.IdentitySeed = 1;
                ID.IdentityIncrement = 1;

                Column Name = new Column(TestTable, "Name");
                Name.DataType = DataType.VarChar (20);

                TestTable.Columns.Add(ID);
                TestTable.Columns.Add(Name);

                Index index = new Index(TestTable, "PK_BarrierTable");
                index.IndexKeyType = IndexKeyType.DriPrimaryKey;
                index.IndexedColumns.Add(new IndexedColumn(index, "ID"));
                TestTable.Indexes.Add(index);

                // The table, its columns and its index go to the server only here, after all of
                // them are added; any failure, such as an existing Cams3Config, returns false.
                TestTable.Create();
                return true;
            }

            catch (Exception ex)
            {
                return false;
            }
        }

        public bool CreateCamsDatabasesByAttachment(string ConfigDestinationMdf, string ConfigDestinationLdf, string RuntimeDestinationMdf, string RuntimeDestinationLdf, string LogDestinationMdf, string LogDestinationLdf, string TempDestinationMdf, string TempDestinationLdf)
        {

            try
            {

                // Attaches Cams3Config, Cams3Runtime, Cams3Log and Cams3Temp in that order, each
                // from its data and log file path; if one attach fails, those already attached
                // stay attached and false is returned.
                StringCollection ConfigDatabaseStringCollection = new StringCollection();
                ConfigDatabaseStringCollection.Add(ConfigDestinationMdf);
                ConfigDatabaseStringCollection.Add(ConfigDestinationLdf);
                server.AttachDatabase("Cams3Config", ConfigDatabaseStringCollection);

                StringCollection RuntimeDatabaseStringCollection = new StringCollection();
                RuntimeDatabaseStringCollection.Add(RuntimeDestinationMdf);
                RuntimeDatabaseStringCollection.Add(RuntimeDestinationLdf);
                server.AttachDatabase("Cams3Runtime", RuntimeDatabaseStringCollection);

                StringCollection LogDatabaseStringCollection = new StringCollection();
                LogDatabaseStringCollection.Add(LogDestinationMdf);
                LogDatabaseStringCollection.Add(LogDestinationLdf);
                server.AttachDatabase("Cams3Log", LogDatabaseStringCollection);

                StringCollection TempDatabaseStringCollection = new StringCollection();
                TempDatabaseStringCollection.Add(TempDestinationMdf);
                TempDatabaseStringCollection.Add(TempDestinationLdf);
                server.AttachDatabase("Cams3Temp", TempDatabaseStringCollection);
                return true;
            }


            catch (FailedOperationException foe)
            {
                return false;
            }

            catch (Exception ex)
            {
                return false;
            }

     
        }

        public bool SetToSingleUser(string dbName)
        {
            try
            {
                // Doubling each ] escapes the name inside the bracketed identifier, so a]b becomes
                // [a]]b]; ROLLBACK IMMEDIATE rolls back other connections' open transactions so
                // that the switch does not wait for them.
                server.Databases["master"].ExecuteNonQuery(String.Format("ALTER DATABASE [{0}] SET SINGLE_USER with ROLLBACK IMMEDIATE", dbName.Replace("]", "]]")));
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool SetToMultiUser(string dbName)
        {
            try
            {
                // Uses the same escaping as SetToSingleUser and opens the database to all users
                // again.
                server.Databases["master"].ExecuteNonQuery(String.Format("ALTER DATABASE [{0}] SET MULTI_USER with ROLLBACK IMMEDIATE", dbName.Replace("]", "]]")));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Check if the database specified is mirrored
        /// </summary>
        /// <param name="databaseName"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool IsDatabaseMirrored(String databaseName, ref String errorMsg)
        {
            SqlConnection connection;
            try
            {
                // Connects through its own SqlConnection to the master database of the local CAMS3
                // instance, independent of the instance given to the constructor.
                connection = new SqlConnection(@"Data Source=.\CAMS3;Initial Catalog=master;Integrated Security=True;Connect Timeout=30");
                connection.Open();

                // Check to see if this database is mirrored, i.e. in sys.database_mirroring the mirroring_state column has value >= 0. 
                // If the mirroring_state value is NULL, it has never been mirrored.
                // If the mirroring_state value is 0, it was suspended, checking for <= 0 does not work because cast to int as we are
                // checking for NULL.
                string checkSql = "SELECT database_id, mirroring_state, mirroring_role, mirroring_safety_level, " +
                        "mirroring_partner_name, mirroring_partner_instance, mirroring_witness_name, " +
                        "mirroring_witness_state, mirroring_connection_timeout " +
                        "FROM sys.database_mirroring " +
                        "WHERE database_id=db_id(@databaseName)";

                SqlCommand reader = new SqlCommand(checkSql, connection);
                // A null name is sent as an empty string parameter instead of DBNull.
                reader.Parameters.AddWithValue("@databaseName", (object)databaseName ?? string.Empty);
                // CloseConnection ties the connection to the reader, so closing rdr also closes
                // the connection.
                SqlDataReader rdr = reader.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.SingleRow | CommandBehavior.CloseConnection);

                // No row means the name did not resolve to a database, and the method reports the
                // database as not mirrored.
                if (rdr == null || !rdr.HasRows)
                {
                    rdr.Close();
                    return false;
                }

                while (rdr.Read())
                {
                    int database_id = rdr.GetInt32(0);
                    if (rdr.IsDBNull(1))
                    {
                        // Mirroring has never been setup for this database
                        return false;
                    }

                    byte mirroring_state = rdr.GetByte(1);
                    return true;
                }

                rdr.Close();
                return false;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        #region Install support functions (instance and operating system queries etc)

        public void CheckSqlServerIsInstalledAndRunning(InstanceSettings settings )
        {
            // Fills settings.SqlInstalled and settings.SqlRunning from the MSSQL$CAMS3 service;
            // the service name is fixed and is not derived from InstanceName.
            Cams3ServerServiceController serviceController= new Cams3ServerServiceController(serviceName, serviceShutdownTimeout);
            settings.SqlInstalled = serviceController.IsServiceInstalled;
            settings.SqlRunning = serviceController.Status == ServiceControllerStatus.Running;
        }

        public void GetInstanceSettings(InstanceSettings settings)
        {
            try
            {
                // If connecting or reading fails, the exception is swallowed and settings keeps
                // whatever was copied before the failure.
                var srv = new Server(this.InstanceName);

                settings.NamedPipes = srv.NamedPipesEnabled;
                settings.Tcp = srv.TcpEnabled;
                settings.ProductLevel = srv.ProductLevel;
                settings.ComputerNamePhysicalNetBIOS = srv.ComputerNamePhysicalNetBIOS;
                settings.EngineEdition = srv.EngineEdition.ToString();
                settings.Platform = srv.Platform;
                settings.VersionString = srv.VersionString;
                settings.ErrorLogPath = srv.ErrorLogPath;
            }
            catch (Exception ex)
            {}
        }

        public void GetDatabaseSettings(IList<DatabaseSettings> databases, ref int version)
        {
            // Collects every Version value read from each database's Global table; version itself
            // ends up holding the last value read.
            var globals = new List<int>();
            Database db;
            DataSet ds;

            try
            {
                var srv = new Server(this.InstanceName);

                foreach (var database in databases)
                {
                    db = srv.Databases[database.Name];
                    // Records whether the database currently allows multiple users; an unknown
                    // name makes db null, which ends the loop through the swallowed exception.
                    database.IsMultiUser = db.UserAccess == DatabaseUserAccess.Multiple;

                    ds = db.ExecuteWithResults("SELECT [Version] FROM Global");
                    foreach (DataTable table in ds.Tables)
                    {
                        foreach (DataRow row in table.Rows)
                        {
                            version = (int)row[0];
                            globals.Add(version);
                            database.SchemaVersion = version;
                        }
                    }
                }
                // version is kept only when all values agree; e.g. 42, 42, 42 keeps 42, while 42
                // and 43, or no rows at all, give CamsId.NotSet. After an exception this check is
                // skipped and version keeps its last read value.
                if (globals.Distinct().Count() != 1) version = CamsId.NotSet;
            }
            catch (Exception ex)
            {}
        }

        public bool SetDatabasesToMultiUser(IList<DatabaseSettings> databases)
        {
            Database db;
            bool b;
            try
            {
                foreach (var database in databases)
                {
                    // Uses the shared server, unlike GetDatabaseSettings; databases that are
                    // already multi-user are left as they are, and no Alter is issued for them.
                    db = this.server.Databases[database.Name];
                    if (db.UserAccess != DatabaseUserAccess.Multiple)
                    {
                        db.UserAccess = DatabaseUserAccess.Multiple;
                        // Alter is given a 20-second TimeSpan for ending open transactions; the
                        // first failure stops the loop and returns false, and earlier databases
                        // stay switched.
                        db.Alter(new TimeSpan(0, 0, SECONDS_TIMEOUT));
                    }
                }
                b = true;
            }
            catch
            {
                b = false;
            }
            return b;
        }

        #endregion
    }
}

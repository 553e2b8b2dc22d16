// Stands in for custom_report.amreplib, the report plug-in 002 loads by reflection (am_reports_lib's
// IReportController). The real plug-in builds its reports from the core's SQL Server database; here a
// report is a text file written to the folder AMREPORTS_DIR (the temporary folder when unset), named
// after the report ("persons.txt", "department-7.txt", ...), holding the database, operator and core
// object it was asked for and the objects it covers, one a line. Copy the built file beside
// account_manager_run.exe to offer reports there.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using am_reports_lib;

namespace custom_report
{
    public class ReportController : IReportController
    {
        public IReportProcessor CreateProcessor(string connectionString, string loggedUserId, string coreId)
        {
            if (string.IsNullOrEmpty(loggedUserId))
                throw new ArgumentException("no operator for the report");
            return new ReportProcessor(connectionString, loggedUserId, coreId);
        }
    }

    class ReportProcessor : IReportProcessor
    {
        readonly string _database, _user, _coreId;

        internal ReportProcessor(string connectionString, string loggedUserId, string coreId)
        {
            var cs = new DbConnectionStringBuilder { ConnectionString = connectionString };
            object source;
            _database = cs.TryGetValue("Data Source", out source) ? (string)source : string.Empty;
            _user = loggedUserId;
            _coreId = coreId;
        }

        void write(string name, params string[] lines)
        {
            var dir = Environment.GetEnvironmentVariable("AMREPORTS_DIR");
            if (string.IsNullOrEmpty(dir)) dir = Path.GetTempPath();
            var all = new List<string> { "database=" + _database, "operator=" + _user, "am=" + _coreId };
            all.AddRange(lines);
            File.WriteAllLines(Path.Combine(dir, name + ".txt"), all);
        }

        public void ProcessGeneralReports() { write("general"); }
        public void ProcessDepartmentReports(string departmentId) { write("department-" + departmentId, "department=" + departmentId); }
        public void ProcessPersonsReports(List<string> personsIds) { write("persons", personsIds.ConvertAll(id => "person=" + id).ToArray()); }
        public void ProcessAccessCardReports(string facility, string cardCode) { write("card-" + facility + "-" + cardCode, "facility=" + facility, "card=" + cardCode); }
        public void ProcessAccessLevelsGeneralReports() { write("levels"); }
        public void ProcessAccessLevelReports(string levelId) { write("level-" + levelId, "level=" + levelId); }
        public void ProcessAccessPointReports(string readerType, string readerId) { write("reader-" + readerType + "-" + readerId, "reader=" + readerType + ":" + readerId); }
        public void ProcessTimeZonesGeneralReports() { write("timezones"); }
        public void ProcessTimeZoneReports(string timeZoneId) { write("timezone-" + timeZoneId, "timezone=" + timeZoneId); }
    }
}

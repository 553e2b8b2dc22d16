// Stands in for am_reports_lib, the contract of the AccountManager's optional report plug-in
// (custom_report.amreplib, loaded by reflection by CoreSingleton). Only the contract is here: with
// no plug-in file beside the program the host has no report controller and offers no reports.
using System.Collections.Generic;

namespace am_reports_lib
{
    /// <summary>Entry type of a report plug-in: one processor per database/operator/core object.</summary>
    public interface IReportController
    {
        IReportProcessor CreateProcessor(string connectionString, string loggedUserId, string coreId);
    }

    /// <summary>Report runs the AccountManager offers from its views.</summary>
    public interface IReportProcessor
    {
        void ProcessGeneralReports();
        void ProcessDepartmentReports(string departmentId);
        void ProcessPersonsReports(List<string> personsIds);
        void ProcessAccessCardReports(string facility, string cardCode);
        void ProcessAccessLevelsGeneralReports();
        void ProcessAccessLevelReports(string levelId);
        void ProcessAccessPointReports(string readerType, string readerId);
        void ProcessTimeZonesGeneralReports();
        void ProcessTimeZoneReports(string timeZoneId);
    }
}

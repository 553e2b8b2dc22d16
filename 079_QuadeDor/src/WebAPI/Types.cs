// Requests and answers of the door-controller web service (no part holds them): written from
// their callers, SyncManager and ExportManager. Every record of the service has an int token;
// a *Set with Token 0 creates the record, any other token overwrites it, and the answer's
// ResultToken is the record's token (0 when the service refused the write). Lists are paged:
// StartToken is where a page starts, NextToken where the next one does; an empty page ends them.
using System;
using System.Collections.Generic;

namespace QuadeDor.WebAPI
{
    internal enum IdType { Card }

    internal enum IdStatus { Active = 1, Blocked = 2 }

    internal class SetResponse
    {
        public int ResultToken { get; set; }
    }

    internal class DeleteRequest
    {
        public List<int> Tokens { get; set; } = new List<int>();
    }

    internal class GetListRequest
    {
        public int StartToken { get; set; }
    }

    #region Schedules
    /// <summary>Minutes of a day: Start to Finish (1440 is the end of the day); 0..0 is no time.</summary>
    internal class IntervalInfo
    {
        public int Start { get; set; }
        public int Finish { get; set; }
    }

    internal class DayDetails
    {
        public List<IntervalInfo> Intervals { get; set; } = new List<IntervalInfo>();
    }

    /// <summary>A cycle of Period days from StartDate (Weekly: the days of the week from Monday).</summary>
    internal class ScheduleDetails
    {
        public int Token { get; set; }
        public string Name { get; set; }
        public int Period { get; set; }
        public DateTime StartDate { get; set; }
        public bool Weekly { get; set; }
        public List<DayDetails> Days { get; set; } = new List<DayDetails>();
    }

    internal class ScheduleGetListRequest : GetListRequest { }

    internal class ScheduleGetListResponse
    {
        public List<ScheduleDetails> Schedule { get; set; }
        public int NextToken { get; set; }
    }

    internal class ScheduleSetRequest : ScheduleDetails { }

    internal class ScheduleDeleteRequest : DeleteRequest { }
    #endregion

    #region Access groups
    internal class AccessRuleDetails
    {
        public int DoorToken { get; set; }
        public int ScheduleToken { get; set; }
    }

    internal class AccessGroupDetails
    {
        public int Token { get; set; }
        public string Name { get; set; }
        public List<AccessRuleDetails> Rules { get; set; } = new List<AccessRuleDetails>();
    }

    internal class AccessGroupGetListRequest : GetListRequest { }

    internal class AccessGroupGetListResponse
    {
        public List<AccessGroupDetails> AccessGroup { get; set; }
        public int NextToken { get; set; }
    }

    internal class AccessGroupSetRequest : AccessGroupDetails { }

    internal class AccessGroupDeleteRequest : DeleteRequest { }
    #endregion

    #region Departments and employees
    /// <summary>Access: AccessGroupToken, or OwnAccessRules when no group is named.</summary>
    internal class DepartmentSetRequest
    {
        public int Token { get; set; }
        public int ParentToken { get; set; }
        public string Name { get; set; }
        public int AccessGroupToken { get; set; }
        public List<AccessRuleDetails> OwnAccessRules { get; set; } = new List<AccessRuleDetails>();
    }

    internal class DepartmentDeleteRequest : DeleteRequest { }

    /// <summary>
    /// Access: the department's (AccessGroupInherited), AccessGroupToken, or OwnAccessRules. The
    /// cards CardTokens (codes CardCodes, same order) become the employee's. The photo is changed
    /// only with PhotoChanged (an empty PhotoBase64 removes it).
    /// </summary>
    internal class EmployeeSetRequest
    {
        public int Token { get; set; }
        public string Name { get; set; }
        public string Post { get; set; }
        public string EmployeeNumber { get; set; }
        public string Email { get; set; }
        public int DepartmentToken { get; set; }
        public int AccessGroupToken { get; set; }
        public bool AccessGroupInherited { get; set; }
        public List<AccessRuleDetails> OwnAccessRules { get; set; } = new List<AccessRuleDetails>();
        public List<string> CardCodes { get; set; } = new List<string>();
        public List<int> CardTokens { get; set; } = new List<int>();
        public bool PhotoChanged { get; set; }
        public string PhotoBase64 { get; set; }
        public string PhotoFileExt { get; set; }
    }
    #endregion

    #region Cards
    internal class CardDetails
    {
        public int Token { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int UserToken { get; set; }
        public string Email { get; set; }
        public string PIN { get; set; }
        public bool Disalarm { get; set; }
        public bool VIP { get; set; }
        public bool Security { get; set; }
        public bool AntipassbackDisabled { get; set; }
        public IdType IdentifierType { get; set; }
        public IdStatus Status { get; set; }
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
    }

    internal class CardGetListRequest : GetListRequest { }

    internal class CardGetListResponse
    {
        public List<CardDetails> Card { get; set; }
        public int NextToken { get; set; }
    }

    internal class CardSetRequest : CardDetails { }

    internal class CardDeleteRequest : DeleteRequest { }
    #endregion

    #region Devices and doors
    internal class DeviceDetails
    {
        public int Token { get; set; }
        public string Name { get; set; }

        /// <summary>The parameters of the core object that mirrors the device.</summary>
        internal Dictionary<string, object> GetParams()
        {
            return new Dictionary<string, object> { { "token", Token }, { "name", Name } };
        }
    }

    internal class DeviceGetListRequest : GetListRequest { }

    internal class DeviceGetListResponse
    {
        public List<DeviceDetails> Device { get; set; }
        public int NextToken { get; set; }
    }

    internal class DoorDetails
    {
        public int Token { get; set; }
        public string Name { get; set; }
        public int DeviceToken { get; set; }

        /// <summary>The parameters of the core object that mirrors the door.</summary>
        internal Dictionary<string, object> GetParams()
        {
            return new Dictionary<string, object> { { "token", Token }, { "name", Name } };
        }
    }

    internal class DoorGetListRequest : GetListRequest
    {
        public int DeviceToken { get; set; }
    }

    internal class DoorGetListResponse
    {
        public List<DoorDetails> Door { get; set; }
        public int NextToken { get; set; }
    }
    #endregion
}

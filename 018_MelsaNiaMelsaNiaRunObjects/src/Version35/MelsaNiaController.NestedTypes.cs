/*
 * Plain holders used by the controller: UserSql, TimezoneSql and LevelSql group statement strings
 * for a user, a numbered timezone and a numbered access level, and UpdateAndWaitResult names the
 * three outcomes of an update-and-wait step.
 */
using System;
using System.Collections.Generic;
using MelsaNia.MelsaNiaRun.Exceptions;
using MelsaNia.MelsaNiaRun.Handlers;
using MelsaNia.MelsaNiaRun.Objects.Version35.Packets;
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version35
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        partial class UserSql
        {
            internal String InsertAxxPerson { get; set; }
            /// <summary>
            /// Both lists have private setters, so only UserSql's own code can assign them.
            /// </summary>
            internal List<String> InsertKdCards { get; private set; }
            internal List<String> InsertAxxPersonToAccessLevel { get; private set; }
        }
        class TimezoneSql
        {
            internal TimezoneSql() { }
            internal Int32 Number { get; set; }
            internal List<String> InsertIntervals { get; set; }
            internal String UpdateHashCode { get; set; }
        }
        class LevelSql
        {
            internal LevelSql() { }
            internal Int32 Number { get; set; }
            internal List<String> InsertAccessLevelItems { get; set; }
            internal List<String> InsertAccessLevelKoneItems { get; set; }
            internal String UpdateHashCode { get; set; }
        }
        /// <summary>
        /// Timeout is the first member, so a default UpdateAndWaitResult reads as Timeout.
        /// </summary>
        enum UpdateAndWaitResult
        {
            Timeout,
            Success,
            Failure,
        }
    }
}

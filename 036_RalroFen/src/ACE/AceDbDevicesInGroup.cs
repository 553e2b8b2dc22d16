/*
 * Row of the DEVICESINGROUP table linking a DevId to a DevGroupId under its own Id, with a
 * nullable DateDeleted.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;
using System;
using Sys=System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace RalroFen.ACE {
    [Table("DEVICESINGROUP")]
    internal class AceDbDevicesInGroup {

        public string Id { get; set; }

        public string DevGroupId { get; set; }

        public string DevId { get; set; }

        public DateTime? DateDeleted { get; set; }
    }
}

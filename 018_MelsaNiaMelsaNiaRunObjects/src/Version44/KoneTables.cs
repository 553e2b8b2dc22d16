/*
 * Column names for reader mapping tables and group controllers. Reader2DopTable, Reader2CopTable
 * and Reader2CallTypeTable all carry readerNumber and virtualReader, so one reader pair can be
 * looked up in each. GroupControllersTable stands apart with its own id and network columns.
 */
using System.Security.Policy;

namespace MelsaNia.MelsaNiaRun.Objects.Version44
{
    static class Reader2DopTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string dopId = "dopId";
        internal const string dopFloorId = "dopFloorId";
        internal const string dopSourceSideId = "dopSourceSideId";
        internal const string virtualReader = "virtualReader";
        internal const string floor = "floor";
        /// <summary>
        /// Only the Dop mapping has this column.
        /// </summary>
        internal const string autoSendRcgifFrame = "autoSendRcgifFrame";
    }

    static class Reader2CopTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string elevatorId = "elevatorId";
        /// <summary>
        /// The group column here is groupId, while CopSpecificAccessMaskTable names it
        /// elevatorGroupId.
        /// </summary>
        internal const string groupId = "groupId";
        internal const string virtualReader = "virtualReader";
        internal const string floor = "floor";
    }

    static class GroupControllersTable
    {
        internal const string ID = "id";
        /// <summary>
        /// ipAddress and portTCP hold the network endpoint of one controller row, and type and
        /// whatSendOnStart are further columns of the same row.
        /// </summary>
        internal const string IpAddress = "ipAddress";
        internal const string PortTCP = "portTCP";
        internal const string Type = "type";
        internal const string WhatSendOnStart = "whatSendOnStart";
    }

    static class Reader2CallTypeTable
    {
        internal const string readerNumber = "readerNumber";
        internal const string virtualReader = "virtualReader";
        internal const string callType = "callType";
        /// <summary>
        /// callType and callTypeBypass are separate columns, one value each per reader row.
        /// </summary>
        internal const string callTypeBypass = "callTypeBypass";
    }
}

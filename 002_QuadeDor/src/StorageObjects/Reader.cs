/*
 * Represents a reader object that carries generic parameters and also links up to three regions:
 * the main region, the entry region and the exit region. It is built either from a message, with
 * regions resolved through storage.Regions, or from a value row. The row's first seven columns are
 * id, guid, name, flags and three region ids, and the custom parameters come from the base helper.
 * A null result from that helper rejects the row. Update reloads all three regions each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using QuadeDor;
using QuadeDor.account_manager_run;

namespace QuadeDor.StorageObjects
{
    /// <summary>
    /// Кооммуникатор для СКУД
    /// </summary>
    internal class Reader : StorageParamsObject
    {
        /// <summary>
        /// The two constructors differ only in how the base receives custom parameters: from the
        /// message itself, or from a prepared dictionary.
        /// </summary>
        internal Reader(StorageParamsObject.Info info,
            string coreId, Guid guid, string name, int flags,
            CoreRegion region, CoreRegion regionIn, CoreRegion regionOut, Msg paramsMsg) :
            base(info, coreId, guid, paramsMsg)
        {
            Name = name;
            CoreFlags = flags;
            Region = region;
            RegionIn = regionIn;
            RegionOut = regionOut;
        }

        internal Reader(StorageParamsObject.Info info,
            string coreId, Guid guid, string name, int flags,
            CoreRegion region, CoreRegion regionIn, CoreRegion regionOut, Dictionary<string, string> paramsSync) :
            base(info, coreId, guid, paramsSync)
        {
            Name = name;
            CoreFlags = flags;
            Region = region;
            RegionIn = regionIn;
            RegionOut = regionOut;
        }

        /// <summary>
        /// Returns an empty list, so no field of a reader is reported, not even Name.
        /// </summary>
        internal override List<string> GetOptionsWithRestrictionCharacters()
        {
            return new List<string>();
        }

        internal CoreRegion Region { get; set; }

        internal CoreRegion RegionIn { get; set; }

        internal CoreRegion RegionOut { get; set; }

        /// <summary>
        /// Returns null when the parameter is absent, is empty, or names no known region.
        /// </summary>
        private static CoreRegion extractRegion(Msg msg, Storage storage, string paramName)
        {
            if (!msg.ContainsParam(paramName))
                return null;
            var regionId = msg.GetParam(paramName);
            if (!string.IsNullOrEmpty(regionId))
                return storage.Regions.FirstOrDefault(r => r.CoreId == regionId);
            return null;
        }

        /// <summary>
        /// An index past the end of the row gives null, so the region columns at positions 4 to 6
        /// may be missing.
        /// </summary>
        private static CoreRegion extractRegion(List<string> values, IEnumerable<CoreRegion> regions, uint columnIndex)
        {
            if (columnIndex >= values.Count)
            {
                return null;
            }
            var regionId = values[(int)columnIndex];
            if (!string.IsNullOrEmpty(regionId))
            {
                return regions.FirstOrDefault(r => r.CoreId == regionId);
            }
            return null;
        }

        internal override void Update(Msg updatedParams, Storage storage)
        {
            base.Update(updatedParams, storage);
            // All three regions are replaced, so a parameter missing from the update message
            // clears that region.
            Region = extractRegion(updatedParams, storage, "region_id");
            RegionIn = extractRegion(updatedParams, storage, "region_in");
            RegionOut = extractRegion(updatedParams, storage, "region_out");
        }

        internal static Reader Parse(Msg msg, Storage storage)
        {
            return new Reader(storage.ObjParamsInfos[msg.GetParam("objtype")],
                              msg.GetParam("objid"),
                              CoreUtils.GetGuidFromMessage(msg, "guid"),
                              msg.GetParam("name"),
                              msg.GetParamAsInt32("flags"),
                              extractRegion(msg, storage, "region_id"),
                              extractRegion(msg, storage, "region_in"),
                              extractRegion(msg, storage, "region_out"),
                              msg);
        }

        internal static Reader Parse(StorageParamsObject.Info info, List<string> values,
            IEnumerable<CoreRegion> regions)
        {
            // If the helper returns null, the row is rejected and Parse returns null before any
            // column is read.
            Dictionary<string, string> customParams = StorageParamsObject.getCustomParams(info, values);
            if (customParams != null)
            {
                return new Reader(info, 
                                  values[0], 
                                  CoreUtils.ParseGuid(values[1]), 
                                  values[2], 
                                  CoreUtils.ParseInt(values[3], 0),
                                  extractRegion(values, regions, 4), 
                                  extractRegion(values, regions, 5), 
                                  extractRegion(values, regions, 6),
                                  customParams);
            }
            return null;
        }
    }
}

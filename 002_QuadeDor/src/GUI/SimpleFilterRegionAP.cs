/*
 * Narrows regions to those linked to the access point or reader type chosen in the base filter
 * control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AM.Extension;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Simple AP filter for regions.
    /// </summary>
    class SimpleFilterRegionAP : SimpleFilterAccessPoints<CoreRegion>
    {
        internal SimpleFilterRegionAP()
            : base()
        {
            
        }

        /// <summary>
        /// A chosen reader takes priority over a type: only that reader's region is kept.
        /// </summary>
        internal override IEnumerable<CoreRegion> Filter(IEnumerable<CoreRegion> current)
        {
            // 1. check reader.
            if (filterReader != null)
                return current.Where(r => r == filterReader.Region);

            // 2. check for reader type.
            if (!String.IsNullOrWhiteSpace(filterReaderType))
            {
                // Readers of the type are collected once per call; a region stays if any of them
                // belongs to it, so regions without such readers drop out.
                var typedReaders = CoreSingleton.Get().Storage.Readers.Where(r => r.CoreType == filterReaderType).ToList();
                return current.Where(o => typedReaders.Any(r => r.Region == o));
            }

            // 3. no filtering by AP.
            return current;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AM.Extension;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Simple AP filter for access levels.
    /// </summary>
    class SimpleFilterAccessLevelAP : SimpleFilterAccessPoints<AccessLevel>
    {
        internal SimpleFilterAccessLevelAP()
            : base()
        {

        }

        internal override IEnumerable<AccessLevel> Filter(IEnumerable<AccessLevel> current)
        {
            // 1. check reader.
            if (filterReader != null)
                return current.Where(l => l.Settings.Any(s => s.Reader == filterReader));

            // 2. check for reader type.
            if (!String.IsNullOrWhiteSpace(filterReaderType))
                return current.Where(l => l.Settings.Any(s => s.Reader != null && s.Reader.CoreType == filterReaderType));

            // 3. no filtering by AP.
            return current;
        }
    }
}

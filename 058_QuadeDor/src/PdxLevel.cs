/*
 * Wraps a Level with a label cut to 16 characters from its "name" parameter. It also holds the
 * sorted "number" parameters of the doors whose CoreId and CoreType match one of the level's
 * access points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldeRen;

namespace QuadeDor
{
    internal class PdxLevel : PdxObject<Level>
    {
        internal string Label { get; private set; }

        internal int[] Doors { get; private set; }

        private PdxLevel(Level level, int[] doors) : base(level)
        {
            string str; level.ExtendedParams.TryGetValue("name", out str);
            str = str ?? String.Empty;

            Label = str.Length > 16 ? str.Substring(0, 16) : str;
            Doors = doors;
        }

        internal static PdxLevel Create(Level level, IEnumerable<DeviceDoor> allDoors)
        {
            // A null level yields null rather than throwing. Null doors yield an empty door list.
            if (level == null) return null;

            allDoors = allDoors ?? Enumerable.Empty<DeviceDoor>();

            int[] doorIndex = allDoors
                .Where(d => level.AccessPoints.Any(ap => d.CoreId == ap.Id && d.CoreType == ap.Type))
                .Select(d => d.DrarerexParams.GetParamAsInt32("number"))
                .OrderBy(n => n)
                .ToArray();

            return new PdxLevel(level, doorIndex);
        }
    }
}

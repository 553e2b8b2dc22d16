/*
 * Supplies shared sentinel ID values and a validity test for record IDs. Every sentinel is
 * negative, so none of them ever passes IsValid.
 */
using System;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Constant IDs that can be used globally. 
    /// </summary>
    public static class CamsId
    {
        /// <summary>
        /// The sentinels are SByte but widen implicitly when assigned to Int32 or Int64 ID fields,
        /// keeping their values of -1, -2 and so on.
        /// </summary>
        public static SByte NotSet      { get { return -1;  } }
        public static SByte NotFound    { get { return -2;  } }
        public static SByte AlreadyExists { get { return -3; } }
        public static SByte All         { get { return -88; } }
        public static SByte None        { get { return -99; } }

        /// <summary>
        /// Check if a long ID is valid (sensor, config record or runtime record)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsValid(long id)
        {
            return (id > 0);
        }

        /// <summary>
        /// Check if a double ID is valid (config record or runtime record)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsValid(double id)
        {
            // Any positive fraction such as 0.5 counts as valid. Zero, negatives and NaN do not,
            // since every comparison with NaN is false.
            return (id > 0);
        }
    }
}

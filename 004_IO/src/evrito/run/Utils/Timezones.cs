/*
 * Maps a fixed index from 1 to 38 to a number that is added to a timestamp, and finds the index
 * again from such a number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace evrito.run.Utils
{
    class Timezones
    {
        /// <summary>
        /// Keys run from 1 to 38 without gaps and the values are distinct, so each lookup direction
        /// finds at most one entry.
        /// </summary>
        static readonly Dictionary<int, long> zones = new Dictionary<int, long>()
        {
            { 1     , -43200	},
            { 2     , -39600	},
            { 3     , -36000	},
            { 4     , -34200	},
            { 5     , -32400	},
            { 6     , -28800	},
            { 7     , -25200	},
            { 8     , -21600	},
            { 9     , -18000	},
            { 10     , -14400	},
            { 11     , -12600	},
            { 12    , -10800	},
            { 13    , -7200		},
            { 14    , -3600		},
            { 15     , 0		},
            { 16     , 3600		},
            { 17     , 7200		},
            { 18     , 10800	},
            { 19     , 12600	},
            { 20     , 14400	},
            { 21     , 16200	},
            { 22     , 18000	},
            { 23     , 19800	},
            { 24     , 20700	},
            { 25     , 21600	},
            { 26     , 23400	},
            { 27     , 25200	},
            { 28     , 28800	},
            { 29     , 31500	},
            { 30     , 32400	},
            { 31     , 34200	},
            { 32     , 36000	},
            { 33     , 37800	},
            { 34     , 39600	},
            { 35     , 43200	},
            { 36     , 45900	},
            { 37     , 46800	},
            { 38     , 50400	},
        };

        internal static long AddTimezoneToTimestamp(long? timestamp, int evriToTimezoneNumber)
        {
            // A missing timestamp yields 0 rather than an error.
            if (!timestamp.HasValue)
            {
                return 0;
            }

            // Out-of-range indexes return the timestamp unchanged; otherwise, for example, index
            // 16 turns 1000 into 1000 + 3600 = 4600.
            if (evriToTimezoneNumber > 38 || evriToTimezoneNumber < 1)
            {
                return timestamp.Value;
            }

            return timestamp.Value + zones.FirstOrDefault(z => z.Key == evriToTimezoneNumber).Value;
        }

        internal static int FindTimezoneIndex(Double offset)
        {
            // The offset is truncated to long before matching, so 3600.9 finds index 16; a value
            // not in the table returns 0, the default key.
            return zones.FirstOrDefault(z => z.Value == (long)offset).Key;
        }
    }
}

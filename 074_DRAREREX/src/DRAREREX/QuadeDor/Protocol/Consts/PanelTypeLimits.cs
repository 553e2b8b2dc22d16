/*
 * Maps a panel model to how many zones, areas and users it supports. The only way to get an
 * instance is the static lookup, since the constructor is private, and each call builds a new
 * object.
 */
using System;

namespace DRAREREX.QuadeDor.Protocol.Consts
{
    class PanelTypeLimits
    {
        internal PanelType PanelType { get; private set; }
        internal Int32 Zones { get; private set; }
        internal Int32 Areas { get; private set; }
        internal Int32 Users { get; private set; }

        private PanelTypeLimits(PanelType type, Int32 zones = 0, Int32 areas = 0, Int32 users = 0)
        {
            PanelType = type;
            Zones = zones;
            Areas = areas;
            Users = users;
        }

        /// <summary>
        /// Known models take their counts from the switch. For example, Elite48 gives 48 zones, 4
        /// areas and 50 users.
        /// </summary>
        internal static PanelTypeLimits GetPanelTypeLimits(PanelType type)
        {
            switch (type)
            {
                case PanelType.Elite12:
                    return new PanelTypeLimits(type, 12, 2, 8);
                case PanelType.Elite24:
                    return new PanelTypeLimits(type, 24, 2, 25);
                case PanelType.Elite48:
                    return new PanelTypeLimits(type, 48, 4, 50);
                case PanelType.Elite88:
                    return new PanelTypeLimits(type, 88, 8, 100);
                case PanelType.Elite168:
                    return new PanelTypeLimits(type, 168, 16, 200);
                case PanelType.Elite640:
                    return new PanelTypeLimits(type, 640, 64, 1000);
            }

            // Any other value falls through to an object typed Elite12 whose three counts stay at
            // the default 0. This is not the 12/8/2 of the Elite12 case above.
            return new PanelTypeLimits(PanelType.Elite12);
        }
    }
}

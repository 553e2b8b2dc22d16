/*
 * Records the latitude, longitude and altitude differences of coord1 minus coord2 along with the
 * two coordinates, or holds raw differences alone. Distance and FlatDistance are computed by
 * delegating to the stored coord1. When either input coordinate is Empty, the differences are set
 * to the 1000 sentinel, which IsEmpty detects.
 */
namespace Rennovio.Cams.Core
{
    public struct CoordinateDiff
    {
        private double latDiff;
        private double longDiff;
        private double altDiff;

        private Coordinate coord1;
        private Coordinate coord2;

        #region Static Members
        /// <summary>
        /// Same sentinel value as Coordinate uses. It is declared before the static Empty field
        /// because static initializers run in textual order; otherwise Empty would be built with 0.
        /// </summary>
        static double emptyVal = 1000D;

        /// <summary>
        /// Raw differences leave both coordinates Empty. Because two Empty coordinates compare
        /// equal, Distance and FlatDistance return 0 for such a diff.
        /// </summary>
        public CoordinateDiff(double latDiff, double longDiff)
        {
            this.latDiff = latDiff;
            this.longDiff = longDiff;
            this.altDiff = 0;
            coord1 = Coordinate.Empty;
            coord2 = Coordinate.Empty;
        }

        public CoordinateDiff(double latDiff, double longDiff, double altDiff)
        {
            this.latDiff = latDiff;
            this.longDiff = longDiff;
            this.altDiff = altDiff;
            coord1 = Coordinate.Empty;
            coord2 = Coordinate.Empty;
        }

        public CoordinateDiff(Coordinate coord1, Coordinate coord2)
        {
            this.coord1 = coord1;
            this.coord2 = coord2;

            // Empty inputs get the sentinel differences instead of arithmetic on the sentinel, and
            // the altitude difference is 0.
            if (coord1.IsEmpty || coord2.IsEmpty)
            {
                this.latDiff = this.longDiff = emptyVal;
                this.altDiff = 0;
            }
            else
            {
                this.latDiff = coord1.Lat - coord2.Lat;
                this.longDiff = coord1.Long - coord2.Long;
                this.altDiff = coord1.Alt - coord2.Alt;
            }
        }

        public double LatDiff
        {
            get
            {
                return latDiff;
            }
            set
            {
                latDiff = value;
            }

        }

        public double LongDiff
        {
            get
            {
                return longDiff;
            }
            set
            {
                longDiff = value;
            }
        }

        public double AltDiff
        {
            get
            {
                return altDiff;
            }
            set
            {
                altDiff = value;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return (latDiff == emptyVal && longDiff == emptyVal);
            }
        }

        #endregion

        /// <summary>
        /// Computed from the stored coordinates on each read, not from the difference fields, so
        /// setting LatDiff or LongDiff does not change it.
        /// </summary>
        public double Distance
        {
            get
            {
                return coord1.Distance(coord2);
            }
        }

        public double FlatDistance
        {
            get
            {
                return coord1.FlatDistance(coord2);
            }
        }        

        #region Static Accessors
        /// <summary>
        /// Static accessor that returns an empty CoordinateDiff.
        /// Do not change the order of these static initializations - developer depends on it.
        /// </summary>

        public readonly static CoordinateDiff Empty = new CoordinateDiff(emptyVal, emptyVal);
        /// <summary>
        /// Zero holds differences of 0 with Empty coordinates, so its distances are 0.
        /// </summary>
        public readonly static CoordinateDiff Zero = new CoordinateDiff(0, 0);
        #endregion
    }
}

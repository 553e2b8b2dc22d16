/*
 * Holds a point as latitude and longitude in degrees plus an altitude. A sentinel of 1000 in both
 * latitude and longitude marks the Empty coordinate, which parse failures, failed moves and
 * out-of-range requests return. The property setters round every stored value, so every
 * constructor assigns the raw fields first and then goes through the setters. Distance uses the
 * haversine formula on a sphere, and Azimuth and Move use spherical trigonometry on colatitudes.
 * The colon-separated text written by ToString() is the form that Parse, FromString and the string
 * constructor read back. The other ToString overloads build display text from resource format
 * strings or a UTM conversion.
 */
using System;
using System.Resources;


namespace Rennovio.Cams.Core
{
    /// <summary>
    /// This class represents a Coordinate stored in Latitude and Longitude (and maybe in the future
    /// altitude).
    /// </summary>
    public struct Coordinate
    {
        #region Static Members

        /// <summary>
        /// Sentinel stored in both latitude and longitude to mark an empty coordinate, and it lies
        /// outside every valid degree range. It is declared above the static Empty field because
        /// static initializers run in textual order; placed after Empty, it would still be 0 when
        /// Empty is built.
        /// </summary>
        static double emptyVal = 1000D;
        static Cams3ResourceManager resourceManager = Cams3ResourceManager.Instance();

        #endregion

        #region Constants

        /// <summary>
        /// Sphere radius in metres, used by both the haversine distance and Move.
        /// </summary>
        const int EarthRadius = 6378137;
        const double Deg2Rad = 0.017453292519943295;

        #endregion

        #region Members
       
        /// <summary>
        /// The stored Coordinate.
        /// </summary>
        double latitude;
        double longitude;
        double altitude;

        #endregion

        #region Constructors

        public Coordinate(string coordinate)
        {
            // A struct constructor must assign every field before it can call the Lat/Long/Alt
            // setters, which is why the sentinel is assigned first. Each constructor follows this
            // pattern.
            latitude = longitude = altitude = emptyVal;

            // Expects lat:long:alt. For example, "12.5:-3.25:100" gives latEnd 4 and longEnd 10,
            // so the parts are "12.5", "-3.25" and "100". Unlike FromString, malformed input
            // throws here.
            int latEnd = coordinate.IndexOf(':');
            int longEnd = coordinate.LastIndexOf(':');

            Lat = Convert.ToDouble(coordinate.Substring(0, latEnd), DatabaseCulture.Culture.NumberFormat);
            Long = Convert.ToDouble(coordinate.Substring(latEnd + 1, longEnd - latEnd - 1), DatabaseCulture.Culture.NumberFormat);
            Alt = Convert.ToDouble(coordinate.Substring(longEnd + 1, coordinate.Length - longEnd - 1), DatabaseCulture.Culture.NumberFormat);
        }

        /// <summary>
        /// Constructor that takes the two coordinates.
        /// 
        /// No parameters to validate.
        /// </summary>
        public Coordinate(double latitude, double longitude)
        {
            this.latitude = this.longitude = this.altitude = emptyVal;
            Lat = latitude;
            Long = longitude;
            Alt = 0;
        }

        public Coordinate(double latitude, double longitude, double altitude)
        {
            this.latitude = this.longitude = this.altitude = emptyVal;
            Lat = latitude;
            Long = longitude;
            Alt = altitude;
        }

        public Coordinate(Coordinate that)
        {
            latitude = longitude = altitude = emptyVal;
            Lat = that.latitude;
            Long = that.longitude;
            Alt = that.altitude;
        }
        #endregion

        #region Methods

        public static bool FromString(out Coordinate coord, string coordinate)
        {
            try
            {
                int latEnd = coordinate.IndexOf(':');
                int longEnd = coordinate.LastIndexOf(':');

                // Requires a non-empty latitude part and two distinct colons. A number that fails
                // to convert is caught below, so every failure ends with coord set to Empty and a
                // return of false.
                if (latEnd > 0 && longEnd > 0 && latEnd != longEnd)
                {
                    double lat = Convert.ToDouble(coordinate.Substring(0, latEnd), DatabaseCulture.Culture.NumberFormat);
                    double lon = Convert.ToDouble(coordinate.Substring(latEnd + 1, longEnd - latEnd - 1), DatabaseCulture.Culture.NumberFormat);
                    double alt = Convert.ToDouble(coordinate.Substring(longEnd + 1, coordinate.Length - longEnd - 1), DatabaseCulture.Culture.NumberFormat);

                    coord = new Coordinate(lat, lon, alt);
                    return true;
                }
            }
            catch
            {
            }
            coord = Coordinate.Empty;
			return false;
        }

        /// <summary>
        /// Uses the same parsing as the string constructor, so a missing colon or a bad number
        /// throws instead of returning Empty.
        /// </summary>
        public static Coordinate Parse(string coordinate)
        {
            int latEnd = coordinate.IndexOf(':');
            int longEnd = coordinate.LastIndexOf(':');

            double lat = Convert.ToDouble(coordinate.Substring(0, latEnd), DatabaseCulture.Culture.NumberFormat);
            double lon = Convert.ToDouble(coordinate.Substring(latEnd + 1, longEnd - latEnd - 1), DatabaseCulture.Culture.NumberFormat);
            double alt = Convert.ToDouble(coordinate.Substring(longEnd + 1, coordinate.Length - longEnd - 1), DatabaseCulture.Culture.NumberFormat);

            return new Coordinate(lat, lon, alt);
        }

        /// <summary>
        /// This method calculates the distance from itself to another coordinate.
        /// </summary>
        /// <param name="toCoord"> The coordinate to calculate the distance to. </param>
        public double Distance(Coordinate toCoord)
        {
            return CalcDistance(toCoord, false);
        }

        public double FlatDistance(Coordinate toCoord)
        {
            return CalcDistance(toCoord, true);
        }

        private double CalcDistance(Coordinate toCoord, bool flat)
        {
            // Equals compares only latitude and longitude, so two points that differ only in
            // altitude are at distance 0 even when flat is false.
            if (this.Equals(toCoord)) return 0;

            double latDiffD = Lat - toCoord.Lat;
            double longDiffD = Long - toCoord.Long;
            double altDiffD = Alt - toCoord.Alt;

            if (!IsEmpty && !toCoord.IsEmpty)
            {
                double sinHalfLatDiff = System.Math.Sin(latDiffD / 2 * Deg2Rad);
                double sinHalfLongDiff = System.Math.Sin(longDiffD / 2 * Deg2Rad);
                double sinHalfLatDiffSquared = sinHalfLatDiff * sinHalfLatDiff;

                // Example: latitudes 0 and 1 on the same longitude give a central angle of 1
                // degree, or 0.0174533 rad. Multiplied by 6378137 m this is about 111319 m. When
                // flat is false, a nonzero altitude difference is then combined by Pythagoras.
                double haversine = sinHalfLatDiffSquared + (System.Math.Cos(Lat * Deg2Rad) * System.Math.Cos(toCoord.Lat * Deg2Rad) * sinHalfLongDiff * sinHalfLongDiff);
                // Min caps the square root at 1, so rounding cannot push Asin outside its domain.
                double centralAngle = 2 * System.Math.Asin(System.Math.Min(1, System.Math.Sqrt(haversine)));

                double d = centralAngle * EarthRadius;

                if (!flat && altDiffD != 0)
                {
                    d = Math.Sqrt(altDiffD * altDiffD + d * d);
                }

                return d;
            }
            else
            {
                // Fallback when either point is Empty: the plain Euclidean length of the degree
                // differences. A component exactly equal to the sentinel, such as Empty minus a
                // point at 0, counts as 0.
                double lat2 = latDiffD == emptyVal ? 0 : latDiffD * latDiffD;
                double long2 = longDiffD == emptyVal ? 0 : longDiffD * longDiffD;
                return System.Math.Sqrt(lat2 + long2);
            }
        }

        /// <summary>
        /// This method returns the azimuth between two coordinates. It returns the azimuth from
        /// *this* to the passed coordinate.
        /// </summary>
        /// <param name="toCoord">The coordinate *to* which azimuth needs to be calculated.</param>
        public double Azimuth(Coordinate toCoord)
        {
            // Spherical law of cosines for the angular distance between the two points, using
            // colatitudes (90 − lat).
            double cosColatProduct = System.Math.Cos((90 - toCoord.Lat)*Deg2Rad)*System.Math.Cos((90 - Lat)*Deg2Rad);
            double sinColatProduct = System.Math.Sin((90 - toCoord.Lat)*Deg2Rad)*System.Math.Sin((90 - Lat)*Deg2Rad);
            double longDiffRad = ((toCoord.Long - Long)*Deg2Rad);
            double cosAngularDistance = cosColatProduct + sinColatProduct*System.Math.Cos(longDiffRad);
            
            // The cosine is clamped to -1..1 before Acos, because rounding can carry it slightly
            // outside that range.
            if (cosAngularDistance > 1) cosAngularDistance = 1;
            if (cosAngularDistance < -1) cosAngularDistance = -1;
            double angularDistance = System.Math.Acos(cosAngularDistance);

            // Sine rule: the sine of the bearing is sin(target colatitude) * sin(longitude
            // difference) / sin(angular distance). Asin returns only -90..90 degrees, so the
            // quadrant is restored below.
            double sinAzimuth = System.Math.Sin((90 - toCoord.Lat)*Deg2Rad)*System.Math.Sin((toCoord.Long - Long)*Deg2Rad) / System.Math.Sin(angularDistance);
            
            if (sinAzimuth > 1) sinAzimuth = 1;
            if (sinAzimuth < -1) sinAzimuth = -1;
            double azimuthRad = System.Math.Asin(sinAzimuth);

            double azimuthDeg = azimuthRad/Deg2Rad;

            // Bearings run clockwise from north, with 0 north and 90 east, as in
            // AzimuthFromDirection. Targets to the south map to 180 minus the Asin result.
            // North-west targets add 360 to the negative result, so -30 becomes 330.
            if (toCoord.Lat < Lat && toCoord.Long < Long)
            {
                azimuthDeg = 180 - azimuthDeg;
            }
            else if (toCoord.Lat < Lat && toCoord.Long > Long)
            {
                azimuthDeg = 180 - azimuthDeg;
            }
            else if (toCoord.Lat > Lat && toCoord.Long < Long)
            {
                azimuthDeg = 360 + azimuthDeg;
            }
            return azimuthDeg;
        }

        /// <summary>
        /// This method moves the current coordinate to a new location that is some *Dist* away
        /// from this location in some *Direction*
        /// </summary>
        /// <param name="distInMeters">The distance you wish to move away from this location in meters.</param>
        /// <param name="direction">The direction to move in.</param>
        public Coordinate Move(double distInMeters, MoveDirection direction)
        {
            // The compass point is converted to degrees, not radians, because the azimuth overload
            // expects degrees.
            double direc = AzimuthFromDirection(direction, false);
            return Move(distInMeters, direc);
        }

        public Coordinate Move(double distInMeters, double azimuthDegrees)
        {
            Coordinate toRet;

	    toRet = new Coordinate();

            // An empty start has no position, so Empty is returned. The catch below also turns any
            // arithmetic failure into Empty.
            if (IsEmpty)
            {
                return Empty;
            }

            try
            {
                if (distInMeters == 0)
                {
                    toRet.Lat = Lat;
                    toRet.Long = Long;
                    toRet.Alt = Alt;
                    return toRet;
                }

                double az = azimuthDegrees * Deg2Rad;
                // The arc length in radians; for example, 1000 m / 6378137 m is about 0.000157
                // rad.
                double angularDistance = distInMeters / EarthRadius;

                double cosTerm = System.Math.Cos(angularDistance) * System.Math.Cos((90 - Lat) * Deg2Rad);
                double sinTerm = System.Math.Sin((90 - Lat) * Deg2Rad) * System.Math.Sin(angularDistance) * System.Math.Cos(az);

                // Spherical law of cosines for the destination colatitude: cos(dc) = cos(d)cos(c)
                // + sin(c)sin(d)cos(az), where c is the start colatitude and d the angular
                // distance. The result is clamped before Acos for the same rounding reason as in
                // Azimuth.
                double cosDestColat = cosTerm + sinTerm;

                if (cosDestColat > 1) cosDestColat = 1;
                if (cosDestColat < -1) cosDestColat = -1;
                // destColat is the colatitude of the destination. destLat below turns it back into
                // latitude in degrees.
                double destColat = System.Math.Acos(cosDestColat);
            
                // Sine rule for the longitude change. Asin limits the change to -90..90 degrees.
                double sinLongDiff = System.Math.Sin(angularDistance) * System.Math.Sin(az) / System.Math.Sin(destColat);

                if (sinLongDiff > 1) sinLongDiff = 1;
                if (sinLongDiff < -1) sinLongDiff = -1;
                
                double longDiffRad = System.Math.Asin(sinLongDiff);

                double destLat = (90 * Deg2Rad - destColat) / Deg2Rad;
                double destLong = longDiffRad / Deg2Rad + Long;
                // Wraps the result into -180..180. For example, 179.9 plus 0.2 gives 180.1, which
                // is stored as -179.9. Altitude is carried over unchanged.
                if (destLong > 180)
                {
                    destLong = destLong - 360;
                }
                else if (destLong < -180)
                {
                    destLong = 360 + destLong;
                }
                toRet.Lat = destLat;
                toRet.Long = destLong;
                toRet.Alt = Alt;
            }
            catch
            {
                return Empty;
            }
            return toRet;
        }

        /// <summary>
        /// Compass points map clockwise from north in 45-degree steps. Any other value falls to the
        /// default of 0, which is north.
        /// </summary>
        double AzimuthFromDirection(MoveDirection direction, bool inRadians)
        {
            switch (direction)
            {
                case MoveDirection.North:
                    {
                        return 0;
                    }
                case MoveDirection.Shouth:
                    {
                        return 180*(inRadians ? Deg2Rad : 1);
                    }
                case MoveDirection.East:
                    {
                        return 90*(inRadians ? Deg2Rad : 1);
                    }
                case MoveDirection.West:
                    {
                        return 270*(inRadians ? Deg2Rad : 1);
                    }
                case MoveDirection.NE:
                    {
                        return 45 * (inRadians ? Deg2Rad : 1);
                    }
                case MoveDirection.NW:
                    {
                        return 315 * (inRadians ? Deg2Rad : 1);
                    }
                case MoveDirection.SE:
                    {
                        return 135 * (inRadians ? Deg2Rad : 1);
                    }
                case MoveDirection.SW:
                    {
                        return 225 * (inRadians ? Deg2Rad : 1);
                    }
                default:
                    return 0;
            }
        }

        #endregion

        #region Properties

        
        public double Lat
        {
            get { return latitude; }
            // Latitude and longitude are rounded to 9 decimal places on every set, about a tenth
            // of a millimetre. Altitude is rounded to 3 places.
            set { latitude = System.Math.Round(value, 9); }
        }

        public double Long
        {
            get { return longitude; }
            set { longitude = System.Math.Round(value, 9); }
        }

        public double Alt
        {
            get { return altitude; }
            set { altitude = System.Math.Round(value, 3); }
        }

        /// <summary>
        /// True only when both latitude and longitude equal the sentinel; altitude is ignored.
        /// </summary>
        public bool IsEmpty
        {
            get { return (latitude == emptyVal && longitude == emptyVal); }
        }

        #endregion

        #region Operator Overloads

        public override string ToString()
        {
            // Writes lat:long:alt with six and one decimals in the database culture, which is the
            // form Parse and FromString read back. A round trip therefore loses any precision
            // beyond those digits.
            return latitude.ToString("F6", DatabaseCulture.Culture.NumberFormat) + ":" +
                longitude.ToString("F6", DatabaseCulture.Culture.NumberFormat) + ":" +
                altitude.ToString("F1", DatabaseCulture.Culture.NumberFormat);
        }

        public string ToString(LatLongFormat format)
        {
            return ToString(format, MeasurementUnits.Meters);
        }

        /// <summary>
        /// ToString method
        /// </summary>
        /// <param name="format"> format to display as ( DMS, DecimalDegree )</param>
        /// <param name="measurementUnit"> unit of measurement (Meter, Yard, etc.)</param>
        public string ToString(LatLongFormat format, MeasurementUnits measurementUnit)
        {
            // Altitude is scaled into the chosen unit, and the unit also picks the pair of
            // resource format strings. A unit other than the three listed cases leaves both format
            // strings empty.
            double altAfterMeasurement = altitude * MeasurementGlobal.MeasurementMultiplier(measurementUnit);

            String formatStr = string.Empty;
            String formatDegreeOnly = string.Empty;

            switch (measurementUnit)
            {
                case MeasurementUnits.Meters:
                    formatStr = resourceManager.GetString("Const_DegMinSecString");
                    formatDegreeOnly = resourceManager.GetString("Const_DecimalDegString");
                    break;
                case MeasurementUnits.Yards:
                    formatStr = resourceManager.GetString("Const_DegMinSecStringYards");
                    formatDegreeOnly = resourceManager.GetString("Const_DecimalDegStringYards");
                    break;
                case MeasurementUnits.Feet:
                    formatStr = resourceManager.GetString("Const_DegMinSecStringFeet");
                    formatDegreeOnly = resourceManager.GetString("Const_DecimalDegStringFeet");
                    break;
            }

            switch (format)
            {
                case LatLongFormat.DecimalDegrees:
                    // These numbers are formatted with the current culture, not the database
                    // culture. A format outside the two cases returns null.
                    return String.Format((formatDegreeOnly), latitude.ToString("F6"), longitude.ToString("F6"), altAfterMeasurement.ToString("F1"));
                case LatLongFormat.DegMinSec:
                    return String.Format((formatStr), DecimalToDegMinSec(latitude, true), DecimalToDegMinSec(longitude, false), altAfterMeasurement.ToString("F1"));
            }
            return null;
        }

        public string ToString(ProjectionType projectionType, LatLongFormat format, GeoProjectionConverter geoConverter)
        {
            switch (projectionType)
            {
                case ProjectionType.LatLong:
                    {
                        return ToString(format);
                    }

                case ProjectionType.UTM:
                    {
                        double northing = 0;
                        double easting = 0;
                        string zone = string.Empty;
                        bool isNorth = true;

                        // LLtoUTM fills easting, northing, zone and hemisphere through the ref
                        // arguments. If it returns false, or the projection is not one of the two
                        // cases, null is returned. The UTM text uses the raw altitude, with no
                        // unit conversion.
                        if (geoConverter.LLtoUTM(latitude, longitude, ref easting, ref northing, ref zone, ref isNorth))
                        {
                            return string.Format(resourceManager.GetString("Const_UTMString"), (easting), (northing), (isNorth ? 'N' : 'S'), zone, altitude);
                        }
                        break;
                    }
            }
            return null;
        }

        /// <summary>
        /// Like the overload above, but the unit is passed through for LatLong output. The UTM
        /// branch is identical and still shows the altitude unconverted.
        /// </summary>
        public string ToString(ProjectionType projectionType, LatLongFormat format, GeoProjectionConverter geoConverter, MeasurementUnits measurementUnit)
        {
            switch (projectionType)
            {
                case ProjectionType.LatLong:
                    {
                        return ToString(format, measurementUnit);
                    }

                case ProjectionType.UTM:
                    {
                        double northing = 0;
                        double easting = 0;
                        string zone = string.Empty;
                        bool isNorth = true;

                        if (geoConverter.LLtoUTM(latitude, longitude, ref easting, ref northing, ref zone, ref isNorth))
                        {
                            return string.Format(resourceManager.GetString("Const_UTMString"), (easting), (northing), (isNorth ? 'N' : 'S'), zone, altitude);
                        }
                        break;
                    }
            }
            return null;
        }

        /// <summary>
        /// DMS format description give here:
        /// http://en.wikipedia.org/wiki/Geographic_coordinate_system#Geographical_coordinates
        /// </summary>
        /// <returns>The convertd value</returns>
        private string DecimalToDegMinSec(double decDeg, bool isNorthing)
        {
            // Zero is not positive, so it gets S or W. Example: 12.5125 gives 12 degrees;
            // 0.5125*60 = 30.75 gives 30 minutes; 0.75*60 gives 45.00 seconds.
            bool isPos = decDeg > 0;

            string direction;

            if (isNorthing)
            {
                direction = isPos ? "N" : "S";
            }
            else
            {
                direction = isPos ? "E" : "W";
            }

            if (decDeg < 0)
            {
                decDeg = decDeg * -1;
            }

            int intDeg = (int)decDeg;
            double decMinutes = (decDeg - intDeg) * 60;

            int intMin = (int)decMinutes;
            double seconds = (decMinutes - intMin) * 60;

            return String.Format((resourceManager.GetString("Const_DecimalDegComponentString")), intDeg.ToString("00"), intMin.ToString("00"), seconds.ToString("00.00"), direction);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != typeof(Coordinate))
            {
                return false;
            }

            Coordinate c = (Coordinate)obj;

            // Altitude takes no part in equality. The comparison is exact on the rounded stored
            // values.
            return ((c.latitude == this.latitude) && (c.longitude == this.longitude));
        }

        public override int GetHashCode()
        {
            // Scales to millionths of a degree and truncates, so Equal points always hash alike.
            // Altitude is left out to match Equals.
            return (int)(latitude * 1000000) ^ (int)(longitude * 1000000);
        }

        public static CoordinateDiff operator -(Coordinate coord1, Coordinate coord2)
        {
            // a - b gives the differences a minus b, the same order CoordinateDiff uses.
            return new CoordinateDiff(coord1, coord2);
        }

        #endregion

        #region Static Accessors
        /// <summary>
        /// Static accessor that returns an empty Coordinate.
        /// * Do not change the order of these static initializations - developer depends on it.
        /// </summary>
        public static readonly Coordinate Empty = new Coordinate(emptyVal, emptyVal);
        #endregion
    }
}

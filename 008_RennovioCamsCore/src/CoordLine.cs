/*
 * Models a line segment between two Coordinate endpoints and caches their CoordinateDiff, which
 * supplies the geodesic and flat lengths. Extend and ExtendBy push one or both endpoints outward
 * along a great-circle bearing using Coordinate.Azimuth and Coordinate.Move, then rebuild the
 * cached diff so the lengths match the new endpoints. Intersects, MinDistToPoint and PointOnLine
 * treat latitude and longitude as plain planar axes and interpolate linearly. PerpendicularLine
 * offsets a given point at right angles to the line's bearing.
 */
using System;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Represents a Latitude Longitude Coordinate Line.
    /// </summary>
    public class CoordLine
    {
        #region Members

        private const double extendByLengthInMeters = 1;

        /// <summary>
        /// Start and end points of the line.
        /// </summary>
        private Coordinate p1;
        private Coordinate p2;
        /// <summary>
        /// Cached p1 minus p2 difference. Any code that reassigns p1 or p2 must rebuild it, because
        /// LineLength, FlatLineLength and the zero-length checks read it.
        /// </summary>
        CoordinateDiff coordDiff;
        #endregion

        #region Constructors
        public Coordinate Point1
        {
            get 
            { 
                return p1; 
            }
        }

        public Coordinate Point2
        {
            get 
            { 
                return p2; 
            }
        }

        public double LineLength
        {
            get
            {
                return coordDiff.Distance;
            }
        }

        public double FlatLineLength
        {
            get
            {
                return coordDiff.FlatDistance;
            }
        }

        public CoordLine(Coordinate point1, Coordinate point2)
        {
            this.p1 = point1;
            this.p2 = point2;
            coordDiff = new CoordinateDiff(this.p1, this.p2);
        }
        #endregion

        #region Methods
        /// <summary>
        /// This method extends the current line by 1 meter on whichever side specified.
        /// </summary>
        /// <param name="extend_p1">Set true if you want to extend the first point.</param>
        /// <param name="extend_p2">Set true if you want to extend the second point.</param>
        /// <returns>True if successful. False otherwise.</returns>
        public bool Extend(bool extend_p1, bool extend_p2)
        {
            // Both endpoints share a latitude and longitude, so there is no bearing to extend
            // along. A line with an empty endpoint has diffs of 1000 rather than 0, so it passes
            // this check.
            if (coordDiff.LatDiff == 0 && coordDiff.LongDiff == 0) return false;

            try
            {
                Coordinate coord1 = p1;
                Coordinate coord2 = p2;

                // Both bearings are read from the original p1 and p2, and the fields are
                // overwritten only afterwards, so extending both ends works from the same unmoved
                // line. p1 moves away from p2 along the bearing from p2 to p1.
                if (extend_p1)
                {
                    double a21 = p2.Azimuth(p1);
                    coord1 = p1.Move(1, a21);
                }

                if (extend_p2)
                {
                    double a12 = p1.Azimuth(p2);
                    coord2 = p2.Move(1, a12);
                }

                p1 = coord1;
                p2 = coord2;
                coordDiff = new CoordinateDiff(this.p1, this.p2);
            }
            catch (Exception)
            {
               return false;
            }
            return true;
        }

        /// <summary>
        /// Same as Extend, but the distance in metres is chosen by the caller. A zero distance
        /// leaves the endpoints unchanged, because Move then returns a copy.
        /// </summary>
        public bool ExtendBy(bool extend_p1, bool extend_p2, double extendByInMeters)
        {
            if (coordDiff.LatDiff == 0 && coordDiff.LongDiff == 0) return false;

            try
            {
                Coordinate coord1 = p1;
                Coordinate coord2 = p2;

                if (extend_p1)
                {
                    double a21 = p2.Azimuth(p1);
                    coord1 = p1.Move(extendByInMeters, a21);
                }

                if (extend_p2)
                {
                    double a12 = p1.Azimuth(p2);
                    coord2 = p2.Move(extendByInMeters, a12);
                }

                p1 = coord1;
                p2 = coord2;
                coordDiff = new CoordinateDiff(this.p1, this.p2);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public bool PerpendicularLine(Coordinate pointOnLine, ref Coordinate perp_p1, ref Coordinate perp_p2, double distFromLine)
        {
            try
            {
                // Example: a bearing of 300 gives az1 = 30 after wrapping and az2 = 210. The two
                // points then sit distFromLine metres from pointOnLine, on opposite sides of it.
                double az = p1.Azimuth(p2);
                
                double az1 = az + 90;
                if (az1 >= 360)
                {
                    az1 = az1 - 360;
                }

                perp_p1 = pointOnLine.Move(distFromLine, az1);

                double az2 = az1 >= 180 ? az1 - 180 : az1 + 180;
                perp_p2 = pointOnLine.Move(distFromLine, az2);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Slack on the segment parameters. An intersection that lands a rounding error past an
        /// endpoint still counts and is snapped onto that endpoint.
        /// </summary>
        static double tolerance = 1E-11;
        /// <summary>
        /// In this method we are assuming a flat 2 dimensional world where we can do the
        /// intersection calculations as if we are in a straight Euclidean coordinate space.
        /// </summary>
        public bool Intersects(CoordLine line, out Coordinate intersection)
        {
            intersection = Coordinate.Empty;

            // A zero-length segment has no direction, and a zero denominator below means the
            // segments are parallel or collinear. In both cases the method returns false and
            // intersection stays Empty.
            if (LineLength == 0 || line.LineLength == 0) return false;

            double latDiff = line.p2.Lat - line.p1.Lat;
            double longDiff = line.p2.Long - line.p1.Long;
            double denominator = latDiff * (p2.Long - p1.Long) - longDiff * (p2.Lat - p1.Lat);

            if (denominator == 0) return false;

            // Parametric solve with longitude as x and latitude as y. lineU is the position along
            // this line (0 at p1, 1 at p2) and is the value that interpolates the result, altitude
            // included. selfU is the position along the other line and is only range-checked.
            double lineU = (longDiff * (p1.Lat - line.p1.Lat) - latDiff * (p1.Long - line.p1.Long)) / denominator;

            if (lineU > 1)
            {
                if (lineU - tolerance > 1) return false;
                lineU = 1;
            }
            else if (lineU < 0)
            {
                if (lineU + tolerance < 0) return false;
                lineU = 0;
            }

            double selfU = ((p2.Long - p1.Long) * (p1.Lat - line.p1.Lat) - (p2.Lat - p1.Lat) * (p1.Long - line.p1.Long)) / denominator;

            if (selfU > 1)
            {
                if (selfU - tolerance > 1) return false;
                selfU = 1;
            }
            else if (selfU < 0)
            {
                if (selfU + tolerance < 0) return false;
                selfU = 0;
            }

            double lon = p1.Long + lineU * (p2.Long - p1.Long);
            double lat = p1.Lat + lineU * (p2.Lat - p1.Lat);
            double alt = p1.Alt + lineU * (p2.Alt - p1.Alt);

            intersection = new Coordinate(lat, lon, alt);

            return true;
        }

        public bool MinDistToPoint(Coordinate point, out double dist, out Coordinate pointOnLine)
        {
            dist = 0;
            pointOnLine = Coordinate.Empty;

            if (coordDiff.Distance == 0) return false;

            // n is the projection of point onto the segment in degree space, as a fraction of the
            // way from p1 to p2. Outside 0..1 the nearest point would lie beyond an endpoint, so
            // the method returns false instead of clamping.
            double n = ((point.Long - p1.Long) * (p2.Long - p1.Long) + (point.Lat - p1.Lat) * (p2.Lat - p1.Lat)) /
            ((p2.Long - p1.Long) * (p2.Long - p1.Long) + (p2.Lat - p1.Lat) * (p2.Lat - p1.Lat));

            if (n < 0 || n > 1) return false;

            // Built with the parameterless constructor, so its altitude stays 0. dist is the
            // haversine distance in metres from this foot point to point, ignoring altitude.
            pointOnLine = new Coordinate();

            pointOnLine.Long = p1.Long + n * (p2.Long - p1.Long);
            pointOnLine.Lat = p1.Lat + n * (p2.Lat - p1.Lat);

            CoordinateDiff pointDiff = new CoordinateDiff(pointOnLine, point);
            dist = pointDiff.FlatDistance;

            return true;
        }

        public Coordinate PointOnLine(double ratio)
        {
            if (ratio > 1 || ratio < 0) return Coordinate.Empty;
            if (ratio == 0) return p1;
            if (ratio == 1) return p2;

            Coordinate point = new Coordinate();
            point.Lat = p1.Lat * (1-ratio) + p2.Lat * ratio;
            point.Long = p1.Long * (1-ratio) + p2.Long * ratio;
            // Altitude is truncated to a whole number before the setter rounds it. For example,
            // ratio 0.25 between altitudes 10 and 13 gives 10.75, which is stored as 10.
            point.Alt = (int)(p1.Alt * (1 - ratio) + p2.Alt * ratio);

            return point;
        }
        #endregion
    }
}

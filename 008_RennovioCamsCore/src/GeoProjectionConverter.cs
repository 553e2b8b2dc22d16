using System;

namespace Rennovio.Cams.Core
{
    public enum EllipsoidId { WGS84 }

    /// <summary>
    /// Converts latitude/longitude (degrees) to UTM on a reference ellipsoid, WGS-84 by default.
    /// </summary>
    public class GeoProjectionConverter
    {
        private const double k0 = 0.9996;
        private readonly ReferenceEllipsoid ellipsoid;

        public GeoProjectionConverter()
            : this(new ReferenceEllipsoid(EllipsoidId.WGS84, "WGS-84", 6378137.0, 0.00669438, 298.257223563))
        {
        }

        public GeoProjectionConverter(ReferenceEllipsoid ellipsoid)
        {
            this.ellipsoid = ellipsoid;
        }

        /// <summary>
        /// Gives easting/northing in meters, the zone number (with the Norway/Svalbard exceptions)
        /// and the hemisphere; false outside UTM's latitudes -80..84.
        /// </summary>
        public bool LLtoUTM(double lat, double lon, ref double easting, ref double northing, ref string zone, ref bool isNorth)
        {
            if (lat < -80.0 || lat > 84.0 || double.IsNaN(lon))
            {
                return false;
            }
            double a = ellipsoid.equatorialRadius;
            double e2 = ellipsoid.eccentricitySquared;
            double lonTemp = (lon + 180) - Math.Floor((lon + 180) / 360) * 360 - 180;
            int zoneNumber = (int)((lonTemp + 180) / 6) + 1;
            if (zoneNumber > 60) zoneNumber = 60;
            if (lat >= 56.0 && lat < 64.0 && lonTemp >= 3.0 && lonTemp < 12.0) zoneNumber = 32;
            if (lat >= 72.0 && lat < 84.0)
            {
                if (lonTemp >= 0.0 && lonTemp < 9.0) zoneNumber = 31;
                else if (lonTemp >= 9.0 && lonTemp < 21.0) zoneNumber = 33;
                else if (lonTemp >= 21.0 && lonTemp < 33.0) zoneNumber = 35;
                else if (lonTemp >= 33.0 && lonTemp < 42.0) zoneNumber = 37;
            }
            double latRad = lat * Math.PI / 180;
            double lonOriginRad = ((zoneNumber - 1) * 6 - 180 + 3) * Math.PI / 180;
            double ep2 = e2 / (1 - e2);
            double n = a / Math.Sqrt(1 - e2 * Math.Sin(latRad) * Math.Sin(latRad));
            double t = Math.Tan(latRad) * Math.Tan(latRad);
            double c = ep2 * Math.Cos(latRad) * Math.Cos(latRad);
            double A = Math.Cos(latRad) * (lonTemp * Math.PI / 180 - lonOriginRad);
            double m = a * ((1 - e2 / 4 - 3 * e2 * e2 / 64 - 5 * e2 * e2 * e2 / 256) * latRad
                - (3 * e2 / 8 + 3 * e2 * e2 / 32 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(2 * latRad)
                + (15 * e2 * e2 / 256 + 45 * e2 * e2 * e2 / 1024) * Math.Sin(4 * latRad)
                - (35 * e2 * e2 * e2 / 3072) * Math.Sin(6 * latRad));

            easting = k0 * n * (A + (1 - t + c) * A * A * A / 6
                + (5 - 18 * t + t * t + 72 * c - 58 * ep2) * A * A * A * A * A / 120) + 500000.0;
            northing = k0 * (m + n * Math.Tan(latRad) * (A * A / 2 + (5 - t + 9 * c + 4 * c * c) * A * A * A * A / 24
                + (61 - 58 * t + t * t + 600 * c - 330 * ep2) * A * A * A * A * A * A / 720));
            isNorth = lat >= 0;
            if (!isNorth)
            {
                northing += 10000000.0;
            }
            zone = zoneNumber.ToString();
            return true;
        }
    }
}

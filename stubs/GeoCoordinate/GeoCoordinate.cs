// Stand-in for System.Device.Location.GeoCoordinate of the .NET Framework assembly System.Device,
// which Mono does not ship: the members the parts call, with the framework's range checks and its
// equality (latitude and longitude only).
using System.Globalization;

namespace System.Device.Location
{
    public class GeoCoordinate : IEquatable<GeoCoordinate>
    {
        public double Latitude { get; }
        public double Longitude { get; }
        public double Speed { get; }
        public double Course { get; }

        public GeoCoordinate(double latitude, double longitude, double altitude, double horizontalAccuracy, double verticalAccuracy, double speed, double course)
        {
            if (latitude < -90 || latitude > 90) throw new ArgumentOutOfRangeException(nameof(latitude));
            if (longitude < -180 || longitude > 180) throw new ArgumentOutOfRangeException(nameof(longitude));
            if (speed < 0) throw new ArgumentOutOfRangeException(nameof(speed));
            if (course < 0 || course > 360) throw new ArgumentOutOfRangeException(nameof(course));
            Latitude = latitude;
            Longitude = longitude;
            Speed = speed;
            Course = course;
        }

        public bool Equals(GeoCoordinate other) { return other != null && Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude); }
        public override bool Equals(object obj) { return Equals(obj as GeoCoordinate); }
        public override int GetHashCode() { return Latitude.GetHashCode() ^ Longitude.GetHashCode(); }
        public override string ToString() { return Latitude.ToString("G", CultureInfo.InvariantCulture) + ", " + Longitude.ToString("G", CultureInfo.InvariantCulture); }
    }
}

/*
 * Represents one point on a sensor cable: its database ID, sequence number, position, whether it
 * is a calibration point, and its distances along the cable and along the perimeter. Three
 * constructors build it from separate values, from latitude, longitude and altitude, or from
 * another point. Equality is by database ID alone and holds only for IDs that CamsId.IsValid
 * accepts.
 */
using System.Linq;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Class to represent a single Coordinate point for the sensor cable that uses the 
    /// Coordinate class to describe its position.
    /// </summary>
    public class SensorPoint
    {
        #region Public Members

        /// <summary>
        /// Equals passes this int to CamsId.IsValid, where it widens to long and must be above zero
        /// for the point to equal anything.
        /// </summary>
        public int          id;                  // Reference to the coordinate in the database
        public double       seq;                 // correct sequence order
        public Coordinate   coordinate;          // container for Latitude, Longitude, Altitude

        public bool         calibrationPoint;    // Is the sensor point used for calibration
        public double       cableDistance;       // Distance along sensor cable to this point from Start
        public double       perimeterDistance;   // Distance along the perimeter to this point

        public string calibrationPointName;  // Name of the calibration point

        #endregion

        #region Data Member Methods
        /// <summary>
        /// Constructor to build from individaul data members (for database)
        /// </summary>
        public SensorPoint(int id, double seq, Coordinate coord, bool calibrationPoint, double cableDistance, double perimeterDistance, string calibrationPointName)
        {
            // Stores every value exactly as given, with no validation or rounding, unlike the
            // SensorSection constructor, which rounds its positions.
            this.id                 = id;
            this.seq                = seq;
            this.coordinate         = coord;
            this.calibrationPoint   = calibrationPoint;
            this.cableDistance      = cableDistance;
            this.perimeterDistance  = perimeterDistance;
            this.calibrationPointName = calibrationPointName;
        }

        /// <summary>
        /// Constructor to build from individaul data members (for database)
        /// </summary>
        public SensorPoint(int id, double seq, double latitude, double longitude, double altitude, bool calibrationPoint, double cableDistance, double perimeterDistance, string calibrationPointName)
        {
            this.id = id;
            this.seq = seq;
            // Builds a new Coordinate from the three values, passed in latitude, longitude,
            // altitude order.
            this.coordinate = new Coordinate(latitude, longitude, altitude);
            this.calibrationPoint = calibrationPoint;
            this.cableDistance = cableDistance;
            this.perimeterDistance = perimeterDistance;
            this.calibrationPointName = calibrationPointName;

        }

        /// <summary>
        /// Copy constructor
        /// </summary> 
        public SensorPoint(SensorPoint point)
        {
            this.id                 = point.id;
            this.seq                = point.seq;
            this.coordinate         = point.coordinate;
            this.calibrationPoint   = point.calibrationPoint;
            this.cableDistance      = point.cableDistance;
            this.perimeterDistance  = point.perimeterDistance;
            this.calibrationPointName = point.calibrationPointName;
        }


        public override bool Equals(object obj)
        {
            // A zero, negative or unset id never equals anything, not even the same instance, so
            // points not yet stored cannot match each other. The exact-type check also excludes
            // derived classes.
            if (!CamsId.IsValid(id) || obj == null || obj.GetType() != typeof(SensorPoint))
            {
                return false;
            }

            SensorPoint sPoint = (SensorPoint)obj;
            // Only id is compared, so two points with the same id but different positions or names
            // are equal.
            return ( (id == sPoint.id) );
        }

        #endregion
    
    }
    
}

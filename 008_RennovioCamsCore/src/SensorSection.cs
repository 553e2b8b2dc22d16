/*
 * Describes one section of a sensor cable: its database IDs, its start and end positions along the
 * cable and along the perimeter, the indexes of its end points, and its list of coordinates. The
 * main constructor rounds the four positions to three decimals, while the setters store values as
 * given. Reversed, CableDistanceInSection and ToString all read the fields directly, so they
 * reflect later changes made through the setters. Opposite is fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Rennovio.Cams.Core
{
    public class SensorSection
    {
        /// <summary>
        /// The id of the server this section belongs to
        /// </summary>
        public Int32 ServerId { get; set; }

        /// <summary>
        /// True if the perimeter direction runs against the cable direction in this section
        /// </summary>
        public bool Reversed
        {
            // Compares the signs of the perimeter span and the cable span: cable 100 to 200 with
            // perimeter 500 to 400 gives -100/100 = -1, so the result is true. If cableStart
            // equals cableEnd the ratio is infinite or NaN, and the result then depends only on
            // the perimeter span, true only when it decreases.
            get { return (perimeterEnd - perimeterStart) / (cableEnd - cableStart) < 0; }
        }

        #region Members

        /// <summary>
        /// NotSet is an SByte (-1) widened to Int32. The constructors overwrite all of these
        /// defaults.
        /// </summary>
        private Int32 sectionId             = CamsId.NotSet;
        private Int32 sensorId              = CamsId.NotSet;  
        private Double cableStart           = -1;       // from database, use for stepping order in cable order
        private Double cableEnd             = -1;       // from database, use for stepping order in cable order
        private Double perimeterStart       = -1;   // In  metres as defeined on the perimeter
        private Double perimeterEnd         = -1;   // In metres as defeined on the perimeter
        private Int32 sensorStartIdx        = -1;  // index of the point array for the start point
        private Int32 sensorEndIdx          = -1;  // index of the point array for the end point
        private List<Coordinate> points     = new List<Coordinate>();    // The coordinates for this zone
        #endregion

        /// <summary>
        /// Constructor to define all the details
        /// </summary>
        public SensorSection(Int32 sectionId, Int32 sensorId, Double cableStart, Double cableEnd, Double perimeterStart, Double perimeterEnd, Int32 sensorStartIdx, Int32 sensorEndIdx, List<Coordinate> points)
        {
            // ServerId always starts at 0 here and has to be assigned afterwards through its
            // setter.
            ServerId = 0;
            this.sectionId = sectionId;
            this.sensorId = sensorId;
            // Positions are rounded to three decimals, so 12.34567 becomes 12.346. Values assigned
            // later through the properties are not rounded.
            this.cableStart = Math.Round(cableStart, 3);
            this.cableEnd = Math.Round(cableEnd, 3);
            this.perimeterStart = Math.Round(perimeterStart, 3);
            this.perimeterEnd = Math.Round(perimeterEnd, 3);
            this.sensorStartIdx = sensorStartIdx;
            this.sensorEndIdx = sensorEndIdx;
            // The list is stored by reference, so later changes the caller makes to it also change
            // this section's points.
            this.points = points;
            Opposite = false;
        }

        /// <summary>
        /// Constructor to define all the details
        /// </summary>
        public SensorSection(Int32 sectionId, Int32 sensorId, Double cableStart, Double cableEnd, Double perimeterStart, Double perimeterEnd, Int32 sensorStartIdx, Int32 sensorEndIdx, List<Coordinate> points, bool opposite)
            : this(sectionId, sensorId, cableStart, cableEnd, perimeterStart, perimeterEnd, sensorStartIdx, sensorEndIdx, points)
        {
            // Runs the main constructor first, then replaces the false Opposite it set with the
            // given value.
            Opposite = opposite;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="that"></param>
        public SensorSection(SensorSection that)
        {
            ServerId = that.ServerId;
            this.sectionId = that.sectionId;
            this.sensorId = that.sensorId;
            this.cableStart = that.cableStart;
            this.cableEnd = that.cableEnd;
            this.perimeterStart = that.perimeterStart;
            this.perimeterEnd = that.perimeterEnd;
            this.sensorStartIdx = that.sensorStartIdx;
            this.sensorEndIdx = that.sensorEndIdx;
            // The copy shares the same points list, so adding or removing coordinates through
            // either section affects both. The scalar fields are copied as already rounded and
            // remain independent.
            this.points = that.points;
            Opposite = that.Opposite;
        }
        
        /// <summary>
        /// The value of id from the database, which is the primary key of the sections table
        /// </summary>
        public Int32 SectionId
        {
            get { return sectionId; }
        }

        /// <summary>
        /// The database id of the sensor
        /// </summary>
        public Int32 SensorId
        {
            get { return sensorId; }
        }

        /// <summary>
        /// The position of the start of the zone along the cable.
        /// This is a read/write property
        /// </summary>
        public Double CableStart
        {
            set { cableStart = value; }
            get { return cableStart; }
        }

        /// <summary>
        /// The position of the end of the zone along the cable.
        /// This is a read/write property
        /// </summary>
        public Double CableEnd
        {
            set { cableEnd = value; }
            get { return cableEnd; }
        }

        /// <summary>
        /// The distance from the start of the perimeter when travelling in cable direction around
        /// the perimeter to the start of the zone.
        /// This is a read/write property
        /// </summary>
        public Double PerimeterStart
        {
            set { perimeterStart = value; }
            get { return perimeterStart; }
        }

        /// <summary>
        /// The distance from the start of the perimeter when travelling in cable direction around
        /// the perimeter to the end of the zone.
        /// This is a read/write property
        /// </summary>
        public Double PerimeterEnd
        {
            set { perimeterEnd = value; }
            get { return perimeterEnd; }
        }

        /// <summary>
        /// The GPS coordinates on the sensor that are at the end of the section (nearest to the cable start)
        /// This is an index to the point in the Points collection and is a read/write property.
        /// </summary>
        public Int32 SensorStartIdx
        {
            set { sensorStartIdx = value; }
            get { return sensorStartIdx; }
        }

        /// <summary>
        /// The GPS coordinates on the sensor that are at the end of the section (nearest to the cable end).
        /// This is an index to the point in the Points collection and is a read/write property.
        /// </summary>
        public Int32 SensorEndIdx
        {
            set { sensorEndIdx = value; }
            get { return sensorEndIdx; }
        }

        /// <summary>
        /// The collection of GPS points (latitude, longitude & altitude). These points are supplied in the
        /// same order as they have been defined in the CAMS GIS editor. This normally means in order
        /// of coordinates for a regular section, but in reverse order for an opposite section.
        /// This is a read/write property.
        /// </summary>
        public List<Coordinate> Points
        {
            // Replacing the list does not update SensorStartIdx or SensorEndIdx; those are set
            // separately.
            set { points = value; }
            get { return points; }
        }

        /// <summary>
        /// The setter is private, so only the constructors can set this value.
        /// </summary>
        public bool Opposite { get; private set; }

        /// <summary>
        /// This method returns true if the cable distance given is within the section
        /// </summary>
        /// <param name="cablePos"></param>
        /// <returns></returns>
        public bool CableDistanceInSection(Double cablePos)
        {
            // Works for either cable direction and excludes both end points: with start 100 and
            // end 50, 75 is inside but 100 and 50 are not. When start equals end, no position is
            // inside.
            if( cableStart < cableEnd )
                return (cablePos > cableStart) && (cablePos < cableEnd);
            
            return (cablePos > cableEnd) && (cablePos < cableStart);
        }

        /// <summary>
        /// Return a descriptive string of the entire object for debugging
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Coordinates are joined with the 7-character "  -->  " separator and the trailing one
            // is cut off. Two points give "A  -->  B", and an empty list gives an empty second
            // line.
            string coordinatesAsString = string.Empty;
            StringBuilder sb = new StringBuilder();

            // First the primitive attributes
            sb.AppendLine(string.Format("SectionID: {0}, SensorID: {1}, Cable start: {2} Cable end: {3}", sectionId, sensorId, cableStart, cableEnd));

            // Next the contents of the points member variable...
            foreach (Coordinate coord in points)
                coordinatesAsString += coord.ToString() + "  -->  ";

            // Remove the last "  -->  "
            if (coordinatesAsString.Length >= 7)
                coordinatesAsString = coordinatesAsString.Substring(0, coordinatesAsString.Length - 7);
            sb.AppendLine(coordinatesAsString);

            return sb.ToString();
        }



    }
}

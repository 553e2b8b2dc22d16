namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Defining values of one transverse Mercator grid zone, stored unchanged and never validated.
    /// </summary>
    public class StatePlaneTM
    {
        public string zone { get; private set; }
        public double falseEastingMeter { get; private set; }
        public double falseNorthingMeter { get; private set; }
        public double latOriginDegree { get; private set; }
        /// <summary>
        /// Central meridian; distortion grows with distance east or west of it.
        /// </summary>
        public double longMeridianDegree { get; private set; }
        /// <summary>
        /// Scale on the central meridian, normally just under 1 so error is spread across the zone
        /// width.
        /// </summary>
        public double scaleFactor { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="StatePlaneTM"/> class.
        /// </summary>
        /// <param name="zone">The zone.</param>
        /// <param name="falseEastingMeter">The false easting meter.</param>
        /// <param name="falseNorthingMeter">The false northing meter.</param>
        /// <param name="latOriginDegree">The lat origin degree.</param>
        /// <param name="longMeridianDegree">The long meridian degree.</param>
        /// <param name="scaleFactor">The scale factor.</param>
        public StatePlaneTM(string zone, double falseEastingMeter, double falseNorthingMeter, double latOriginDegree, double longMeridianDegree, double scaleFactor)
        {
            this.zone = zone;
            this.falseEastingMeter = falseEastingMeter;
            this.falseNorthingMeter = falseNorthingMeter;
            this.latOriginDegree = latOriginDegree;
            this.longMeridianDegree = longMeridianDegree;
            this.scaleFactor = scaleFactor;
        }
    }
}

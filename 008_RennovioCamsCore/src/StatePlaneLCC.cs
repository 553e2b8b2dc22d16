namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Defining values of one Lambert conformal conic grid zone. Angles are in degrees and offsets
    /// in meters, as the property names state; nothing here converts or validates them.
    /// </summary>
    public class StatePlaneLCC
    {
        public string zone { get; private set; }
        public double falseEastingMeter { get; private set; }
        public double falseNorthingMeter { get; private set; }
        /// <summary>
        /// Latitude where grid northing equals the false northing.
        /// </summary>
        public double latOriginDegree { get; private set; }
        public double longMeridianDegree { get; private set; }
        /// <summary>
        /// Order of the two standard parallels is not enforced, so callers must not assume the
        /// first is the southern one.
        /// </summary>
        public double firstStdParallelDegree { get; private set; }
        public double secondStdParallelDegree { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="StatePlaneLCC"/> class.
        /// </summary>
        /// <param name="zone">The zone.</param>
        /// <param name="falseEastingMeter">The false easting meter.</param>
        /// <param name="falseNorthingMeter">The false northing meter.</param>
        /// <param name="latOriginDegree">The lat origin degree.</param>
        /// <param name="longMeridianDegree">The long meridian degree.</param>
        /// <param name="firstStdParallelDegree">The first standard parallel degree.</param>
        /// <param name="secondStdParallelDegree">The second standard parallel degree.</param>
        public StatePlaneLCC(string zone, double falseEastingMeter, double falseNorthingMeter, double latOriginDegree, double longMeridianDegree, double firstStdParallelDegree, double secondStdParallelDegree)
        {
            this.zone = zone;
            // False easting and northing are added to projected coordinates, keeping grid values
            // positive within the zone.
            this.falseEastingMeter = falseEastingMeter;
            this.falseNorthingMeter = falseNorthingMeter;
            this.latOriginDegree = latOriginDegree;
            this.longMeridianDegree = longMeridianDegree;
            this.firstStdParallelDegree = firstStdParallelDegree;
            this.secondStdParallelDegree = secondStdParallelDegree;
        }
    }
}

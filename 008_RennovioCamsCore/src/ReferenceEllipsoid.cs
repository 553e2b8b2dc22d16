/*
 * Holds a fixed set of ellipsoid values (identifier, display name, radius, squared eccentricity
 * and inverse flattening), which are set once by the constructor and never changed.
 */
namespace Rennovio.Cams.Core
{
    public class ReferenceEllipsoid
    {
        public EllipsoidId id { get; private set; }
        public string name { get; private set; }
        public double equatorialRadius { get; private set; }
        /// <summary>
        /// Stored as passed in, next to inverseFlattening; nothing here computes one from the other
        /// or checks that they agree.
        /// </summary>
        public double eccentricitySquared { get; private set; }
        public double inverseFlattening { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceEllipsoid"/> class.
        /// </summary>
        public ReferenceEllipsoid(EllipsoidId id, string name, double equatorialRadius, double eccentricitySquared, double inverseFlattening)
        {
            this.id = id;
            this.name = name;
            this.equatorialRadius = equatorialRadius;
            this.eccentricitySquared = eccentricitySquared;
            this.inverseFlattening = inverseFlattening;
        }
        /// <summary>
        /// Returns only the name, so anything that prints this object shows that text.
        /// </summary>
        public override string ToString()
        {
            return this.name;
        }
    }
}

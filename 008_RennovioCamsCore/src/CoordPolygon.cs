using System.Collections.Generic;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// Represents a Latitude Longitude Coordinate Polygon.
    /// </summary>
    public class CoordPolygon
    {
        /// <summary>
        /// Determines whether a point lies inside the polygon.
        /// </summary>
        /// <param name="poly">The polygon.</param>
        /// <param name="point">The point to check if inside the polygon.</param>
        /// <returns>True if inside, false otherwise.</returns>
        public static bool PointInPolygon(List<Coordinate> poly, Coordinate point)
        {
            // Even-odd ray casting in the lat/long plane. The list is treated as closed, so the
            // last point need not repeat the first. An empty list gives false.
            int numberOfPts = poly.Count;

            int j, i;
            bool inPoly = false;

            // j trails i, so the first pass tests the edge from the last vertex to the first.
            for (i = 0, j = numberOfPts - 1; i < numberOfPts; j = i++)
            {
                Coordinate p = poly[i];
                // Only edges straddling the point's latitude are tested, which also keeps the
                // divisor below nonzero.
                if (p.Lat  > point.Lat != poly[j].Lat > point.Lat)
                {
                    // Each edge crossed at a greater longitude than the point flips the inside
                    // state.
                    if (point.Long < (poly[j].Long - poly[i].Long) * (point.Lat - poly[i].Lat) / (poly[j].Lat - poly[i].Lat) + poly[i].Long)
                    {
                        inPoly = !inPoly;
                    }
                }
            }
            return inPoly;
        }

        /// <summary>
        /// Given an outer polygon, return true if the inner polygon is contained
        /// within it.
        /// </summary>
        /// <param name="poly">The outer polygon.</param>
        /// <param name="innerPoly">The inner polygon to check.</param>
        /// <returns>True if the inner polygon is contained in the outer polygon. False otherwise.</returns>
        public static bool PolygonInPolygon(List<Coordinate> poly, List<Coordinate> innerPoly)
        {
            // Only vertices are tested, so an inner edge that leaves the outer polygon between
            // vertices is not detected. An empty inner list gives true.
            for (int i = 0; i < innerPoly.Count; i++)
            {                
                Coordinate point = innerPoly[i];
                if (!PointInPolygon(poly, point)) return false;
            }
            return true;
        }
    }
}

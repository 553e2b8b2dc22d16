using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Rennovio.Cams.Core {
	// all as meters
	/// <summary>
	/// Represents a cable intersection with a detection range.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Intersection: IComparable<Intersection>{
		/// <summary>
		/// the sensor whose detection circle is being intersected (and port and cable number)
		/// </summary>
		public int sensorId;
		/// <summary>
		/// the x,y position of the center of the circle
		/// </summary>
		public Coordinate intersection;
		/// <summary>
		/// the position of the intersecton along the cable (the sum of the cable's records until that one)
		/// </summary>
		public double cableDistance;
		/// <summary>
		/// the position on the perimeter
		/// </summary>
		public double perimeterDistance;
		/// <summary>
		/// allows a sequence of adjacent intersections (without sensors in between) to be marked with
		/// the same index of the following sensor cable point
		/// </summary>
		public int nextSensorPointIdx;

				

		/// <summary>
		/// Creates a new Intersection.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public Intersection(int sensorId, Coordinate intersection, 
			double cableDistance, double perimeterDistance, int nextSensorPointIdx) {

			this.sensorId = sensorId;
			this.intersection = intersection;
			this.cableDistance = cableDistance;
			this.perimeterDistance = perimeterDistance;
			this.nextSensorPointIdx = nextSensorPointIdx;
		}

		/// <summary>
		/// Compares this intersection to another, using the cable distance value.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public int CompareTo(Intersection other) {
			// Ordering depends only on cableDistance, so two intersections at the same cable
			// position compare as equal even when their sensors differ. NaN sorts first.
			return this.cableDistance.CompareTo(other.cableDistance);
		}
	}
}

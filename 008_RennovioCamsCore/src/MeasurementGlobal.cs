using System.Linq;

namespace Rennovio.Cams.Core {
	/// <summary>
	/// Converts a length in meters to the unit currently selected by multiplying by the factor
	/// returned here.
	/// </summary>
	public class MeasurementGlobal {

		/// see http://upload.wikimedia.org/wikipedia/commons/7/7f/Metric_vs_US_Length_Units.png
		/// from http://en.wikipedia.org/wiki/Yard as well
		public const double feetPerMeter = 3.2808399;
		public const double yardsPerMeter = 1.0936133;
		
		/// <summary>
		/// Gets the multiplier for relative to the meter measurement
		/// </summary>
		/// <param name="currentMeasurementUnit">The current measurement unit.</param>
		/// <returns></returns>
		public static double MeasurementMultiplier(MeasurementUnits currentMeasurementUnit) {
			
			// Any enum value not listed below falls through to 1.0, so it is treated as meters.
			double multiplier = 1.0;			
			switch (currentMeasurementUnit) {
				case MeasurementUnits.Meters:
					multiplier = 1.0;
					break;
				case MeasurementUnits.Feet:
					multiplier = feetPerMeter;
					break;
				case MeasurementUnits.Yards:
					multiplier = yardsPerMeter;
					break;
			}
			return multiplier;
		}
	}
}

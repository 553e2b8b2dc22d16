/*
 * Configures the segment for 27 data bytes per side, giving 216 cells, with cell length 1.1 for
 * distance text.
 */
using DRAREREX.Misc;

namespace QuadeDor
{
	/// <summary>
	/// Класс - контроллер поверхностного сегмента
	/// </summary>
	internal class IntrepidSegmentPM : IntrepidSegment
	{
		protected override double SubcellLength
		{
			get { return 1.1d; }
		}

		internal IntrepidSegmentPM(Msg message)
			: base(message) { }

		internal override byte CellsDataBytesCount
		{
			get { return 27; }
		}
	}
}

/*
 * Configures the segment for 18 data bytes per side, giving 144 cells, with cell length 2 for
 * distance text.
 */
using DRAREREX.Misc;

namespace QuadeDor
{
	/// <summary>
	/// Класс - контроллер сегмента
	/// </summary>
	internal class IntrepidSegmentMTP : IntrepidSegment
	{
		protected override double SubcellLength
		{
			get { return 2d; }
		}

		internal IntrepidSegmentMTP(Msg message)
			: base(message) { }

		internal override byte CellsDataBytesCount
		{
			get { return 18; }
		}
	}
}

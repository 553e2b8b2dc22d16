/*
 * Holds a fixed list of icon pairs, a small and a large variant loaded from resources, and hands
 * them out by list position. The static constructor fills the list once before any member runs,
 * and no code changes it afterwards. GetDepTypeIndexIcon returns the small icon at a position.
 * FillImageList appends every small or every large icon to an image collection in list order, so
 * if that collection starts empty its image indexes equal the positions GetDepTypeIndexIcon
 * accepts.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor
{
	/// <summary>
	/// Обеспечивает единую нумерацию и доступ к иконкам пользователей конфигурации.
	/// </summary>
	internal static class PersonIconsHelper
	{
		/// <summary>
		/// Returns the small variant (Item1) for a position in the 36-entry list, so the valid
		/// range is 0 to 35. For example, 16 gives the first guest icon, while 36 or -1 gives the
		/// icon at position 0.
		/// </summary>
		internal static Icon GetDepTypeIndexIcon(int depTypeIndex)
		{
			// The range check turns an out-of-range index into the fallback instead of an
			// exception, and First() cannot throw because the list is never empty.
			if (depTypeIndex >= 0 && depTypeIndex < _iconsSync.Count)
				return _iconsSync[depTypeIndex].Item1;
			else
				return _iconsSync.First().Item1;
		}

		/// <summary>
		/// Item2 holds the large variant, so isLarge picks it over Item1. The collection is not
		/// cleared first, so a second call with the same collection appends all 36 icons again
		/// after the ones already there.
		/// </summary>
		internal static void FillImageList(ImageList.ImageCollection list, bool isLarge = false)
		{
			_iconsSync.ForEach((s) => list.Add(isLarge ? s.Item2 : s.Item1));
		}

		/// <summary>
		/// Each Tuple is (small, large), and both methods rely on that order. The numbered markers
		/// note where runs of entries start: positions 0 to 15 are person icons, 16 to 19 guest, 20
		/// to 26 car and 27 to 35 group.
		/// </summary>
		static PersonIconsHelper()
		{
			//по порядку хранятся основной и большой вариант одной и той же иконки
			//индекс иконки предполагается совпадающим с типом КСД подразделения
			_iconsSync = new List<System.Tuple<Icon, Icon>>()
			{
				//0
				System.Tuple.Create(
					Properties.Resources.person_small_icon,
					Properties.Resources.person_large_icon),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_1,
					Properties.Resources.icon_1_person_1),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_2,
					Properties.Resources.icon_1_person_2),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_3,
					Properties.Resources.icon_1_person_3),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_4,
					Properties.Resources.icon_1_person_4),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_5,
					Properties.Resources.icon_1_person_5),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_6,
					Properties.Resources.icon_1_person_6),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_7,
					Properties.Resources.icon_1_person_7),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_8,
					Properties.Resources.icon_1_person_8),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_9,
					Properties.Resources.icon_1_person_9),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_10,
					Properties.Resources.icon_1_person_10),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_11,
					Properties.Resources.icon_1_person_11),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_12,
					Properties.Resources.icon_1_person_12),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_13,
					Properties.Resources.icon_1_person_13),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_14,
					Properties.Resources.icon_1_person_14),

				System.Tuple.Create(
					Properties.Resources.small_icon_1_person_15,
					Properties.Resources.icon_1_person_15),

				//16
				System.Tuple.Create(
					Properties.Resources.small_icon_2_guest_1,
					Properties.Resources.icon_2_guest_1),

				System.Tuple.Create(
					Properties.Resources.small_icon_2_guest_2,
					Properties.Resources.icon_2_guest_2),

				System.Tuple.Create(
					Properties.Resources.small_icon_2_guest_3,
					Properties.Resources.icon_2_guest_3),

				System.Tuple.Create(
					Properties.Resources.small_icon_2_guest_4,
					Properties.Resources.icon_2_guest_4),

				System.Tuple.Create(
					Properties.Resources.small_icon_3_car_1,
					Properties.Resources.icon_3_car_1),

				System.Tuple.Create(
					Properties.Resources.small_icon_3_car_2,
					Properties.Resources.icon_3_car_2),

				System.Tuple.Create(
					Properties.Resources.small_icon_3_car_3,
					Properties.Resources.icon_3_car_3),

				System.Tuple.Create(
					Properties.Resources.small_icon_3_car_4,
					Properties.Resources.icon_3_car_4),

				System.Tuple.Create(
					Properties.Resources.small_icon_3_car_5,
					Properties.Resources.icon_3_car_5),

				System.Tuple.Create(
					Properties.Resources.small_icon_3_car_6,
					Properties.Resources.icon_3_car_6),

				System.Tuple.Create(
					Properties.Resources.small_icon_3_car_7,
					Properties.Resources.icon_3_car_7),

				System.Tuple.Create(
					Properties.Resources.small_icon_4_group_1,
					Properties.Resources.icon_4_group_1),

				System.Tuple.Create(
					Properties.Resources.small_icon_4_group_2,
					Properties.Resources.icon_4_group_2),

				System.Tuple.Create(
					Properties.Resources.small_icon_4_group_3,
					Properties.Resources.icon_4_group_3),

				System.Tuple.Create(
					Properties.Resources.small_icon_4_group_4,
					Properties.Resources.icon_4_group_4),

				System.Tuple.Create(
					Properties.Resources.small_icon_4_group_5,
					Properties.Resources.icon_4_group_5),

				System.Tuple.Create(
					Properties.Resources.small_icon_4_group_6,
					Properties.Resources.icon_4_group_6),

				System.Tuple.Create(
					Properties.Resources.small_icon_4_group_7,
					Properties.Resources.icon_4_group_7),

				System.Tuple.Create(
					Properties.Resources.small_icon_4_group_8,
					Properties.Resources.icon_4_group_8),

				System.Tuple.Create(
					Properties.Resources.small_icon_4_group_9,
					Properties.Resources.icon_4_group_9)
			};
		}

		/// <summary>
		/// Shared by both methods and assigned only in the static constructor, so its order is the
		/// single source of the position-to-icon mapping.
		/// </summary>
		private static List<System.Tuple<Icon, Icon>> _iconsSync;
	}
}

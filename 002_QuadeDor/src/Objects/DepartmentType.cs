/*
 * Tree node for a department type: it keeps the type index, the icon index and the cards settings,
 * picks a small icon image from a fixed table, and orders types by their name parameter. On init
 * the values come straight from the message. On each later parameter change it refreshes the cards
 * settings and reports the change to the Root node. When the icon parameter text differs, it also
 * updates IconIndex and tells Root which type's icon changed.
 */
using System.Collections.Generic;
using System.Drawing;

using DRAREREX.Misc;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.Objects
{
    // Тип департамента
    internal class DepartmentType : AmFieldsTreeBase, System.IComparable
    {
        #region Конструкторы

        internal DepartmentType(Msg message)
            : base(message)
        {
            CardsSettings = new CardsSettings();
        }

        #endregion

        #region Свойства

        internal int TypeIndex { get; private set; }
        internal int IconIndex { get; private set;}

        //Возвращает иконку типа - из кэша или по умолчанию
        static Dictionary<int, Image> _depTypeToPng = new Dictionary<int, Image>()
        {
            {0, Resources.person_small_png},
            {1, Resources.small_png_1_person_1},
            {2, Resources.small_png_1_person_2},
            {3, Resources.small_png_1_person_3},
            {4, Resources.small_png_1_person_4},
            {5, Resources.small_png_1_person_5},
            {6, Resources.small_png_1_person_6},
            {7, Resources.small_png_1_person_7},
            {8, Resources.small_png_1_person_8},
            {9, Resources.small_png_1_person_9},
            {10, Resources.small_png_1_person_10},
            {11, Resources.small_png_1_person_11},
            {12, Resources.small_png_1_person_12},
            {13, Resources.small_png_1_person_13},
            {14, Resources.small_png_1_person_14},
            {15, Resources.small_png_1_person_15},
            {16, Resources.small_png_2_guest_1},
            {17, Resources.small_png_2_guest_2},
            {18, Resources.small_png_2_guest_3},
            {19, Resources.small_png_2_guest_4},
            {20, Resources.small_png_3_car_1},
            {21, Resources.small_png_3_car_2},
            {22, Resources.small_png_3_car_3},
            {23, Resources.small_png_3_car_4},
            {24, Resources.small_png_3_car_5},
            {25, Resources.small_png_3_car_6},
            {26, Resources.small_png_3_car_7},
            {27, Resources.small_png_4_group_1},
            {28, Resources.small_png_4_group_2},
            {29, Resources.small_png_4_group_3},
            {30, Resources.small_png_4_group_4},
            {31, Resources.small_png_4_group_5},
            {32, Resources.small_png_4_group_6},
            {33, Resources.small_png_4_group_7},
            {34, Resources.small_png_4_group_8},
            {35, Resources.small_png_4_group_9}
        };
        /// <summary>
        /// Looks up IconIndex + 1, so IconIndex -1 gives key 0, the plain person image, and
        /// IconIndex 15 gives key 16. Any key outside 0 to 35 falls back to person_small_png.
        /// </summary>
        internal Image IconPNG
        {
            get
            {
                Image img;
                return _depTypeToPng.TryGetValue(IconIndex + 1, out img) ? img : Resources.person_small_png;
            }
        }

        //Параметры карточек
        internal CardsSettings CardsSettings { get; private set; }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Arguments that are not a DepartmentType compare as equal (0). Otherwise the name
        /// parameters are compared with string.Compare, which is culture-sensitive and case-aware
        /// and sorts null before any text.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is DepartmentType))
                return 0;
            return string.Compare(DrarerexParams.GetParam("name"),
                (obj as DepartmentType).DrarerexParams.GetParam("name"));
        }

        #endregion

        #region Обработчики служебных сообщений

        /// <summary>
        /// The base onInit is not called here; the values are taken from the message, not from
        /// DrarerexParams.
        /// </summary>
        protected override void onInit(Msg message)
        {
            TypeIndex = message.GetParamAsInt32("index");
            IconIndex = message.GetParamAsInt32("icon");
            CardsSettings.Update(message.GetParam("cards_settings"));
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            
            // The cards settings and the base field map are both refreshed before Root is notified
            // with the old parameters.
            CardsSettings.Update(DrarerexParams.GetParam("cards_settings"));
            GetParent<Root>().ProcessUpdateRightDependentObject(this, oldParams);

            // Compares the raw parameter strings, so only a textual change of icon updates
            // IconIndex and sends the icon notification; TypeIndex keeps the value set in onInit.
            if (oldParams.GetParam("icon") !=
                DrarerexParams.GetParam("icon"))
            {
                IconIndex = DrarerexParams.GetParamAsInt32("icon");
                GetParent<Root>().ProcessUpdateDepartmentTypeIconChange(TypeIndex, IconIndex);
            }
        }
        #endregion
    }
}

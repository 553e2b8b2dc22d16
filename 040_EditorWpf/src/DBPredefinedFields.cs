/*
 * Fixed, ordered table that pairs each database field key (Item1) with its localized display name
 * (Item2). Entry 0, "custom", is the fallback that DBFieldConfig uses when a key or name is not
 * found. GetValues hands the display names to the property grid through the ItemsSource attribute,
 * so the grid works only with names, and DBFieldConfig maps them back to keys. Lookups elsewhere
 * use FirstOrDefault, so if two resources localize to the same text, the earlier row wins when a
 * name is mapped back.
 */
using System;
using System.Collections.Generic;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace EditorWpf
{
    public class DBPredefinedFields : IItemsSource
    {
        /// <summary>
        /// Static readonly initializer: the resource strings are read once, when the type is first
        /// used, and later changes to Properties.Resources values are not reflected. Row order is
        /// the order shown in the drop-down, and index 0 must stay the fallback entry.
        /// </summary>
        public static readonly IReadOnlyList<Tuple<string, string>> PredefinedDBFields = new List<Tuple<string, string>>()
        {
            Tuple.Create<string, string>("custom", Properties.Resources.FIELD_CUSTOM),
            Tuple.Create<string, string>("name", Properties.Resources.FIELD_SURNAME),
            Tuple.Create<string, string>("surname", Properties.Resources.FIELD_NAME),
            Tuple.Create<string, string>("patronymic", Properties.Resources.FIELD_PATRONYMIC),
            Tuple.Create<string, string>("id", Properties.Resources.FIELD_PERSON_ID),
            Tuple.Create<string, string>("card", Properties.Resources.FIELD_CARD),
            Tuple.Create<string, string>("facility_code", Properties.Resources.FIELD_FACILITY_CODE),
            Tuple.Create<string, string>("pin", Properties.Resources.FIELD_PIN),
            Tuple.Create<string, string>("level_id", Properties.Resources.FIELD_LEVEL_ID),
            Tuple.Create<string, string>("level_list", Properties.Resources.FIELD_LEVEL_LIST),
            Tuple.Create<string, string>("is_apb", Properties.Resources.FIELD_IS_APB),
            Tuple.Create<string, string>("is_locked", Properties.Resources.FIELD_IS_LOCKED),
            Tuple.Create<string, string>("parent_id", Properties.Resources.FIELD_PARENT_ID),
            Tuple.Create<string, string>("expired", Properties.Resources.FIELD_EXPIRED),
            Tuple.Create<string, string>("card_date", Properties.Resources.FIELD_CARD_DATE),
            Tuple.Create<string, string>("tabnum", Properties.Resources.FIELD_TABNUM),
            Tuple.Create<string, string>("external_id", Properties.Resources.FIELD_EXTERNAL_ID),
            Tuple.Create<string, string>("post", Properties.Resources.FIELD_POST),
            Tuple.Create<string, string>("started_at", Properties.Resources.FIELD_STARTED_AT),
            Tuple.Create<string, string>("finished_at", Properties.Resources.FIELD_FINISHED_AT),
            Tuple.Create<string, string>("begin", Properties.Resources.FIELD_BEGIN),
            Tuple.Create<string, string>("card_loss", Properties.Resources.FIELD_CARD_LOSS),
            Tuple.Create<string, string>("comment", Properties.Resources.FIELD_COMMENT),
            Tuple.Create<string, string>("auto_brand", Properties.Resources.FIELD_AUTO_BRAND),
            Tuple.Create<string, string>("auto_number", Properties.Resources.FIELD_AUTO_NUMBER),
            Tuple.Create<string, string>("drivers_licence", Properties.Resources.FIELD_DRIVERS_LICENCE),
            Tuple.Create<string, string>("phone", Properties.Resources.FIELD_PHONE),
            Tuple.Create<string, string>("teleph_work", Properties.Resources.FIELD_TELEPH_WORK),
            Tuple.Create<string, string>("email", Properties.Resources.FIELD_EMAIL),
            Tuple.Create<string, string>("passport", Properties.Resources.FIELD_PASSPORT),
            Tuple.Create<string, string>("whence", Properties.Resources.FIELD_WHENCE),
            Tuple.Create<string, string>("department", Properties.Resources.FIELD_DEPARTMENT),
            Tuple.Create<string, string>("person", Properties.Resources.FIELD_PERSON),
            Tuple.Create<string, string>("visit_purpose", Properties.Resources.FIELD_VISIT_PURPOSE),
            Tuple.Create<string, string>("visit_document", Properties.Resources.FIELD_VISIT_DOCUMENT),
            Tuple.Create<string, string>("visit_reg", Properties.Resources.FIELD_VISIT_REG),
            Tuple.Create<string, string>("visit_birthplace", Properties.Resources.FIELD_VISIT_BIRTHPLACE),
            Tuple.Create<string, string>("who_card", Properties.Resources.FIELD_WHO_CARD),
            Tuple.Create<string, string>("who_level", Properties.Resources.FIELD_WHO_LEVEL),
            Tuple.Create<string, string>("schedule_id", Properties.Resources.FIELD_SCHEDULE_ID),
            Tuple.Create<string, string>("area_id", Properties.Resources.FIELD_AREA_ID)
        };

        /// <summary>
        /// Builds a new collection on each call, holding only display names in table order; the
        /// keys are never exposed to the grid.
        /// </summary>
        public ItemCollection GetValues()
        {
            ItemCollection collction = new ItemCollection();
            foreach(var item in PredefinedDBFields)
            {
                collction.Add(item.Item2);
            }
            return collction;
        }
    }
}

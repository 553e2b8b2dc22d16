namespace QuadeDor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using GalaxyChilds;
    using JaldeRen;

    /// <summary>
    /// Пользователь Galaxy
    /// </summary>
    internal class GalaxyUser
    {
        /// <summary>
        /// Идентификатор 255
        /// </summary>
        internal const byte NONE = 0xff;

        #region Галактические переменные

        /// <summary>
        /// Маска групп, к которым имеется доступ
        /// </summary>
        internal uint GroupsMask { get; set; }

        /// <summary>
        /// Флаг «Группа выбирается»
        /// </summary>
        internal bool GroupChose { get; set; }

        /// <summary>
        /// Флаг «Код принуждения»
        /// </summary>
        internal bool Duress { get; set; }

        /// <summary>
        /// Уровень меню
        /// </summary>
        internal byte MenuLevel { get; set; }

        /// <summary>
        /// Флаг «Выбор меню»
        /// </summary>
        internal bool MenuChoice { get; set; }

        /// <summary>
        /// Индекс таймерного расписания
        /// </summary>
        internal byte TimeSchedule { get; set; }

        /// <summary>
        /// Флаг «Бифункциональность»
        /// </summary>
        internal bool Dual { get; set; }

        /// <summary>
        /// Пин-код
        /// </summary>
        internal string Pin { get; set; }

        /// <summary>
        /// Запись об ID из базы интеллект
        /// </summary>
        internal uint IntellecId { get; set; }

        /// <summary>
        /// Длительность кода, в днях. 255 - неограниченно
        /// </summary>
        internal byte TempCodeDur { get; set; }
        
        /// <summary>
        /// Номер карты
        /// </summary>
        internal string TagNumber { get; set; }
        
        /// <summary>
        /// Выбранная меню-опция
        /// </summary>
        internal byte MenuOption { get; set; }
        
        /// <summary>
        /// Привязка к клавиатуре
        /// </summary>
        internal byte Keypad { get; set; }
        
        /// <summary>
        /// Флаг «Фокусировка по считывателю А»
        /// </summary>
        internal bool DualFocus { get; set; }

        /// <summary>
        /// Флаг «Комбинированный доступ по считывателям А и B
        /// </summary>
        internal bool DualAccess { get; set; }
        
        /// <summary>
        /// Шаблон карт. FF - не шаблон
        /// </summary>
        internal byte Template { get; set; }
        #endregion
        
        /// <summary>
        /// Конструктор
        /// </summary>
        public GalaxyUser()
        {
            GroupsMask = 0;
            GroupChose = false;
            Duress = false;
            MenuLevel = 0;
            MenuChoice = false;
            TimeSchedule = NONE;
            Dual = false;
            Pin = string.Empty;
            IntellecId = 0;
            TempCodeDur = 0;
            TagNumber = string.Empty;
            MenuOption = NONE;
            Keypad = NONE;
            DualFocus = false;
            DualAccess = false;
            Template = NONE;
        }

        /// <summary>
        /// Преобразовать объект в массив байтов
        /// </summary>
        /// <returns> Массив байтов </returns>
        public byte[] ToArray()
        {
            // Record layout: low two mask bytes, flags, PIN and ID strings, duration, 6-byte tag,
            // options, high two mask bytes, dual flags, template.
            var ret = new List<byte>(32);
            ret.AddRange(new[]
                {
                    (byte)((GroupsMask >> 0x8) & 0xff),
                    (byte)(GroupsMask & 0xff)
                });
            ret.Add(Convert.ToByte(GroupChose));
            // Menu level takes the low 7 bits; the duress flag is bit 7.
            ret.Add((byte)((MenuLevel & 0x7f) | (Duress ? 0x80 : 0)));
            ret.Add(Convert.ToByte(MenuChoice));
            ret.Add(TimeSchedule);
            ret.Add(Convert.ToByte(Dual));
            ret.AddRange(stringToGalaxyString(Pin));
            // ID 0 is written as the text "EMPTY"; longer IDs are cut to six characters.
            ret.AddRange(stringToGalaxyString(IntellecId == 0 ? "EMPTY" : IntellecId.ToString()));
            ret.Add(TempCodeDur);
            ret.AddRange(getTagNumber(TagNumber));
            ret.Add(MenuOption);
            ret.Add(Keypad);
            ret.AddRange(new[]
            {
                (byte)((GroupsMask >> 0x18) & 0xff),
                (byte)((GroupsMask >> 0x10) & 0xff)
            });
            ret.Add((byte)((DualFocus ? 0x1 : 0) | (DualAccess ? 0x2 : 0)));
            ret.Add(Template);
            return ret.ToArray();
        }

        /// <summary>
        /// Преобразует строку в массив байтов Galaxy-строки (длина, символы, 0)
        /// </summary>
        /// <param name="value"> Преобразуемая строка </param>
        /// <returns> Массив байтов </returns>
        private static List<byte> stringToGalaxyString(string value)
        {
            // Longer strings are cut to 6 characters; the length byte counts the trailing zero,
            // e.g. "1234" gives 5,'1','2','3','4',0.
            var truncated = value.Length > 6 ? value.Substring(0, 6) : value;
            var ret = new List<byte> { (byte)(truncated.Length + 1) };
            ret.AddRange(Encoding.ASCII.GetBytes(truncated));
            ret.Add(0);
            return ret;
        }

        /// <summary>
        /// Преобразовать номер карты из строки в массив байтов
        /// </summary>
        /// <param name="str"> Строка </param>
        /// <returns> Массив байтов </returns>
        private List<byte> getTagNumber(string str)
        {
            ulong tagLong;
            // TagNumber is parsed as hex; more than 12 digits or a failed parse gives six zero
            // bytes.
            if (str.Length > 12 || !ulong.TryParse(str, NumberStyles.HexNumber, null, out tagLong))
            {
                return new List<byte>(Enumerable.Repeat((byte)0, 6));
            }

            // BitConverter is little-endian on this platform; reversing gives big-endian and
            // dropping two top bytes keeps the low 48 bits.
            var ret = new List<byte>(BitConverter.GetBytes(tagLong));
            ret.Reverse();
            ret.RemoveRange(0, 2);
            return ret;
        }

        /// <summary>
        /// Есть ли у пользователя карта Galaxi-типа (12 цифр) и если есть то возвращает ее
        /// </summary>
        /// <param name="cards"> Список карт </param>
        /// <param name="galaxyIntCard">Карта </param>
        /// <returns> True - есть карта, False - нет карты </returns>
        private static bool tryFindUsefulCard(IReadOnlyList<User.Card> cards, out ulong galaxyIntCard)
        {
            galaxyIntCard = 0;

            // The first card that qualifies wins; later cards are not looked at.
            for (int i = 0; i < cards.Count; i++)
            {
                if (string.IsNullOrWhiteSpace(cards[i].Code))
                {
                    continue;
                }

                // Digits only, which also rules out the sign and spaces TryParse would accept.
                if (!cards[i].Code.All(c => char.IsDigit(c)))
                {
                    continue;
                }

                if (!ulong.TryParse(cards[i].Code, out galaxyIntCard))
                {
                    continue;
                }

                // At most 12 decimal digits.
                if (galaxyIntCard > 999999999999)
                {
                    continue;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Создать пользователя Galaxi из пользователя Intellect с последующей записью
        /// </summary>
        /// <param name="user"> Пользователь Intellect, пригодный для создания пользователя Galaxi </param>
        /// <param name="existedGroups"> Список записей о группах Galaxi </param>
        /// <param name="destination"> Созданный пользователь </param>
        /// <param name="intellectUintId"> Уточненный ID пользователя </param>
        /// <param name="skipAlwaysAccessLevel"> Не загружать в базу захардкоженных пользователей с ID 1-го уровня </param>
        /// <param name="fLevelNumAsTemplateNum">
        /// Использовать первый активный уровень как номер шаблона. Если флаг true - необходимо придать первому активному уровню
        /// номер FF в случае, когда он больше 254
        /// </param>
        /// <returns> True - запись создана, False - пропущена запись </returns>
        public static bool TryGetIntellectUser(User user, List<Group> existedGroups, out GalaxyUser destination, out uint intellectUintId, bool skipAlwaysAccessLevel, bool fLevelNumAsTemplateNum)
        {
            destination = null;
            // Users whose ID is not an unsigned integer are skipped.
            if (!uint.TryParse(user.Id, out intellectUintId))
            {
                Trace.WriteLine(string.Format("Galaxy SPR. User id {0} with name {1} skipped. All characters in ID must be digit", user.Id, user.Name));
                return false;
            }

            ulong galaxyIntCard;
            bool hasCard = tryFindUsefulCard(user.Cards, out galaxyIntCard);

            // A PIN is usable only as exactly six digits.
            bool hasPinCode = user.PinCode.Length == 6 && user.PinCode.All(c => char.IsDigit(c));

            if (!hasCard && !hasPinCode)
            {
                Trace.WriteLine(string.Format("Galaxy SPR. User id {0} with name {1} skipped. Card and pin empty or invalid.", user.Id, user.Name));
                return false;
            }
            
            // Template is stored one lower than entered; missing, non-byte or 0 gives NONE.
            byte template = getByteOrNone(user.ExtendedParams, "galaxy_template", 1);
            var sprParser = SprParser.Get();
            uint groupMask = 0;

            if (user.IsAlwaysLevel)
            {
                if (skipAlwaysAccessLevel)
                {
                    return false;
                }

                // Always-level users get every group bit, all 32.
                groupMask = 0xffffffff;
                if (fLevelNumAsTemplateNum)
                {
                    template = 255;
                }
            }
            else if (!user.IsNeverLevel)
            {
                // Only FENTADOR_GROUP access points matching a known group at address 1..32 set a bit;
                // address 3 sets bit 2 (0x4).
                sprParser.GetAccessPoints(user, true)
                    .Where(ap => ap.Type == "FENTADOR_GROUP"
                                 && existedGroups.FirstOrDefault(g => g.Address >= 1 && g.Address <= 32 && g.CoreId == ap.Id) != null)
                    .ToList()
                    .Select(ap => existedGroups.FirstOrDefault(g => g.CoreId == ap.Id))
                    .ToList()
                    .ForEach(g => groupMask |= 1u << (g.Address - 1));

                if (fLevelNumAsTemplateNum)
                {
                    // Takes the low byte of the first active level ID; First throws if there is
                    // none.
                    var firstLevel = user.ActiveLevelIds.First();
                    template = (byte)(firstLevel & 0xff);
                    // Level 1 becomes template 0; level 0 wraps round to 255.
                    --template; // Шаблон в нумерации Galaxy начинается с 0
                    if (firstLevel > 254)
                    {
                        template = NONE;
                    }
                }
            }

            // Never-level users and users with no matching groups end here with mask 0 and are
            // skipped.
            if (groupMask == 0)
            {
                Trace.WriteLine(string.Format("Galaxy SPR. User id {0} with name {1} skipped. No useful access levels.", user.Id, user.Name));
                return false;
            }

            destination = new GalaxyUser
            {
                IntellecId = intellectUintId,
                Pin = hasPinCode ? user.PinCode : string.Empty,
                TempCodeDur = getBool(user.ExtendedParams, "galaxy_pin_change") ? (byte)255 : getByteOrNone(user.ExtendedParams, "galaxy_temp_code"),
                TimeSchedule = getByteOrNone(user.ExtendedParams, "galaxy_timer_schedule", 1),
                MenuLevel = SprUtils.GetMenuLevel(getString(user.ExtendedParams, "galaxy_menu_level")),
                Template = template,
                Duress = getBool(user.ExtendedParams, "galaxy_duress"),
                MenuChoice = getBool(user.ExtendedParams, "galaxy_menu_choice"),
                Dual = getBool(user.ExtendedParams, "galaxy_dual"),
                GroupChose = getBool(user.ExtendedParams, "galaxy_group_choice"),
                MenuOption = SprUtils.GetMenuOption(getString(user.ExtendedParams, "galaxy_menu_option")),
                Keypad = SprUtils.GetKeypad(getString(user.ExtendedParams, "galaxy_keypad")),
                DualFocus = getBool(user.ExtendedParams, "galaxy_dual_focus"),
                DualAccess = getBool(user.ExtendedParams, "galaxy_dual_access"),
                TagNumber = hasCard ? galaxyIntCard.ToString() : string.Empty,
                GroupsMask = groupMask
            };

            return true;
        }

        /// <summary>
        /// Вернуть значение логического параметра из его текстового представления
        /// </summary>
        /// <param name="prms"> Ассоциативный массив, содержащий необходимый параметр </param>
        /// <param name="name"> Название параметра </param>
        /// <returns> True или False </returns>
        private static bool getBool(IDictionary<string, string> prms, string name)
        {
            string str;
            if (!prms.TryGetValue(name, out str))
            {
                return false;
            }

            // Both "1" and "-1" count as true; anything else is false.
            return str == "1" || str == "-1";
        }

        /// <summary>
        /// Вернуть строковое значение параметра
        /// </summary>
        /// <param name="prms"> Ассоциативный массив, содержащий необходимый параметр </param>
        /// <param name="name"> Название параметра </param>
        /// <returns> Строковое значение, либо Empty </returns>
        private static string getString(IDictionary<string, string> prms, string name)
        {
            string str;
            if (!prms.TryGetValue(name, out str))
            {
                return string.Empty;
            }

            return str;
        }

        /// <summary>
        /// Вернуть байтовое значение параметра
        /// </summary>
        /// <param name="prms"> Ассоциативный массив, содержащий необходимый параметр </param>
        /// <param name="name"> Название параметра </param>
        /// <param name="decrement"> Вычесть из значения этот параметр, если результат будет положительным </param>
        /// <returns> Byte, либо NONE </returns>
        private static byte getByteOrNone(IDictionary<string, string> prms, string name, int? decrement = null)
        {
            byte ret;
            string str;
            if (!prms.TryGetValue(name, out str) || !byte.TryParse(str, out ret))
            {
                return NONE;
            }

            // A value below the decrement gives NONE instead of wrapping, e.g. 0 - 1 gives NONE
            // and 5 - 1 gives 4.
            if (decrement.HasValue && decrement.Value > ret)
            {
                return NONE;
            }

            return (byte)(ret - (decrement.HasValue ? decrement.Value : 0));
        }
    }
}

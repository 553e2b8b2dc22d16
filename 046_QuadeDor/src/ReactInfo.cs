namespace QuadeDor
{
    using System;
    using System.Linq;
    using System.Text;

    using DRAREREX.Misc;
    using JaldeRen;

    /// <summary>
    /// Характеристики действия на объекте Galaxy
    /// </summary>
    internal class ReactInfo
    {
        /// <summary>
        /// Подтверждено или нет выполнение действия.
        /// null если подтверждения на объекте не требуется
        /// </summary>
        internal bool? Confirmed { get; private set; }

        /// <summary>
        /// Исключительная информация
        /// </summary>
        internal string ExInfo { get; private set; }

        /// <summary>
        /// Описание действия
        /// </summary>
        internal string ReactDescription { get; private set; }

        /// <summary>
        /// Пользователь-инициатор
        /// </summary>
        internal User Operator { get; private set; }

        /// <summary>
        /// ID пользователя-инициатора
        /// </summary>
        internal string OperatorID { get; private set; }

        /// <summary>
        /// Пользователь, PIN-код которого использовался
        /// </summary>
        internal User PinCodeUser { get; private set; }

        /// <summary>
        /// Дополнитительная исключительная информация
        /// </summary>
        internal string CustomExInfo { get; set; }
        
        /// <summary>
        /// Конструктор
        /// </summary>
        private ReactInfo()
        {
        }

        /// <summary>
        /// Перевести характеристики реакции в строку
        /// </summary>
        /// <returns> Значение характеристик в строковом представлении </returns>
        public override string ToString()
        {
            // Result reads "description. operator[. PIN of user][. extra info]".
            var info = new StringBuilder(ReactDescription);
            // A missing or unknown operator ID is shown as the administrator.
            info.AppendFormat(". {0}", Operator != null ? Operator.Name : "(Administrator)");

            if (PinCodeUser != null)
            {
                info.AppendFormat(". PIN of {0}", PinCodeUser.Name);
            }

            // CustomExInfo, when set, takes the place of ExInfo in the text.
            if (!string.IsNullOrWhiteSpace(CustomExInfo))
            {
                info.AppendFormat(". {0}", CustomExInfo);
            }
            else if (!string.IsNullOrWhiteSpace(ExInfo))
            {
                info.AppendFormat(". {0}", ExInfo);
            }

            return info.ToString();
        }

        /// <summary>
        /// Создание класса из сообщения ядра
        /// </summary>
        /// <param name="message"> Сообщнение ядра </param>
        /// <param name="source"> Источник </param>
        /// <returns> Возвращает </returns>
        internal static ReactInfo Create(Msg message, GalaxyTreeBase source)
        {
            var reactInfo = new ReactInfo
            {
                OperatorID = string.Empty,
                PinCodeUser = null,
                ReactDescription = message.ContainsParam("react_description") ? message.GetParam("react_description") : "Unknown action"
            };

            // Operator stays null when the ID is blank or not among the loaded users.
            if (message.ContainsParam("operator"))
            {
                reactInfo.OperatorID = message.GetParam("operator");
                User operatorUser;

                if (!string.IsNullOrWhiteSpace(reactInfo.OperatorID) && SprParser.Get().IntellectUsers.TryGetValue(reactInfo.OperatorID, out operatorUser))
                {
                    reactInfo.Operator = operatorUser;
                }
            }

            // Any pin_confirmation value other than 1 means no check; Confirmed stays null.
            if (source.DrarerexParams.GetParamAsInt32("pin_confirmation") != 1)
            {
                reactInfo.Confirmed = null;
                return reactInfo;
            }

            reactInfo.Confirmed = true;

            if (source.DrarerexParams.GetParamAsInt32("pin_confirmation") == 1)
            {
                // PIN must be exactly six digits, e.g. "012345".
                var pin = message.GetParam("pin");
                if (string.IsNullOrWhiteSpace(pin) || pin.Length != 6 || pin.Any(c => !char.IsDigit(c)))
                {
                    reactInfo.ExInfo = "Action rejected. Bad PIN code.";
                    reactInfo.Confirmed = false;
                }

                // The user lookup runs even after a format failure; if it also fails, its message
                // replaces the format message.
                reactInfo.PinCodeUser = User.GetUserByPinCode(pin);
                if (reactInfo.PinCodeUser == null)
                {
                    reactInfo.ExInfo = "Action rejected. User with this PIN not exists.";
                    reactInfo.Confirmed = false;
                }
            }

            return reactInfo;
        }
    }
}

/*
 * Reads named parameters out of a Msg at two levels of strictness: required string values go
 * through getRequiredStringParam, which throws ArgumentException when the name is absent or its
 * value is blank, while optional ones return whatever GetParam yields. Integer and boolean values
 * are converted by Msg's own GetParamAsInt32 and GetParamAsBool. GetCredentials and
 * GetEventsEndPoint gather several parameters into one object. Every accessor except HasBisId
 * throws ArgumentNullException for a null message before reading anything.
 */
using DRAREREX.Misc;
using System;

namespace RalroFen
{
    /// <summary>
    /// Расширения для объекта типа Msg
    /// </summary>
    internal static class MsgParamsExtensions
    {
        #region Методы для именованных параметров

        /// <summary>
        /// Имя подключаемого компьютера
        /// </summary>
        internal static string GetObjectName(this Msg parms)
        {
            return getRequiredStringParam(parms, "name");
        }

        /// <summary>
        /// Глобальный идентификатор
        /// </summary>
        internal static Guid GetGuid(this Msg parms)
        {
            // The required check runs first, so a missing or blank "guid" raises
            // ArgumentException, and only non-empty text that is not a GUID reaches Guid.Parse,
            // which then throws FormatException.
            return Guid.Parse(getRequiredStringParam(parms, "guid"));
        }

        /// <summary>
        /// Проверяет, заполнен ли параметр "bis_id"
        /// </summary>
        internal static Boolean HasBisId(this Msg parms)
        {
            // Only checks that the value is non-blank; unlike GetBisId it makes no ContainsParam
            // call and no null check of its own on parms.
            return (!String.IsNullOrWhiteSpace(parms.GetParam("bis_id")));
        }

        /// <summary>
        /// Идентификатор в Бисе
        /// </summary>
        internal static string GetBisId(this Msg parms)
        {
            return getRequiredStringParam(parms, "bis_id");
        }

        /// <summary>
        /// Тип объекта в Бисе.
        /// </summary>
        internal static string GetBisType(this Msg parms)
        {
            return getRequiredStringParam(parms, "bis_type");
        }

        /// <summary>
        /// Имя объекта для создания в Бисе. Используется только при создании объекта.
        /// </summary>
        internal static string GetBisName(this Msg parms)
        {
            // Optional: there is no presence or blank check, so the caller gets GetParam's result
            // as is and must handle an empty value.
            return getOptionalStringParam(parms, "bis_name");
        }

        /// <summary>
        /// Название поля с GUID
        /// </summary>
        internal static string GetGuidFieldName(this Msg parms)
        {
            return getOptionalStringParam(parms, "bis_user_guid_field");
        }

        /// <summary>
        /// Идентификатор MAC
        /// </summary>
        internal static string GetMacId(this Msg parms)
        {
            return getOptionalStringParam(parms, "mac_id");
        }

        /// <summary>
        /// Идентификатор подразделения
        /// </summary>
        internal static string GetDepartmentId(this Msg parms)
        {
            return getOptionalStringParam(parms, "department_id");
        }

        /// <summary>
        /// Уровень опасности, назначаемый пользователю
        /// </summary>
        internal static int GetThreatLevel(this Msg parms)
        {
            if (parms == null)
            {
                throw new ArgumentNullException(nameof(parms));
            }

            // Conversion, and the handling of a missing or non-numeric THREAT_LEVEL, are left to
            // GetParamAsInt32.
            return parms.GetParamAsInt32("THREAT_LEVEL");
        }

        /// <summary>
        /// Признак расширенного времени доступа
        /// </summary>
        internal static bool IsExtendedOpenTime(this Msg parms)
        {
            if (parms == null)
            {
                throw new ArgumentNullException(nameof(parms));
            }

            return parms.GetParamAsBool("EXTENDED_OPENING_TIME");
        }

        /// <summary>
        /// Признак успешного предоставления доступа
        /// </summary>
        internal static bool IsGrant(this Msg parms)
        {
            if (parms == null)
            {
                throw new ArgumentNullException(nameof(parms));
            }

            return parms.GetParamAsBool("GRANT");
        }

        /// <summary>
        /// Локальный идентификатор карточки
        /// </summary>
        internal static string GetCardId(this Msg parms)
        {
            return getOptionalStringParam(parms, "BIS_CARD_ID");
        }

        /// <summary>
        /// Локальный идентификатор персоны
        /// </summary>
        internal static string GetPersonId(this Msg parms)
        {
            return getOptionalStringParam(parms, "BIS_PERSON_ID");
        }

        #endregion

        #region Help methods

        public static Credentials GetCredentials(this Msg msg)
        {
            if (msg == null)
            {
                throw new ArgumentNullException(nameof(msg));
            }

            var creds = new Credentials();

            // The three values are copied without the required check, so any of them may come back
            // empty and callers must validate the credentials.
            creds.Computer = msg.GetParam("computer");
            creds.Username = msg.GetParam("username");
            creds.Password = msg.GetParam("password");

            return creds;
        }

        public static EventsEndPoint GetEventsEndPoint(this Msg msg)
        {
            if (msg == null)
            {
                throw new ArgumentNullException(nameof(msg));
            }

            var endp = new EventsEndPoint();

            endp.Host = msg.GetParam("event_host");
            // The port goes through GetParamAsInt32, while the host is taken as raw text without
            // validation.
            endp.Port = msg.GetParamAsInt32("event_port");

            return endp;
        }

        #endregion

        /// <summary>
        /// Distinguishes two failures with different messages: a name absent from the message gives
        /// "No x parameter", while a present but null or whitespace value gives "Parameter x is not
        /// set". For example, name set to "  " ends in the second. Both report parms as the
        /// faulting argument.
        /// </summary>
        private static string getRequiredStringParam(Msg parms, string parmName)
        {
            if(parms == null)
            {
                throw new ArgumentNullException(nameof(parms));
            }

            if (!parms.ContainsParam(parmName))
            {
                throw new ArgumentException(String.Format("No {0} parameter", parmName), nameof(parms));
            }
            var result = parms.GetParam(parmName);

            if (String.IsNullOrWhiteSpace(result))
            {
                throw new ArgumentException(String.Format("Parameter {0} is not set", parmName), nameof(parms));
            }

            return result;
        }

        private static string getOptionalStringParam(Msg parms, string parmName)
        {
            if (parms == null)
            {
                throw new ArgumentNullException(nameof(parms));
            }

            // Unlike the required helper, this one rejects a null parameter name explicitly.
            if (parmName == null)
            {
                throw new ArgumentNullException(nameof(parmName));
            }

            return parms.GetParam(parmName);
        }
    }
}

/*
 * Represents a working-time document type, either exculpatory or overtime, with an export code, a
 * digit code, a description and a flag for adding to worktime. It is built from a 10-value
 * database row, from a server message, or through Create; Update rewrites it in place from a
 * message. GetDatabaseParams writes the fields under the same parameter names that Parse(Msg) and
 * Update read, so a saved document reads back the same way. The core type is always "DOCUMENT".
 */
using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.StorageObjects
{
    /// <summary>
    /// Документ рабочего времени
    /// </summary>
    internal class WTDocument : StorageObject, ICloneable
    {
        /// <summary>
        /// Разобрать документ из последовательности строк, полученной из БД
        /// </summary>
        internal static WTDocument Parse(List<string> values)
        {
            WTDocument result = null;
            // Row layout: [0] id, [2] name, [3] flags, [4] guid, [5] digit code, [6] description,
            // [7] export code, [8] doc type, [9] add-to-worktime; [1] is not read. Any count other
            // than 10 yields null.
            if (values.Count == 10)
            {
                // In a row the type is the text "1" for Exculpatory and anything else for
                // Overtime, while the message path casts the integer type_doc_id straight to the
                // enum.
                var docType = values[8] == "1" ? WTDocumentTypes.Exculpatory : WTDocumentTypes.Overtime;
                result = new WTDocument(
                    values[0],
                    values[2],
                    values[6],
                    docType,
                    CoreUtils.ParseInt(values[9], 0) == 1,
                    values[7],
                    CoreUtils.ParseInt(values[5], 0),
                    CoreUtils.ParseGuid(values[4]), 
                    CoreUtils.ParseInt(values[3], 0));
            }
            return result;
        }

        /// <summary>
        /// Разобрать документ из сообщения, полученного с сервера
        /// </summary>
        internal static WTDocument Parse(Msg message, Storage storage)
        {
            // type_doc_value equal to 1 sets AddToWorktime; any other value leaves it false.
            return new WTDocument(
                message.GetParam("objid"),
                message.GetParam("name"),
                message.GetParam("name_desc"),
                (WTDocumentTypes)message.GetParamAsInt32("type_doc_id"),
                message.GetParamAsInt32("type_doc_value") == 1,
                message.GetParam("name_short"),
                message.GetParamAsInt32("code_doc"),
                CoreUtils.GetGuidFromMessage(message, "guid"),
                message.GetParamAsInt32("flags"));
        }

        /// <summary>
        /// Обновить документ
        /// </summary>
        internal override void Update(Msg updatedParams, Storage storage)
        {
            // The base update runs first, then the document's own fields are overwritten from the
            // same message.
            base.Update(updatedParams, storage);
            Description = updatedParams.GetParam("name_desc");
            DocType = (WTDocumentTypes)updatedParams.GetParamAsInt32("type_doc_id");
            DigitCode = updatedParams.GetParamAsInt32("code_doc");
            Code = updatedParams.GetParam("name_short");
            AddToWorktime = updatedParams.GetParamAsInt32("type_doc_value") == 1;
        }

        /// <summary>
        /// Получить параметры, необходимые для сохранения объекта в БД
        /// </summary>
        internal override Dictionary<string, object> GetDatabaseParams()
        {
            // AddToWorktime is stored as 1 or 0 to match how type_doc_value is read, and the Guid
            // is written in braces ("B").
            return new Dictionary<string, object>
            {
                {"guid", CoreGuid.ToString("B")},
                {"code_doc", DigitCode},
                {"name_desc", Description},
                {"name_short", Code},
                {"type_doc_id", (int)DocType},
                {"type_doc_value", AddToWorktime ? 1 : 0},
                {"name", Name},
                {"flags", CoreFlags}
            };
        }

        /// <summary>
        /// Creates an unsaved document with no id, empty description and code, digit code 0,
        /// AddToWorktime false, flags 0 and a fresh Guid.
        /// </summary>
        internal static WTDocument Create(string name, WTDocumentTypes docType)
        {
            return new WTDocument(string.Empty, name, string.Empty, docType, false, string.Empty, 0, Guid.NewGuid());
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        private WTDocument(string coreId, string name, string description, WTDocumentTypes docType, bool addToWortime, string code, int digitCode, Guid guid, int flags = 0)
            : base("DOCUMENT", coreId, guid, Resources.WTDocumentCaption)
        {
            Name = name;
            Description = description;
            DocType = docType;
            AddToWorktime = addToWortime;
            Code = code;
            DigitCode = digitCode;
            CoreFlags = flags;
        }

        /// <summary>
        /// Код для экспорта
        /// </summary>
        internal string Code { get; set; }

        /// <summary>
        /// Цифровой код
        /// </summary>
        internal int DigitCode { get; set; }

        /// <summary>
        /// Добавить в РВ
        /// </summary>
        internal bool AddToWorktime { get; set; }

        /// <summary>
        /// Описание
        /// </summary>
        internal string Description { get; set; }

        /// <summary>
        /// Тип документа
        /// </summary> 
        internal WTDocumentTypes DocType { get; set; }

        internal string GetDocTypeName()
        {
            return GetDocTypeName(DocType);
        }

        /// <summary>
        /// Maps a type to its resource caption; any value other than the two known types gives an
        /// empty string.
        /// </summary>
        internal static string GetDocTypeName(WTDocumentTypes docType)
        {
            switch (docType)
            {
                case WTDocumentTypes.Exculpatory:
                    return Resources.WTDocumentExcCaption;
                case WTDocumentTypes.Overtime:
                    return Resources.WTDocumentOvrCaption;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Every document counts as accessible, whoever the user is.
        /// </summary>
        internal override bool IsAccessibleForUser()
        {
            return true;
        }

        /// <summary>
        /// Extends the base list with captions for Code and then Description when either contains
        /// restricted characters.
        /// </summary>
        internal override List<string> GetOptionsWithRestrictionCharacters()
        {
            var res = base.GetOptionsWithRestrictionCharacters();
            if (Code.HasRestrictedCharacrters())
            {
                res.Add(Resources.WTDocCode);
            }
            if (Description.HasRestrictedCharacrters())
            {
                res.Add(Resources.WTCommonDescr);
            }
            return res;
        }

        /// <summary>
        /// Копия объекта
        /// </summary>
        public object Clone()
        {
            // The clone keeps CoreId and CoreGuid, so it stands for the same server object as the
            // source.
            return new WTDocument(CoreId, Name, Description, DocType, AddToWorktime, Code, DigitCode, CoreGuid, CoreFlags);
        }
    }
}

/*
 * Ties a WTDocument to a period (begin, end, creation date and an optional duration) with a number
 * and a note. Links arrive from the server as indexed parameter sets "DOCUMENT.<field>.<i>" plus a
 * count, or one per database row through TryParse, which also hands back the owning person id.
 * GetDatabaseParams writes the same indexed keys for one position, and GetDatabaseCountParams
 * names the matching count keys. All fields are readonly, so a change means building a new link.
 * Equals and GetHashCode both cover all eight fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;

namespace QuadeDor.StorageObjects
{
    /// <summary>
    /// Связка документ-дата
    /// </summary>
    internal class WTDocumentLink : ICloneable
    {
        /// <summary>
        /// Номер документа
        /// </summary>
        internal readonly string Number;

        /// <summary>
        /// Документ
        /// </summary>
        internal readonly WTDocument Document;

        /// <summary>
        /// Идентификатор привязки
        /// </summary>
        internal readonly Guid CoreGuid;

        /// <summary>
        /// Начало действия документа
        /// </summary>
        internal readonly DateTime DateBegin;

        /// <summary>
        /// Окончание действия документа
        /// </summary>
        internal readonly DateTime DateEnd;

        /// <summary>
        /// Дата создания
        /// </summary>
        internal readonly DateTime DateCreate;

        /// <summary>
        /// Фактическое время
        /// </summary>
        internal readonly DateTime? Duration;

        /// <summary>
        /// Заметка
        /// </summary>
        internal readonly string Note;

        /// <summary>
        /// Default link: begins now, ends one day later, created now, no duration, number "1",
        /// empty note. DateTime.Now is read three times, so begin and creation may differ by a few
        /// ticks.
        /// </summary>
        internal static WTDocumentLink Create(WTDocument document)
        {
            return new WTDocumentLink(document, DateTime.Now, DateTime.Now.AddDays(1), DateTime.Now, Guid.NewGuid(), null, "1", string.Empty);
        }

        internal WTDocumentLink(WTDocument document, DateTime dateBegin, DateTime dateEnd, DateTime dateCreate, Guid guid, DateTime? duration, string number, string note)
        {
            Document = document;
            DateBegin = dateBegin;
            DateEnd = dateEnd;
            DateCreate = dateCreate;
            CoreGuid = guid;
            Duration = duration;
            Number = number;
            Note = note;
        }

        public override int GetHashCode()
        {
            // A missing Duration contributes the fixed value 777000 to the XOR in place of a date
            // hash.
            var duration = Duration.HasValue ? Duration.Value.GetHashCode() : 777000;
            return Document.GetHashCode() ^ DateBegin.GetHashCode() ^ DateEnd.GetHashCode() ^ DateCreate.GetHashCode() ^ CoreGuid.GetHashCode() ^ duration ^ Number.GetHashCode() ^ Note.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is WTDocumentLink))
            {
                return false;
            }
            var link = obj as WTDocumentLink;
            // Equals compares the same eight fields that GetHashCode combines, so equal links hash
            // alike.
            return Document == link.Document && DateBegin == link.DateBegin && DateEnd == link.DateEnd && DateCreate == link.DateCreate && CoreGuid == link.CoreGuid && Duration == link.Duration && Number == link.Number && Note == link.Note;
        }

        /// <summary>
        /// Разобрать из сообщения, полученного с сервера
        /// </summary>
        internal static List<WTDocumentLink> Parse(Msg message, IEnumerable<WTDocument> allDocuments)
        {
            var result = new List<WTDocumentLink>();
            // The count comes from doc_id.count; for example, a count of 2 reads doc_id.0 and
            // doc_id.1 with their sibling fields.
            var count = message.GetParamAsInt32("DOCUMENT.doc_id.count");
            for(var i = 0; i < count; ++i)
            {
                var docId = message.GetParam(string.Format("DOCUMENT.doc_id.{0}", i));
                var document = allDocuments.FirstOrDefault(s => s.CoreId == docId);
                // Indexes whose doc id matches no known document are skipped, so the result can be
                // shorter than the count.
                if (document != null)
                {
                    // A fresh Guid is used unless the message has a parsable guid for this index.
                    var guid = Guid.NewGuid();

                    var paramGuid = message.GetParam(string.Format("DOCUMENT.guid.{0}", i));
                    Guid tempGuid;

                    if (!string.IsNullOrEmpty(paramGuid) && Guid.TryParse(paramGuid, out tempGuid))
                    {
                        guid = tempGuid;
                    }

                    // A duration that ParseDate returns as DateTime.MinValue is treated as absent
                    // (null); the begin, end and creation dates get no such check.
                    var duration =
                        CoreUtils.ParseDate(message.GetParam(string.Format("DOCUMENT.duration.{0}", i)), false);

                    result.Add(new WTDocumentLink(
                        document,
                        CoreUtils.ParseDate(message.GetParam(string.Format("DOCUMENT.date_begin.{0}", i)), false),
                        CoreUtils.ParseDate(message.GetParam(string.Format("DOCUMENT.date_end.{0}", i)), false),
                        CoreUtils.ParseDate(message.GetParam(string.Format("DOCUMENT.date_create.{0}", i)), false),
                        guid,
                        duration == DateTime.MinValue ? (DateTime?) null : duration,
                        message.GetParam(string.Format("DOCUMENT.doc_num.{0}", i)),
                        message.GetParam(string.Format("DOCUMENT.note.{0}", i))));
                }
            }
            return result;
        }

        /// <summary>
        /// Row layout: [0] person id, [1] begin, [2] creation, [3] end, [4] doc id, [5] number, [6]
        /// duration, [7] guid, [8] note; [9] is not read. personId is set whenever there are 10
        /// values, even when the document is unknown and the method returns false.
        /// </summary>
        internal static bool TryParse(List<string> values, IEnumerable<WTDocument> allDocuments, out WTDocumentLink result, out string personId)
        {
            result = null;
            personId = null;
            if (values.Count == 10)
            {
                personId = values[0];
                var document = allDocuments.FirstOrDefault(s => s.CoreId == values[4]);
                DateTime? duration;
                // An empty duration column becomes null; otherwise it is parsed.
                if (!string.IsNullOrEmpty(values[6]))
                    duration = CoreUtils.ParseDate(values[6], false);
                else
                    duration = null;

                if (document != null)
                {
                    result = new WTDocumentLink(
                        document,
                        CoreUtils.ParseDate(values[1], false),
                        CoreUtils.ParseDate(values[3], false),
                        CoreUtils.ParseDate(values[2], false),
                        CoreUtils.ParseGuid(values[7]),
                        duration,
                        values[5],
                        values[8]);
                }
            }
            return result != null;
        }

        /// <summary>
        /// Yields eight key/value pairs for the given position, with dates in
        /// CORE_DATE_TIME_DB_FORMAT. A missing duration is written as an empty string, which
        /// TryParse reads back as null. The Guid uses the default format without braces.
        /// </summary>
        internal IEnumerable<KeyValuePair<string, object>> GetDatabaseParams(int index)
        {
            yield return new KeyValuePair<string, object>(string.Format("DOCUMENT.doc_id.{0}", index), Document.CoreId);
            yield return new KeyValuePair<string, object>(string.Format("DOCUMENT.date_begin.{0}", index), DateBegin.ToString(CoreUtils.CORE_DATE_TIME_DB_FORMAT));
            yield return new KeyValuePair<string, object>(string.Format("DOCUMENT.date_create.{0}", index), DateCreate.ToString(CoreUtils.CORE_DATE_TIME_DB_FORMAT));
            yield return new KeyValuePair<string, object>(string.Format("DOCUMENT.date_end.{0}", index), DateEnd.ToString(CoreUtils.CORE_DATE_TIME_DB_FORMAT));
            yield return new KeyValuePair<string, object>(string.Format("DOCUMENT.guid.{0}", index), CoreGuid.ToString());
            yield return new KeyValuePair<string, object>(string.Format("DOCUMENT.doc_num.{0}", index), Number);
            yield return new KeyValuePair<string, object>(string.Format("DOCUMENT.duration.{0}", index), Duration != null && Duration.Value != null ? Duration.Value.ToString(CoreUtils.CORE_DATE_TIME_DB_FORMAT) : string.Empty);
            yield return new KeyValuePair<string, object>(string.Format("DOCUMENT.note.{0}", index), Note);
        }

        /// <summary>
        /// The count keys follow the same field order as GetDatabaseParams.
        /// </summary>
        internal static IEnumerable<string> GetDatabaseCountParams()
        {
            yield return "DOCUMENT.doc_id.count";
            yield return "DOCUMENT.date_begin.count";
            yield return "DOCUMENT.date_create.count";
            yield return "DOCUMENT.date_end.count";
            yield return "DOCUMENT.guid.count";
            yield return "DOCUMENT.doc_num.count";
            yield return "DOCUMENT.duration.count";
            yield return "DOCUMENT.note.count";
        }

        public object Clone()
        {
            // The clone shares the same Document instance.
            return new WTDocumentLink(Document, DateBegin, DateEnd, DateCreate, CoreGuid, Duration, Number, Note);
        }
    }
}

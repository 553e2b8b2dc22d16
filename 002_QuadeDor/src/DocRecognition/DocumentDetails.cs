/*
 * Turns recognized items into person fields. A subclass supplies the ids of its name, surname,
 * photo and signature items plus a createCustomFields override. CreateFields then adds the two
 * name fields and appends the custom ones. The helpers look items up by Id in a list captured once
 * at construction and add a field only when a usable value exists.
 */
using QuadeDor;
using QuadeDor.GUI;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DocRecognition
{
    abstract class DocumentDetails
    {
        readonly IReadOnlyList<IRecogItem> _recognizedItems;
        protected abstract List<PersonField> createCustomFields();
        internal Image Photo { get { return exractImage(_recognizedItems, photoFieldId); } }
        internal Image Signature { get { return exractImage(_recognizedItems, signatureFieldid); } }
        protected virtual string surnameFieldId { get { return string.Empty; } }
        protected virtual string nameFieldId { get { return string.Empty; } }
        protected virtual string photoFieldId { get { return string.Empty; } }
        protected virtual string signatureFieldid { get { return string.Empty; } }
        protected void injectField(string dbName, string fieldId, ref List<PersonField> list)
        {
            // The first item with the id wins. A missing item or an empty corrected value adds
            // nothing, and the item's status is not checked here.
            var itm = _recognizedItems.FirstOrDefault(f => f.Id == fieldId);
            if (itm != null && !string.IsNullOrEmpty(itm.CorrectedValue))
                list.Add(new PersonField(new CustomFieldDescriptor(dbName, string.Empty, FieldDBTypes.String, null), itm.CorrectedValue));
        }
        protected void injectCommentField(ref List<PersonField> list, params string[] fieldIds)
        {
            // Keeps the order of fieldIds and skips missing, empty or Error items. Fields named
            // Sex and Date with values M and 1.1.2000 give "Sex: M" and "Date: 1.1.2000" joined by
            // a carriage return.
            var val = string.Join("\r",
                fieldIds.Select(fid => _recognizedItems.FirstOrDefault(f => f.Id == fid))
                .Where(v => v != null && !string.IsNullOrEmpty(v.CorrectedValue) && v.Status != RecogStatus.Error)
                .Select(v => string.Format("{0}: {1}", v.FieldName, v.CorrectedValue)));
            // When every listed field was skipped, no comment field is added at all.
            if (!string.IsNullOrEmpty(val))
                list.Add(new PersonField(new CustomFieldDescriptor("comment", string.Empty, FieldDBTypes.String, null), val));
        }
        protected void injectCommentFieldExcept(ref List<PersonField> list, params string[] exceptFieldIds)
        {
            // Takes all items instead of a named list. It drops ids ending in 2 or _EX, the
            // excepted ids, and empty or Error values, using the same label format.
            var val = string.Join("\r",
                _recognizedItems.Where(f => !f.Id.EndsWith("2") //есть дублирующие поля формирующиеся из других полей
                    && !f.Id.EndsWith("_EX")
                    && !exceptFieldIds.Contains(f.Id)
                    && !string.IsNullOrEmpty(f.CorrectedValue) && f.Status != RecogStatus.Error)
                .Select(v => string.Format("{0}: {1}", v.FieldName, v.CorrectedValue)));
            if (!string.IsNullOrEmpty(val))
                list.Add(new PersonField(new CustomFieldDescriptor("comment", string.Empty, FieldDBTypes.String, null), val));
        }
        /// <summary>
        /// Returns null when the subclass gives no id or when no item carries that id.
        /// </summary>
        static Image exractImage(IEnumerable<IRecogItem> items, string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName))
                return null;
            var image = items.FirstOrDefault(f => f.Id == fieldName);
            if (image != null) return image.Image;
            return null;
        }
        protected DocumentDetails(IEnumerable<IRecogItem> items)
        {
            // ToList takes a snapshot, so later changes to the source sequence do not affect
            // lookups.
            _recognizedItems = items.ToList();
        }
        protected IRecogItem getItem(string id)
        {
            return _recognizedItems.FirstOrDefault(f => f.Id == id);
        }
        internal List<PersonField> CreateFields()
        {
            var result = new List<PersonField>();
            injectField("name", surnameFieldId, ref result);
            injectField("surname", nameFieldId, ref result);
            result.AddRange(createCustomFields());
            return result;
        }
    }
}

/*
 * Maps driver's-licence fields to person fields: a patronymic, a comment holding the bare DR_Date
 * value, and a drivers_licence value built from series and number. Photo and signature come from
 * the items with ids photo and signature.
 */
using QuadeDor;
using QuadeDor.GUI;
using System.Collections.Generic;

namespace DocRecognition.Scanify
{
    class RusDriversLicDetails : DocumentDetails
    {
        protected override string nameFieldId { get { return "DR_Name"; } }
        protected override string surnameFieldId { get { return "DR_SurName"; } }
        protected override string photoFieldId { get { return "photo"; } }
        protected override string signatureFieldid { get { return "signature"; } }
        internal RusDriversLicDetails(IEnumerable<IRecogItem> fields)
            : base(fields) { }
        protected override List<PersonField> createCustomFields()
        {
            var res = new List<PersonField>();
            injectField("patronymic", "DR_SecName", ref res);
            // injectField stores the raw value without the "FieldName: " label that
            // injectCommentField adds.
            injectField("comment", "DR_Date", ref res);
            var ser = getItem("DR_Ser");
            var num = getItem("DR_Num");
            // Both parts must exist and must not have Error status; emptiness is not checked.
            // Series AB and number 123 give "AB 123".
            if (ser != null && ser.Status != RecogStatus.Error && num != null && num.Status != RecogStatus.Error)
                res.Add(new PersonField(new CustomFieldDescriptor("drivers_licence", string.Empty, FieldDBTypes.String, null),
                    string.Format("{0} {1}", ser.CorrectedValue, num.CorrectedValue)));
            return res;
        }
    }
}

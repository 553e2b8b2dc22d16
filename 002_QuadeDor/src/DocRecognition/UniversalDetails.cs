/*
 * Maps the SDK engines' generic field ids to person fields, then gathers every other usable field
 * into one comment.
 */
using QuadeDor;
using QuadeDor.GUI;
using System;
using System.Collections.Generic;

namespace DocRecognition
{
    class UniversalDetails : DocumentDetails
    {
        protected override string nameFieldId { get { return "FirstName"; } }
        protected override string surnameFieldId { get { return "LastName"; } }
        protected override string photoFieldId { get { return "Photo"; } }
        protected override string signatureFieldid { get { return "Signature"; } }
        public UniversalDetails(IEnumerable<IRecogItem> fields)
            : base(fields) { }
        protected override List<PersonField> createCustomFields()
        {
            var res = new List<PersonField>();
            injectField("patronymic", "MiddleName", ref res);
            injectField("visit_birthplace", "PlaceOfBirth", ref res);
            var num = getItem("Number");
            var ser = getItem("Series");
            // Number decides the case. With Series present the value is series, space, number, so
            // 4510 and 123456 give "4510 123456"; without Series it is the number alone. Status is
            // not checked here.
            if (num != null)
                res.Add(new PersonField(new CustomFieldDescriptor("passport", string.Empty, FieldDBTypes.String, null), ser == null ? num.CorrectedValue : string.Format("{0} {1}", ser.CorrectedValue, num.CorrectedValue)));
            else
            {
                // Only when Number is absent does the 2-suffixed pair supply the passport value.
                num = getItem("Number2");
                ser = getItem("Series2");
                if (num != null)
                    res.Add(new PersonField(new CustomFieldDescriptor("passport", string.Empty, FieldDBTypes.String, null), ser == null ? num.CorrectedValue : string.Format("{0} {1}", ser.CorrectedValue, num.CorrectedValue)));
            }
            // The excepted ids are the ones already mapped, plus FullImage. The base also drops
            // ids ending in 2 or _EX, so Number2 and Series2 never reach the comment.
            injectCommentFieldExcept(ref res, "FirstName", "LastName", "MiddleName", "Photo", "Signature", 
                "Number", "Series",
                "PlaceOfBirth", "FullImage");
            return res;
        }
    }
}

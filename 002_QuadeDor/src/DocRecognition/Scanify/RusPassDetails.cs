/*
 * Maps passport fields to person fields: patronymic, birthplace, a passport value from series and
 * number, and a labelled comment from PP_Kem, PP_Date, PP_Podr and PP_Sex.
 */
using QuadeDor;
using QuadeDor.GUI;
using System.Collections.Generic;

namespace DocRecognition.Scanify
{
    internal class RusPassDetails : DocumentDetails
    {
        protected override string nameFieldId { get { return "PP_Name"; } }
        protected override string surnameFieldId { get { return "PP_SurName"; } }
        protected override string photoFieldId { get { return "photo"; } }
        protected override string signatureFieldid { get { return "signature"; } }
        internal RusPassDetails(IEnumerable<IRecogItem> fields)
            : base(fields) { }
        protected override List<PersonField> createCustomFields()
        {
            var res = new List<PersonField>();
            injectField("patronymic", "PP_SecName", ref res);
            injectField("visit_birthplace", "PP_BirthPlace", ref res);
            // Reads the 2-suffixed series and number items rather than the plain ones. Both must
            // be present and must not have Error status, and they are joined with a space: 4510
            // and 123456 give "4510 123456".
            var num = getItem("PP_Num2");
            var ser = getItem("PP_Ser2");
            if (ser != null && ser.Status != RecogStatus.Error && num != null && num.Status != RecogStatus.Error)
                res.Add(new PersonField(new CustomFieldDescriptor("passport", string.Empty, FieldDBTypes.String, null), 
                    string.Format("{0} {1}", ser.CorrectedValue, num.CorrectedValue)));
            injectCommentField(ref res, "PP_Kem", "PP_Date", "PP_Podr", "PP_Sex");
            return res;
        }
    }
}

/*
 * Maps travel-passport fields to person fields. Names and the passport value come from the
 * 2-suffixed ids, the photo from IN_FOTO and the signature from IN_SIGN, and a labelled comment is
 * built from birth date, expiry date and sex.
 */
using QuadeDor;
using QuadeDor.GUI;
using System.Collections.Generic;

namespace DocRecognition.Scanify
{
    class RusTravelPassDetails : DocumentDetails
    {
        protected override string nameFieldId { get { return "IN_Name2"; } }
        protected override string surnameFieldId { get { return "IN_SurName2"; } }
        protected override string photoFieldId { get { return "IN_FOTO"; } }
        protected override string signatureFieldid { get { return "IN_SIGN"; } }
        internal RusTravelPassDetails(IEnumerable<IRecogItem> fields)
            : base(fields) { }
        protected override List<PersonField> createCustomFields()
        {
            var res = new List<PersonField>();
            injectField("passport", "IN_SerNum2", ref res);
            injectCommentField(ref res, "IN_BirthDate", "IN_ExpiryDate", "IN_Sex");
            return res;
        }
    }
}

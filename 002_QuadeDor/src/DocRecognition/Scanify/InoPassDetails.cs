/*
 * Maps the IN_ fields of a foreign passport to person fields. The passport value comes from
 * IN_SerNum, and a labelled comment is built from birth date, expiry, IN_CNT, IN_KOD and sex. With
 * no signature id, Signature stays null.
 */
using QuadeDor;
using QuadeDor.GUI;
using System.Collections.Generic;

namespace DocRecognition.Scanify
{
    internal class InoPassDetails : DocumentDetails
    {
        protected override string nameFieldId { get { return "IN_Name"; } }
        protected override string surnameFieldId { get { return "IN_SurName"; } }
        protected override string photoFieldId { get { return "IN_FOTO"; } }
        protected override string signatureFieldid { get { return string.Empty; } }
        internal InoPassDetails(IEnumerable<IRecogItem> fields)
            : base(fields) { }
        protected override List<PersonField> createCustomFields()
        {
            var res = new List<PersonField>();
            injectField("passport", "IN_SerNum", ref res);
            injectCommentField(ref res, "IN_BirthDate", "IN_Expiry", "IN_CNT", "IN_KOD", "IN_Sex");
            return res;
        }
    }
}

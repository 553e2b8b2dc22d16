/*
 * Tree node for a secure I/O unit that only stores the integer "_id" parameter, read at init and
 * on every parameter change; SupremaOutput uses it to pick SecureIO0 to SecureIO3.
 */
using DRAREREX.Misc;
using QuadeDor.suprema_run.SDK.BioStar1.API;
using JaldeRen;
using JaldeRen.Extensions;

namespace QuadeDor.suprema_run.Devices
{
    class SupremaSecureIO : TreeBase
    {
        internal int Id { get; private set; }

        internal SupremaSecureIO(DRAREREX.Misc.Msg message) : base(message) { }

        protected override void onInit(Msg message)
        {
            setParams(message);
        }
        protected override void onSetParams(Msg oldParams)
        {
            setParams(DrarerexParams);
        }

        private void setParams(Msg msg)
        {
            Id = msg.GetParamAsInt32("_id");
        }
    }    
}

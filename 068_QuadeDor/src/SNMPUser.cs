/*
 * Exposes a user's name and engine id; each access reads "user_name" or "engine_id" afresh through
 * DrarerexParams.
 */
using DRAREREX.Misc;

namespace QuadeDor
{
    class SNMPUser : SNMPTreeBase
    {
        internal string Name { get { return DrarerexParams.GetParam("user_name"); } }
        internal string EngineId { get { return DrarerexParams.GetParam("engine_id"); } }
        internal SNMPUser(Msg prms)
            : base(prms)
        {
        }
    }
}

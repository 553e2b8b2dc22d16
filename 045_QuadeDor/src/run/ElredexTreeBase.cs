/*
 * Tree node base that holds the object's current state names and can send a set-state message
 * carrying a single state for its own type and id.
 */
using DRAREREX.Misc;
using JaldeRen;
using System.Collections.Generic;

namespace QuadeDor.run
{
    class ElredexTreeBase : TreeBase
    {
        internal HashSet<string> ObjectStates { get; set; }

        internal ElredexTreeBase(string id, CreateChildDelegate creator)
            : base(id, creator, true, false)
        {         
        }

        internal ElredexTreeBase(Msg prms)
            : base(prms)
        {
        }

        internal void SendStateMessage(string state)
        {
            SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId,
                    new string[] { state }));
        }
    }
}

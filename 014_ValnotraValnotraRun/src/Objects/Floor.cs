using DRAREREX.Misc;
using SharpHandlers;

namespace Valnotra.ValnotraRun.Objects
{
    /// <summary>
    /// A floor of an elevator (VALNOTRA_FLOOR); its "_number" is the floor number an access level
    /// grants.
    /// </summary>
    class Floor : BaseObject
    {
        internal Floor(Msg parameters, IMessageSender eventSender)
            : base(parameters, eventSender)
        {
        }
    }
}

/*
 * Holds a controller module's tamper, power and link state plus its access points. It sends a
 * set-state event whenever UpdateState is given values that differ from the stored ones.
 */
using DRAREREX.Misc;
using SharpHandlers;
using System.Collections.Generic;
using JaldeRen;

namespace Valnotra.ValnotraRun.Objects
{
    class Module : BaseObject
    {
        internal Module(Msg parameters, IMessageSender eventSender)
            : base(parameters, eventSender)
        {
            Children = new List<Acp>();
            // Passing the current, still false, flags means this sends an event only if UNKNOWN
            // differs from the enum's default value.
            UpdateState(ModuleState.UNKNOWN, Tamper, Power);
        }

        internal bool Tamper { get; private set; }

        internal bool Power { get; private set; }

        internal ModuleState Link { get; private set; }

        internal List<Acp> Children { get; private set; }

        internal void UpdateState(ModuleState link, bool tamper, bool power)
        {
            if (Tamper == tamper && Power == power && Link == link)
            {
                return;
            }

            Tamper = tamper;
            Power = power;
            Link = link;
            // Flags come first and the link comes last, e.g. tamper set, power clear and link
            // UNKNOWN give [TAMPER, UNKNOWN].
            List<string> states = new List<string>();
            if (Tamper)
            {
                states.Add("TAMPER");
            }
            if (Power)
            {
                states.Add("POWER");
            }
            states.Add(Link.ToString());
            sendEvent(CoreMessageHelper.GetSetStateMessage(IntellectType, IntellectId, states.ToArray()));
        }
    }
}

/*
 * Receives state change reports as an action, a description and optional named parameters.
 */
using System.Collections.Generic;

namespace Zenbebex.SPC.run.Contracts.States
{
    internal interface IStateChangeHandler
    {
        void Notify(string action, string description, Dictionary<string, object> param = null);
    }
}

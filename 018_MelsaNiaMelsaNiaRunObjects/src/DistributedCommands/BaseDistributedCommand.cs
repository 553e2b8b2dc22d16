/*
 * Base for distributed commands: each has a description and a set of target controller ids without
 * duplicates.
 */
using System.Collections.Generic;

namespace MelsaNia.MelsaNiaRun.Objects.DistributedCommands
{
    abstract class BaseDistributedCommand
    {
        internal abstract string GetNiceDescription();
        internal readonly HashSet<string> RelatedControllersIds = new HashSet<string>();
    }
}

/*
 * Event data carrying a list of error messages and a flag saying whether there are changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExtensionLib
{
    internal class OverallStatusEventArgs : EventArgs
    {
        internal readonly IReadOnlyList<string> Errors;
        internal readonly bool HasChanges;

        internal OverallStatusEventArgs(IEnumerable<string> errors, bool hasChanges)
        {
            // ToList copies the sequence, so later changes to the caller's collection don't show
            // here; a null sequence throws.
            Errors     = errors.ToList();
            HasChanges = hasChanges;
        }
    }
}

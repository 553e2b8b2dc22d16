using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace QuadeDor.GUI
{
#region Class PinValidatorBase
    /// <summary>
    /// Pin code validator
    /// <remarks>
    /// Each rule is recognized by specific validator derived from this base class. 
    /// </remarks>
    /// </summary>
    internal abstract class PinValidatorBase
    {
        /// <summary>
        /// Returns false when the pin breaks the rule. The list is filled with per-digit colours
        /// only then.
        /// </summary>
        internal abstract bool Vaidate(string pin, out List<Tuple<char, Color>> failureColorizedOut);
    }
#endregion
}

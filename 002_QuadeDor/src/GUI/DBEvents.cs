using System;
using System.Linq;
using System.Windows.Forms;

using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    // Events transferred from forms/panels/controls to the main form
    // See additional comments at the place where we raise event instances

    #region EVENTS ARGUMENTS DECLARATION
    // Argument to send when navigating between places
    // Subject can be null to denote "place navigation opposed to storage object navigation"
    internal class NavigationArgs : EventArgs
    {
        internal readonly NavigationPoint Where;
        internal readonly StorageObject   Subject;
        internal readonly object          ExtraData;

        internal NavigationArgs(
            NavigationPoint where, StorageObject subject, object extraData = null
        )
        {
            // Where is always set; Subject is null for plain place navigation.
            Where = where;
            Subject = subject;
            // ExtraData defaults to null when the navigation needs no payload.
            ExtraData = extraData;
        }
    }

    // Argument to send in person search
    internal class PersonSearchArgs : EventArgs
    {
        internal readonly string TabName;
        internal readonly System.Collections.Generic.IReadOnlyList<ExpressionControl> Expressions;

        /// <summary>
        /// A null expressions array leaves Expressions null rather than empty; otherwise the list
        /// is a copy, so later changes to the array do not show here.
        /// </summary>
        internal PersonSearchArgs(string tabName, params ExpressionControl[] expressions) =>
            (TabName, Expressions) = (tabName, expressions?.ToList());
    }
    #endregion
}

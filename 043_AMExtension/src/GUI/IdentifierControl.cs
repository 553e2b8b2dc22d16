/*
 * Base control for custom identifier editors; derived controls call the protected helpers to
 * publish either a commit with parameter values or a decline.
 */
using AM.Extension.Event;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AM.Extension.GUI
{
    public class IdentifierControl : UserControl
    {
        #region Events

        public event EventHandler<CommitChangesArgs> OnCommitChanges;
        public event EventHandler OnDeclineChanges;

        #endregion

        #region Methods

        /// <summary>
        /// With no subscribers the null-conditional call skips the arguments, so CommitChangesArgs
        /// and its duplicate-key check never run.
        /// </summary>
        protected void raiseCommitChanges(IEnumerable<KeyValuePair<string, string>> parameters)
            => OnCommitChanges?.Invoke(this, new CommitChangesArgs(parameters));

        protected void raiseDeclineChanges()
            => OnDeclineChanges?.Invoke(this, new EventArgs());

        #endregion
    }
}

/*
 * Provides base classes for extension controls. Identifier controls report a commit or a decline
 * through internal events, while parameter controls and dialog forms return their value through
 * GetResult.
 */
using System.Windows.Forms;
using System.Linq;
using System;
using System.Collections.Generic;

namespace PersonExtentions
{
    /// <summary>
    /// Базовый класс для всех дочерних контролов расширений: кнопка расширения, контролы идентификаторов
    /// </summary>
    public abstract class IdentifierControl : UserControl
    {
        #region Types

        internal class CommitChangesArgs : EventArgs
        {
            internal readonly IReadOnlyDictionary<string, string> Parameters;

            /// <summary>
            /// Copies the pairs into a new dictionary; duplicate keys make ToDictionary throw, so
            /// the commit handlers are not called.
            /// </summary>
            internal CommitChangesArgs(IEnumerable<KeyValuePair<string, string>> parameters)
            {
                Parameters = parameters.ToDictionary(p => p.Key, p => p.Value);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// These events are internal, so only code in this assembly can subscribe; derived controls
        /// signal through the protected raise methods.
        /// </summary>
        internal event EventHandler<CommitChangesArgs> OnCommitChanges;
        internal event EventHandler OnDeclineChanges;

        #endregion

        #region raise methods

        protected void raiseCommitChanges(IEnumerable<KeyValuePair<string, string>> parameters)
        {
            // Copies the delegate to a local first, so a handler removed between the null check
            // and the call cannot cause a null dereference.
            var tmp = OnCommitChanges;
            if (tmp != null)
                tmp(this, new CommitChangesArgs(parameters));
        }

        protected void raiseDeclineChanges()
        {
            var tmp = OnDeclineChanges;
            if (tmp != null)
                tmp(this, new EventArgs());
        }

        #endregion
    }


    /// <summary>
    /// Базовый класс для контролов расширений параметров
    /// </summary>
    public abstract class DroppedCustomExtControl : UserControl
    {
        public abstract object GetResult();
    }

    /// <summary>
    /// Базовый класс для контролов расширений параметров
    /// </summary>
    public abstract class CustomExtDialogForm : ColorizedForm
    {
        public abstract object GetResult();
    }
}

/*
 * Event data that carries the person field whose value an editor changed.
 */
using System;

namespace QuadeDor.GUI
{
    class FieldChangedArgs : EventArgs
    {
        internal PersonField ChangedField { get; private set; }

        internal FieldChangedArgs(PersonField field)
        {
            ChangedField = field;
        }
    }
}

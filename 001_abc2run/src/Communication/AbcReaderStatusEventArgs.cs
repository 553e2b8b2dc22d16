/*
 * Carries one reader's address and status as event data; the UDP connection raises one of these
 * for each reader address it polls.
 */
using System;

namespace abc_2_run.Communication
{
    internal class AbcReaderStatusEventArgs : EventArgs
    {
        public AbcReaderStatusEventArgs(byte address, AbcReaderStatus status)
        {
            Address = address;
            Status = status;
        }

        internal byte Address { get; private set; }
        internal AbcReaderStatus Status { get; set; }
    }
}

/*
 * Event data carrying a list of camera stream choices, each with a core id, address, name, stream
 * number and compression, plus a display text for pickers.
 */
using System;
using System.Collections.Generic;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.Objects
{
    internal class CamOptionsArgs : EventArgs
    {
        internal List<CamOption> Options { get; private set; }

        internal CamOptionsArgs(IEnumerable<CamOption> options)
        {
            // Copies the sequence, so later changes to the caller's collection do not show up in
            // Options.
            Options = new List<CamOption>(options);
        }

        internal class CamOption
        {
            internal readonly int CoreId;
            internal readonly string Address;
            internal readonly string Name;
            internal readonly int Stream;
            internal readonly int Compress;

            internal CamOption(int coreId, string address, string name, int stream, int compress)
            {
                CoreId = coreId;
                Address = address;
                Name = name;
                Stream = stream;
                Compress = compress;
            }

            public override string ToString()
            {
                // Stream 0 shows as Name [default text]; Stream 2, for example, formats the number
                // through GUICamSelectStreamNumberFmt.
                return String.Format("{0} [{1}]", Name, Stream == 0
                    ? Resources.GUICamSelectStreamDefault
                    : String.Format(Resources.GUICamSelectStreamNumberFmt, Stream));
            }
        }
    }
}

/*
 * Event data for a disconnection, carrying the BSError given to the constructor; only the class
 * itself can change it.
 */
using System;
using QuadeDor.suprema_run.SDK.BioStar1.API;

namespace QuadeDor.suprema_run.SDK
{
    internal class DisconnectedEventArgs : EventArgs
    {
        internal BSError Error { get; private set; }

        public DisconnectedEventArgs(BSError error)
        {
            Error = error;
        }
    }
}

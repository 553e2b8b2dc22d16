/*
 * Event data carrying the camera ids a wrapper has found, exposed as a read-only list.
 */
using System.Collections.Generic;

namespace QuadeDor
{
    internal class CamListArgs : System.EventArgs
    {
        internal readonly IReadOnlyList<string> Cameras;

        internal CamListArgs(List<string> camList)
        {
            this.Cameras = camList;
        }
    }
}

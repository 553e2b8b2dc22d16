/*
 * Carries a captured fingerprint image from a capturer's ImageCaptured event to its handlers.
 */
using System;
using System.Drawing;

namespace ExtensionLib.FingerprintsCapture
{
    internal class ImageEventArgs : EventArgs
    {
        internal Image Image { get; private set; }

        internal ImageEventArgs(Image image)
        {
            this.Image = image;
        }
    }
}

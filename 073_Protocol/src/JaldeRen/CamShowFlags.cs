/*
 * Camera display options combined as bit flags; SetFPS is 240, which sets bits 4 through 7
 * together.
 */
using System;

namespace JaldeRen {
    [Flags] public enum CamShowFlags {
        ShowVideo = (1 << 0),
        UnpackFullSize = (1 << 1),
        SetFPS = 240,
    }
}

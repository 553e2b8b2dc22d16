/*
 * Contract for photo data that exposes raw bytes and a hash as a byte sequence, and is released
 * through IDisposable.
 */
using System;
using System.Collections.Generic;

namespace QuadeDor
{
    interface IPersonPhotoData : IDisposable
    {
        byte[] DataRaw { get; }
        IEnumerable<byte> Hash { get; }
    }
}

using System;

namespace Ralnotix
{
    /// <summary>
    /// Locked resource wrapper.
    /// </summary>
    /// <typeparam name="T">Resource type</typeparam>
    interface IResourceHandle<T> : IDisposable
    {
        /// <summary>
        /// Resource.
        /// </summary>
        T Resource { get;}
    }
}

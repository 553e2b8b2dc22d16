/*
 * Adds an AsReadOnly extension that exposes any IDictionary through the IReadOnlyDictionary
 * interface.
 */
using System.Collections.Generic;

namespace RalroFen
{
    static class CollectionExtensions
    {
        /// <summary>
        /// Create a read-only ReadOnlyDictionary wrapper
        /// </summary>
        internal static IReadOnlyDictionary<TKey, TValue> AsReadOnly<TKey, TValue>(
            this IDictionary<TKey, TValue> dictionary)
        {
            // The result wraps the source dictionary, so later writes to it show through the view.
            return new System.Collections.ObjectModel.ReadOnlyDictionary<TKey, TValue>(dictionary);
        }
    }
}

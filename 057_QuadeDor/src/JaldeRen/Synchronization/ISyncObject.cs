using DRAREREX.Misc;
using System.Collections.Generic;
using System;

namespace JaldeRen.Synchronization
{
    /// <summary>
    /// Right-side node used to compare against the left tree; T is the configured tree type and S
    /// the underlying element.
    /// </summary>
    internal interface ISyncObject<T, S> where T : TreeBase where S : class
    {
        string CoreType { get; }

        /// <summary>
        /// Identity used when other objects reference this one through deferred props; compared by
        /// reference.
        /// </summary>
        S SyncElement { get; }
        IReadOnlyDictionary<string, object> GetProps(PropModes propMode);

        /// <summary>
        /// Copiii obiectului aka TreeBase.CoreChildren
        /// </summary>
        /// <returns></returns>
        IEnumerable<ISyncObject<T, S>> Children { get; }

        /// <summary>
        /// Metoda ce implementîeaza regula de egalitate a obiectelor de tipul Т in arborele comparat.
        /// </summary>
        /// <param name="obj">Obiectul aka TreeBase printr-o serie din ierarhia arborelui de invatare.</param>
        /// <returns></returns>
        bool LogicEquals(T obj);

        /// <summary>
        /// Receives the id assigned to a new object; an empty or blank result means no name props
        /// are sent.
        /// </summary>
        string CreateName(string id);
        string GetMarker();

        /// <summary>
        /// The callback maps a referenced element to its type and assigned id, or returns null when
        /// it is not found; results override plain props with the same key.
        /// </summary>
        IReadOnlyDictionary<string, object> GetDeferredProps(PropModes propMode, Func<S, Tuple<string, string>> objToTypeIdFunc);
    }//ISyncObject

    internal enum PropModes
    {
        Update,
        Create
    }
}

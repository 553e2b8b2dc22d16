/*
 * Holds a type name and its child elements as a tree, built bottom-up because children are passed
 * in at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldeRen.Synchronization
{
    internal sealed class TypeTreeElement
    {
        internal readonly String CoreType;
        internal readonly IReadOnlyList<TypeTreeElement> Children;
        internal TypeTreeElement(String coreType)
        {
            CoreType = coreType;
            Children = new List<TypeTreeElement>();
        }
        internal TypeTreeElement(String coreType, params TypeTreeElement[] children)
        {
            CoreType = coreType;
            // ToList copies the params array, so later edits to the caller's array leave Children
            // unchanged.
            Children = children.ToList();
        }
    }
}

/*
 * Event data wrapping the ObjectsTree returned for a tree request, delivered through
 * OnObjectsTree.
 */
using AM.Extension.Model;
using System;

namespace AM.Extension.Event
{
    public class ObjectsTreeArgs : EventArgs
    {
        public ObjectsTree Tree { get; private set; }

        public ObjectsTreeArgs(ObjectsTree tree)
        {
            Tree = tree;
        }
    }
}

// Host-side types of the core SDK that no part declares (the SDK can't be had), written from
// their callers: the factory of child objects, change events of the personnel model and the
// double buffering of list controls.
using System;
using System.Reflection;
using System.Windows.Forms;
using DRAREREX.Misc;

namespace JaldeRen
{
    /// <summary>Builds the object for a core INIT message (Program.createDelegate).</summary>
    public delegate TreeBase CreateChildDelegate(Msg msg);

    /// <summary>A change of an object: ObjOld null = created, ObjNew null = deleted.</summary>
    public class DynamicArgs<T> : EventArgs
    {
        public T ObjOld { get; private set; }
        public T ObjNew { get; private set; }

        public DynamicArgs(T objOld, T objNew)
        {
            ObjOld = objOld;
            ObjNew = objNew;
        }
    }

    /// <summary>Actions of the core's messages that drivers send by name.</summary>
    public static class MessageAction
    {
        /// <summary>A text for the operator (param0).</summary>
        public const string SYSTEM_MESSAGE = "SYSTEM_MESSAGE";
    }

    public static class GUIHelper
    {
        static void setDoubleBuffered(Control control)
        {
            typeof(Control).GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(control, true, null);
        }

        public static void SetListViewDoubleBuffered(ListView listView) { setDoubleBuffered(listView); }
        public static void SetTreeViewDoubleBuffered(TreeView treeView) { setDoubleBuffered(treeView); }
        public static void SetPropertyGridDoubleBuffered(PropertyGrid grid) { setDoubleBuffered(grid); }
    }
}

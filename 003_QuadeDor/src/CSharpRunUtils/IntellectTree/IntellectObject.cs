using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;

namespace CSharpRunUtils.IntellectTree
{
    /// <summary>
    /// Base Intellect object class.
    /// </summary>
    class IntellectObject
    {
		/// <summary>
		/// Every access to the list is guarded by locking the list itself.
		/// </summary>
		private List<IntellectObject> _children;

        /// <summary>
        /// Parent object.
        /// </summary>
        internal IntellectObject Parent { get; private set; }

        /// <summary>
        /// Type of object (from PredefinedObjectTypes).
        /// </summary>
        internal string IntellectType { get; private set; }

        /// <summary>
        /// Id of object.
        /// </summary>
        internal string IntellectId { get; private set; }

        /// <summary>
        /// Display name of the object.
        /// </summary>
        internal string IntellectName { get; private set; }

		/// <summary>
		/// Guid of device.
		/// </summary>
	    internal Guid IntellectGuid { get; private set; }

        public IntellectObject()
        {
			Parent = null;
			_children = new List<IntellectObject>();
			IntellectType = string.Empty;
			IntellectId = string.Empty;
			IntellectName = string.Empty;
        }

        /// <summary>
        /// Initialization of the object.
        /// </summary>
        public virtual void OnInit(Msg msg, bool isCreate)
        {
            IntellectType = msg.SourceType;
            IntellectId = msg.SourceId;
            IntellectName = msg.GetParam("name");
			IntellectGuid = msg.GetParamAsGuid("guid");
        }

        /// <summary>
        /// Initialization of the object.
        /// </summary>
        public virtual void OnSetParams(Msg msg)
        {
	        IntellectName = msg.GetParam("name");
	    }

        public virtual void OnDisable()
        {
        }

        public virtual void OnDelete()
        {
        }
        
        /// <summary>
        ///  Called when get message for this object.
        /// </summary>
        /// <param name="msg">Message.</param>
        public virtual void OnMessage(Msg msg)
        {
        }

        /// <summary>
	    /// Release the resources.
	    /// </summary>
        public virtual void Release()
        {
        }

        public override string ToString()
        {
            return string.Join(" | ", IntellectType, IntellectId);
        }

		/// <summary>
		/// Add child.
		/// </summary>
		/// <param name="device">new child</param>
		internal void AddChild(IntellectObject device)
		{
			// Parent is set under the same lock, but the child is not removed from an earlier
			// parent.
			lock (_children)
			{
				_children.Add(device);
				device.Parent = this;
			}
		}

		/// <summary>
		/// Delete child.
		/// </summary>
		/// <param name="device">Child for delete.</param>
		/// <returns>true, if success</returns>
		internal bool RemoveChild(IntellectObject device)
		{
			lock (_children)
			{
				// Parent of the removed child is left set.
				return _children.Remove(device);
			}
		}

		/// <summary>
		/// Find first child.
		/// </summary>
		/// <param name="type">Type of child.</param>
		/// <param name="id">Id of child.</param>
		/// <param name="recurse">Find in all descendants.</param>
		/// <returns>found child</returns>
		public IntellectObject FindFirstChild(string type, string id, bool recurse = false)
		{
			lock (_children)
			{
				var found = _children.Find(x => x.IntellectType == type && x.IntellectId == id);
				if (recurse)
				{
					// Search is breadth first at the first level, then depth first into each child
					// in order.
					for (var i = 0; i < _children.Count && found == null; ++i)
					{
						found = _children[i].FindFirstChild(type, id, recurse);
					}
				}
				return found;
			}
		}

		/// <summary>
		/// Find first child.
		/// </summary>
		/// <typeparam name="T">Type of object.</typeparam>
		/// <param name="recurse">Find in all descendants.</param>
		/// <returns>found child</returns>
		public T FindFirstChild<T>(bool recurse = false) where T : IntellectObject
		{
			return FindFirstChild<T>(x => true, recurse);
		}

		/// <summary>
		/// Find first child.
		/// </summary>
		/// <typeparam name="T">Type of object.</typeparam>
		/// <param name="match">Filter method.</param>
		/// <param name="recurse">Find in all descendants.</param>
		/// <returns>found child</returns>
		public T FindFirstChild<T>(Predicate<T> match, bool recurse = false) where T : IntellectObject
		{
			lock (_children)
			{
				// Children of other types are skipped before match is called, so match never sees
				// null.
				var found = _children.Find(x => x is T && match(x as T)) as T;
				if (recurse)
				{
					for (var i = 0; i < _children.Count && found == null; ++i)
					{
						found = _children[i].FindFirstChild(match, recurse);
					}
				}
				return found;
			}
		}

		/// <summary>
		/// Find children by type.
		/// </summary>
		/// <typeparam name="T">Type of object.</typeparam>
		/// <param name="recurse">Find in all descendants.</param>
		/// <returns>found children</returns>
		public List<T> FindAllChildren<T>(bool recurse = false) where T : IntellectObject
		{
			return FindAllChildren<T>(x => true, recurse);
		}

		/// <summary>
		/// Find children by type.
		/// </summary>
		/// <typeparam name="T">Type of object.</typeparam>
		/// <param name="match">Filter method.</param>
		/// <param name="recurse">Find in all descendants.</param>
		/// <returns>found children</returns>
		public List<T> FindAllChildren<T>(Predicate<T> match, bool recurse = false) where T : IntellectObject
		{
			var result = new List<T>();
			lock (_children)
			{
				foreach (var child in _children)
				{
					if (child is T && match(child as T))
					{
						result.Add(child as T);
					}
				}
				if (recurse)
				{
					// Descendant results are appended after all direct children.
					_children.ForEach(x => result.AddRange(x.FindAllChildren(match, recurse)));
				}
			}
			return result;
		}

		/// <summary>
		/// Find parent.
		/// </summary>
		/// <typeparam name="T">Type of the parent.</typeparam>
		/// <returns>Parent</returns>
		public T FindParent<T>() where T : IntellectObject
		{
			return FindParent<T>(x => true);
		}

		/// <summary>
		/// Find parent.
		/// </summary>
		/// <typeparam name="T">Type of the parent.</typeparam>
		/// <param name="match">Filter method.</param>
		/// <returns>Parent</returns>
		public T FindParent<T>(Predicate<T> match) where T : IntellectObject
		{
			var parent = Parent;
			if (parent == null)
			{
				return null;
			}
			if (parent is T && match((T)parent))
			{
				return (T)parent;
			}
			// Walks up to the root; null if no ancestor matches.
			return parent.FindParent(match);
		}

		/// <summary>
		/// Count of children.
		/// </summary>
		internal int CountChildren
		{
			get
			{
				lock (_children)
				{
					return _children.Count;
				}
			}
		}
    }
}

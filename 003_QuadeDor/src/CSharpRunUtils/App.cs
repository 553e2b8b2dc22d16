/*
 * Routes incoming messages to a tree of objects rooted at Tree and builds outgoing messages for
 * those objects. OnMessage queues every message through Invoke, which chains work as task
 * continuations so that handlers run one at a time, in arrival order. Each handler finds its
 * target with addObject, which creates and attaches an object on INIT through the factory, and
 * then calls that object's hook for the action. _parents is filled at creation and lets
 * getIntellectObject walk from an id up to its parent. Init must run before Inst is used, and
 * every SendMessage overload ends in MessageSender.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CSharpRunUtils.IntellectTree;
using DRAREREX.Misc;
using SharpHandlers;
using System.Collections.Concurrent;
using JaldeRen;

namespace CSharpRunUtils
{
	/// <summary>
	/// Core App-class.
	/// </summary>
	class App : IntellectMessageHandler
	{
		private IIntellectObjectFactory _factory;
		/// <summary>
		/// Maps a source type to the parent type given in its INIT message; there is one entry per
		/// type, so a later INIT of the same type overwrites it.
		/// </summary>
		private Dictionary<string, string> _parents;
		private Task _task;
		/// <summary>
		/// Guards reading and replacing _task, so concurrent Invoke calls cannot chain onto the
		/// same tail.
		/// </summary>
		private object _lock;

		/// <summary>
		/// Singleton.
		/// </summary>
		internal static App Inst { get; private set; }

		/// <summary>
		/// Initialize singleton (must set Factory!).
		/// </summary>
		public static void Init(IIntellectObjectFactory factory, string coreId)
		{
			Inst = new App(factory, coreId);
		}

		/// <summary>
		/// COre Id.
		/// </summary>
		internal string CoreId { get; private set; }

		/// <summary>
		/// Intellect tree.
		/// </summary>
		internal IntellectObject Tree { get; private set; }

		private App(IIntellectObjectFactory factory, string coreId)
			: base(coreId)
		{
			_factory = factory;
			_parents = new Dictionary<string, string>();
			// An empty started task gives the first Invoke call something to continue from.
			_task = Task.Factory.StartNew(() => { });
			_lock = new object();
			CoreId = coreId;
			Tree = new IntellectObject();
		}

		public override void OnMessage(ref Msg msg)
		{
			// A ref parameter cannot be captured by a lambda, so the message is copied into a
			// local first.
			var localMsg = msg;
			Invoke(() =>
			{
				// Messages that lack a source id, type or action are dropped without logging.
				if (string.IsNullOrEmpty(localMsg.SourceId) ||
					string.IsNullOrEmpty(localMsg.SourceType) ||
					string.IsNullOrEmpty(localMsg.Action))
				{
					return;
				}
				bool isCreate;
				// Null means either the object is unknown and the action is not INIT, or creating
				// or attaching it failed.
				var intellectObject = addObject(localMsg, out isCreate);
				if (intellectObject == null)
				{
					return;
				}
				switch (localMsg.Action)
				{
					case "INIT":
						// An INIT for an object that already exists reaches OnInit again with
						// isCreate false.
						intellectObject.OnInit(localMsg, isCreate);
						break;
					case "SET_PARAMS":
						intellectObject.OnSetParams(localMsg);
						break;
					case "DISABLE_OBJ":
						// Removal goes through Parent, so an object without a parent is left
						// alone.
						if (intellectObject.Parent != null)
						{
							recourceDisable(intellectObject);
						}
						break;
					case "DELETE":
						if (intellectObject.Parent != null)
						{
							recourceDelete(intellectObject);
						}
						break;
					default:
						intellectObject.OnMessage(localMsg);
						break;
				}
			});
		}

		/// <summary>
		/// Works depth first, so every descendant is disabled and detached before obj itself.
		/// FindAllChildren returns a new list, so detaching children does not disturb the loop.
		/// </summary>
		private void recourceDisable(IntellectObject obj)
		{
			foreach (var child in obj.FindAllChildren<IntellectObject>())
			{
				recourceDisable(child);
			}
			obj.OnDisable();
			obj.Parent.RemoveChild(obj);
		}

		private void recourceDelete(IntellectObject obj)
		{
			foreach (var child in obj.FindAllChildren<IntellectObject>())
			{
				recourceDelete(child);
			}
			obj.OnDelete();
			obj.Parent.RemoveChild(obj);
		}

		private IntellectObject addObject(Msg msg, out bool isCreate)
		{
			isCreate = false;
			// Only INIT creates an object; for any other action an unknown object yields null.
			var intellectObject = getIntellectObject(msg.SourceType, msg.SourceId);
			if (intellectObject == null && msg.Action == "INIT")
			{
				intellectObject = _factory.Create(msg.SourceType);
				if (intellectObject == null)
				{
					return null;
				}
				isCreate = true;
				var parentType = msg.GetParam("parent_type");
				var parentId = msg.GetParam("parent_id");
				// The parent type is recorded before attaching, and it stays recorded even if the
				// parent lookup below fails.
				_parents[msg.SourceType] = parentType;
				// SLAVE marks objects that hang directly under the root Tree.
				if (parentType == "SLAVE")
				{
					Tree.AddChild(intellectObject);
				}
				else
				{
					var parent = getIntellectObject(parentType, parentId);
					if (parent != null)
					{
						parent.AddChild(intellectObject);
					}
					else
					{
						// The object is not attached, so it is dropped and not initialised.
						Logging.Error("Object is not created(parent not found): {0}", intellectObject);
						return null;
					}
				}
				return intellectObject;
			}
			else
			{
				// Covers both non-INIT messages and an INIT for an object that already exists.
				return getIntellectObject(msg.SourceType, msg.SourceId);
			}
		}

		/// <summary>
		/// Resolves recursively from the type's recorded parent type. Under SLAVE, the root's
		/// direct children are searched; otherwise the parent id is the id up to its last dot.
		/// Example: type B with parent type A and id "1.2" looks up A "1", then searches that
		/// object's children for B "1.2". A lookup therefore succeeds only when a child's id starts
		/// with its parent's id and a dot.
		/// </summary>
		private IntellectObject getIntellectObject(string type, string id)
		{
			string parentType;
			if (!_parents.TryGetValue(type, out parentType))
			{
				return null;
			}
			IntellectObject parentObj = null;
			if (parentType == "SLAVE")
			{
				parentObj = Tree;
			}
			else
			{
				var pos = id.LastIndexOf('.');
				// An id with no dot, or whose last dot is its first character, has no parent and
				// yields null.
				if (pos > 0)
				{
					var parentId = id.Substring(0, pos);
					parentObj = getIntellectObject(parentType, parentId);
				}
			}
			if (parentObj != null)
			{
				return parentObj.FindFirstChild(type, id);
			}
			return null;
		}

		public override void Release()
		{
			releaseRecursive(Tree);
		}

		/// <summary>
		/// Children are released before their parent, with siblings handled in parallel; the root
		/// Tree is released last.
		/// </summary>
		private void releaseRecursive(IntellectObject intellectObject)
		{
			Parallel.ForEach(intellectObject.FindAllChildren<IntellectObject>(), x =>
			{
				releaseRecursive(x);
			});
			intellectObject.Release();
		}

		/// <summary>
		/// Send a message from core.
		/// </summary>
		public void SendMessage(Msg msg)
		{
			MessageSender.SendMsg(ref msg);
		}

		/// <summary>
		/// Send a message from object.
		/// </summary>
		public void SendMessage(IEnumerable<Msg> msgList)
		{
			if (msgList == null)
			{
				throw new ArgumentNullException("msgList");
			}
			foreach (var msg in msgList)
			{
				SendMessage(msg);
			}
		}

		/// <summary>
		/// Send a message from object.
		/// </summary>
		public void SendMessage(IntellectObject obj, string action, Dictionary<string, object> parameters)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}
			var msg = CoreMessageHelper.CreateMessage(obj.IntellectType, obj.IntellectId, action, parameters);
			SendMessage(msg);
		}

		/// <summary>
		/// Send a message from device.
		/// </summary>
		public void SendMessage(IntellectObject obj, string action, string param0, DateTime dateTime)
		{
			var parameters = new Dictionary<string, object>();
			// An empty param0 is left out rather than sent as an empty value.
			if (!string.IsNullOrEmpty(param0))
			{
				parameters["param0"] = param0;
			}
			// DateTime.MinValue means no timestamp and is what the shorter overloads pass.
			// Otherwise the date and time go as separate parameters, formatted as
			// day-month-two-digit-year and 24-hour time.
			if (dateTime != DateTime.MinValue)
			{
				parameters["date"] = dateTime.ToString("dd-MM-yy");
				parameters["time"] = dateTime.ToString("HH:mm:ss");
			}
			SendMessage(obj, action, parameters);
		}

		/// <summary>
		/// Send a message from device.
		/// </summary>
		public void SendMessage(IntellectObject obj, string action, string param0)
		{
			SendMessage(obj, action, param0, DateTime.MinValue);
		}

		/// <summary>
		/// Send a message from device.
		/// </summary>
		public void SendMessage(IntellectObject device, string action, DateTime dateTime)
		{
			SendMessage(device, action, string.Empty, dateTime);
		}

		/// <summary>
		/// Send a message from device.
		/// </summary>
		public void SendMessage(IntellectObject device, string action)
		{
			SendMessage(device, action, string.Empty, DateTime.MinValue);
		}

		/// <summary>
		/// Send a message from object.
		/// </summary>
		public void SendSetState(IntellectObject device, ObjectState state)
		{
			if (device == null)
			{
				throw new ArgumentNullException("device");
			}
			if(state==null)
			{
				throw new ArgumentNullException("state");
			}
			var msg = CoreMessageHelper.GetSetStateMessage(device.IntellectType, device.IntellectId, state.ToArray());
			SendMessage(msg);
		}

		/// <summary>
		/// Create object
		/// </summary>
		/// <param name="type"></param>
		/// <param name="id"></param>
		/// <param name="parameters"></param>
		public void CreateObject(string type, string id, Dictionary<string, object> parameters)
		{
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}
			if (id == null)
			{
				throw new ArgumentNullException("id");
			}
			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}
			var msg = CoreMessageHelper.GetCreateObjectMessage(type, id, parameters);
			SendMessage(msg);
		}

		/// <summary>
		/// Update object
		/// </summary>
		/// <param name="device"></param>
		/// <param name="parameters"></param>
		public void UpdateObject(IntellectObject device, Dictionary<string, object> parameters)
		{
			if (device == null)
			{
				throw new ArgumentNullException("device");
			}
			if (parameters == null)
			{
				throw new ArgumentNullException("parameters");
			}
			var msg = CoreMessageHelper.GetUpdateObjectMessage(device.IntellectType, device.IntellectId, parameters);
			SendMessage(msg);
		}

		/// <summary>
		/// Delete object
		/// </summary>
		/// <param name="device"></param>
		public void DeleteObject(IntellectObject device)
		{
			if (device == null)
			{
				throw new ArgumentNullException("device");
			}
			var msg = CoreMessageHelper.GetDeleteObjectMessage(device.IntellectType, device.IntellectId);
			SendMessage(msg);
		}

		/// <summary>
		/// Each action is chained as a continuation of the previous one, so actions run one at a
		/// time, in call order, on the thread pool. ContinueWith without options still runs after
		/// an earlier action has thrown. The returned task completes when this action does.
		/// </summary>
		public Task Invoke(Action action)
		{
			lock (_lock)
			{
				_task = _task.ContinueWith(task =>
				{
					action();
				});
				return _task;
			}
		}

		public Task<T> Invoke<T>(Func<T> func)
		{
			lock (_lock)
			{
				_task = _task.ContinueWith(task =>
				{
					return func();
				});
				// The continuation of a Func is a Task<T>, so the cast yields that same task.
				return _task as Task<T>;
			}
		}
	}
}

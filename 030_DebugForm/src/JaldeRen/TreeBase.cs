// Host-side base class of the core SDK that no part declares (the SDK can't be had), written
// from its callers in the run programs: the tree of a driver's objects, built from the core's
// messages, and the senders of messages back to the core.
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using SharpHandlers;

namespace JaldeRen
{
    /// <summary>
    /// An object of the core in a driver. The root is made by the program with its id and a
    /// CreateChildDelegate and handed to DebugForm; every other object is made by that delegate
    /// from the core's INIT and hangs under the object named by its "parent_id" (else the root).
    /// Core actions reach the object named by the message's SourceType/SourceId: INIT to onInit,
    /// SET_PARAMS to onSetParams with the old parameters, DELETE to onDelete, DISABLE_OBJ and
    /// ENABLE_OBJ to onDisable/onEnable, anything else to onMessage (of the root when no object
    /// of the tree is named).
    /// </summary>
    public abstract class TreeBase : IntellectMessageHandler
    {
        static TreeBase s_root;

        readonly CreateChildDelegate _creator;
        readonly bool _isRoot;
        readonly List<TreeBase> _children = new List<TreeBase>();
        TreeBase _parent;
        bool _extentionManager;
        readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();

        /// <summary>The object's parameters from the core; SET_PARAMS replaces them before onSetParams.</summary>
        public Msg DrarerexParams { get; private set; }
        public string CoreType { get { return DrarerexParams.SourceType; } }
        public string CoreId { get { return DrarerexParams.SourceId; } }
        public bool Disabled { get; private set; }

        /// <summary>The root. The flags are those of the SDK's constructor; every object here is dispatched alike.</summary>
        protected TreeBase(string id, CreateChildDelegate creator, bool returnMessage = false, bool extended = false)
            : base(id)
        {
            _creator = creator;
            _isRoot = true;
            DrarerexParams = new Msg("", id, "");
            s_root = this;
        }

        /// <summary>A child, made by the CreateChildDelegate from its INIT message.</summary>
        protected TreeBase(Msg prms)
            : base(prms.SourceId)
        {
            DrarerexParams = prms;
        }

        TreeBase root { get { var node = this; while (node._parent != null) node = node._parent; return node; } }

        /// <summary>What a part throws while it makes or handles an object is traced; an object whose
        /// creation or first INIT throws is left out of the tree.</summary>
        public override void OnMessage(ref Msg msg)
        {
            TreeBase created = null;
            try { dispatch(msg, ref created); }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("{0}: {1}", msg, e);
                if (created != null) lock (created._parent._children) created._parent._children.Remove(created);
            }
        }

        void dispatch(Msg msg, ref TreeBase created)
        {
            var target = find(msg.SourceType, msg.SourceId);
            switch (msg.Action)
            {
                case "INIT":
                    if (target == null)
                    {
                        var creator = root._creator;
                        target = creator == null ? null : creator(msg);
                        if (target == null) return;
                        var parent = find(null, msg.GetParam("parent_id")) ?? this;
                        target._parent = parent;
                        lock (parent._children) parent._children.Add(target);
                        created = target;
                    }
                    target.DrarerexParams = msg;
                    target.onInit(msg);
                    break;
                case "SET_PARAMS":
                    if (target == null) return;
                    var old = target.DrarerexParams;
                    target.DrarerexParams = msg;
                    target.onSetParams(old);
                    break;
                case "DELETE":
                    if (target == null) return;
                    if (target._parent != null)
                        lock (target._parent._children) target._parent._children.Remove(target);
                    target.onDelete();
                    break;
                case "DISABLE_OBJ":
                    if (target == null) return;
                    target.Disabled = true;
                    target.onDisable();
                    break;
                case "ENABLE_OBJ":
                    if (target == null) return;
                    target.Disabled = false;
                    target.onEnable(msg);
                    break;
                default:
                    (target ?? this).dispatchMessage(msg);
                    break;
            }
        }

        /// <summary>The object of the subtree with this id (and type, when given and known).</summary>
        TreeBase find(string type, string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            if (CoreId == id && (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(CoreType) || CoreType == type))
                return this;
            foreach (var child in childrenCopy())
            {
                var found = child.find(type, id);
                if (found != null) return found;
            }
            return null;
        }

        List<TreeBase> childrenCopy() { lock (_children) return _children.ToList(); }

        public override void Release() { }

        protected virtual void onInit(Msg message) { }
        protected virtual void onSetParams(Msg oldParams) { }
        protected virtual void onMessage(Msg message) { }
        protected virtual void onDelete() { }
        protected virtual void onDisable() { }
        protected virtual void onEnable(Msg message) { }

        #region Tree queries
        /// <summary>The nearest ancestor that is a T, or default(T).</summary>
        public T GetParent<T>()
        {
            for (var node = _parent; node != null; node = node._parent)
                if (node is T) return (T)(object)node;
            return default(T);
        }

        public List<T> FindAllChildren<T>() { return FindAllChildren<T>(c => true, true); }
        public List<T> FindAllChildren<T>(bool recursive) { return FindAllChildren<T>(c => true, recursive); }

        /// <summary>The children (and with recurse all descendants, depth first) that are a T and match.</summary>
        public List<T> FindAllChildren<T>(Predicate<T> match, bool recurse = true)
        {
            var found = new List<T>();
            foreach (var child in childrenCopy())
            {
                if (child is T && match((T)(object)child)) found.Add((T)(object)child);
                if (recurse) found.AddRange(child.FindAllChildren(match, true));
            }
            return found;
        }

        public T FindFirstChild<T>(Predicate<T> match, bool recurse = true)
        {
            foreach (var child in childrenCopy())
            {
                if (child is T && match((T)(object)child)) return (T)(object)child;
                if (recurse)
                {
                    var found = child.FindFirstChild(match, true);
                    if (found != null) return found;
                }
            }
            return default(T);
        }
        #endregion

        #region Senders
        /// <summary>Sends a message to the core through the program's root (its sender is set by DebugForm).</summary>
        public static void SendMessage(Msg message)
        {
            s_root.SendMsg(ref message);
        }

        /// <summary>Sends through the root of this object's own tree.</summary>
        void send(Msg message)
        {
            var top = root;
            (top._isRoot ? top : s_root).SendMsg(ref message);
        }

        public static void CreateObject(string type, string parentId, Dictionary<string, object> parameters)
        {
            SendMessage(CoreMessageHelper.GetCreateObjectMessage(type, parentId, parameters));
        }

        /// <summary>An event of this object with no parameters.</summary>
        public void SendMessage(string action)
        {
            send(new Msg(CoreType, CoreId, action));
        }

        /// <summary>An event of this object: its type, id, the action and param0.</summary>
        public void SendMessage(string action, string param0)
        {
            var message = new Msg(CoreType, CoreId, action);
            message.SetParam(Msg.PARAM0, param0 ?? "");
            send(message);
        }

        public void SendMessage(string action, Dictionary<string, object> parameters)
        {
            send(CoreMessageHelper.CreateMessage(CoreType, CoreId, action, parameters));
        }

        /// <summary>An event of this object stamped with its own date and time.</summary>
        public void SendMessage(string action, DateTime time, string param0)
        {
            var message = new Msg(CoreType, CoreId, action);
            message.SetParam(Msg.PARAM0, param0 ?? "");
            message.SetParamAsDateTime(time, "date", "time");
            send(message);
        }

        public void SendMessage(string action, DateTime time, Dictionary<string, object> parameters)
        {
            var message = CoreMessageHelper.CreateMessage(CoreType, CoreId, action, parameters);
            message.SetParamAsDateTime(time, "date", "time");
            send(message);
        }

        public void UpdateObject(Dictionary<string, object> parameters)
        {
            send(CoreMessageHelper.GetUpdateObjectMessage(CoreType, CoreId, parameters));
        }

        public void DeleteObject()
        {
            send(CoreMessageHelper.GetDeleteObjectMessage(CoreType, CoreId));
        }
        #endregion

        #region Extension sessions
        /// <summary>
        /// A session of an extension with this object: started by the action EXT_SESSION_START,
        /// ended by EXT_SESSION_END, every message of it carrying its id in "ext_session".
        /// </summary>
        class Session : ISession
        {
            public string Id;
            public bool IsValid { get; set; }
        }

        /// <summary>From now on this object takes extension sessions.</summary>
        protected void initExtentionManager() { _extentionManager = true; }

        void dispatchMessage(Msg message)
        {
            var sessionId = message.GetParam("ext_session");
            if (!_extentionManager || sessionId.Length == 0)
            {
                onMessage(message);
                return;
            }
            Session session;
            lock (_sessions) _sessions.TryGetValue(sessionId, out session);
            if (message.Action == "EXT_SESSION_START")
            {
                session = new Session { Id = sessionId, IsValid = true };
                lock (_sessions) _sessions[sessionId] = session;
                onExtentionSessionStarted(session, message);
            }
            else if (session == null)
            {
                Msg response;
                if (onExtentionInvalidSessionMessage(message.Action, out response) && response != null)
                    sendExtentionMessage(new Session { Id = sessionId }, response);
            }
            else if (message.Action == "EXT_SESSION_END")
            {
                session.IsValid = false;
                lock (_sessions) _sessions.Remove(sessionId);
                onExtentionSessionEnded(session);
            }
            else
                onExtentionSessionMessage(session, message);
        }

        protected virtual void onExtentionSessionStarted(ISession session, Msg message) { }
        protected virtual void onExtentionSessionMessage(ISession session, Msg message) { }
        protected virtual void onExtentionSessionEnded(ISession session) { }

        /// <summary>Whether to answer a message of an unknown session with response.</summary>
        protected virtual bool onExtentionInvalidSessionMessage(string action, out Msg response)
        {
            response = null;
            return false;
        }

        void sendExtentionMessage(ISession session, Msg message)
        {
            message.SourceType = CoreType;
            message.SourceId = CoreId;
            message.SetParam("ext_session", ((Session)session).Id);
            send(message);
        }

        protected void sendExtentionMessage(ISession session, string action)
        {
            sendExtentionMessage(session, new Msg(CoreType, CoreId, action));
        }

        protected void sendExtentionMessage(ISession session, string action, string name, string value)
        {
            var message = new Msg(CoreType, CoreId, action);
            message.SetParam(name, value);
            sendExtentionMessage(session, message);
        }

        protected void sendExtentionMessage(ISession session, string action, IDictionary<string, object> parameters)
        {
            sendExtentionMessage(session, CoreMessageHelper.CreateMessage(CoreType, CoreId, action,
                parameters == null ? null : new Dictionary<string, object>(parameters)));
        }
        #endregion
    }
}

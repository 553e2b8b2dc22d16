// The part's base of its object tree (declared nowhere; written from its callers): an older shape of
// the host's tree, where an object's id is dotted by its depth ("1", "1.2", "1.2.3", ...;
// getAddressStage() is the number of parts) and each node names, by isMyChildType, the type of its
// child that leads to an object of a given type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRAREREX.Misc;
using JaldeRen;
using SharpHandlers;

namespace QuadeDor
{
    internal abstract class TreeBase : IntellectMessageHandler
    {
        /// <summary>The children: type, id, object.</summary>
        protected readonly List<Tuple<string, string, TreeBase>> _childs = new List<Tuple<string, string, TreeBase>>();
        internal TreeBase _parent;
        protected Msg _params;
        protected List<string> _currentStates = new List<string>();

        /// <summary>The root, made by the program with its id.</summary>
        protected TreeBase(string id) : base(id)
        {
            _params = new Msg("", id, "");
        }

        /// <summary>A child, made from its INIT message under its parent.</summary>
        protected TreeBase(Msg msg, TreeBase parent) : base(msg.SourceId)
        {
            _params = msg;
            _parent = parent;
        }

        internal string CoreType { get { return _params.SourceType; } }

        /// <summary>The object's number on the panel (param "number").</summary>
        internal int Number { get { int n; return int.TryParse(_params.GetParam("number"), out n) ? n : -1; } }
        internal bool IsNumberValid { get { return Number >= 0; } }

        protected abstract int getAddressStage();

        /// <summary>Whether an object of this type lies under this node, and the type of the child it lies under.</summary>
        protected virtual bool isMyChildType(string type, out string parentType)
        {
            parentType = null;
            return false;
        }

        protected virtual void onInit(Msg message) { }
        protected virtual void onSetParams(Msg message) { }
        protected virtual void onMessage(Msg message) { }
        protected virtual void onDelete() { }
        public override void Release() { }

        public override void OnMessage(ref Msg msg)
        {
            route(msg);
        }

        void route(Msg msg)
        {
            if (msg.SourceId == SourceId)
            {
                switch (msg.Action)
                {
                    case "INIT": _params = msg; onInit(msg); break;
                    case "SET_PARAMS": _params = msg; onSetParams(msg); break;
                    case "DELETE":
                        if (_parent != null) lock (_parent._childs) _parent._childs.RemoveAll(c => c.Item3 == this);
                        onDelete();
                        break;
                    default: onMessage(msg); break;
                }
                return;
            }
            string childType;
            if (!isMyChildType(msg.SourceType, out childType)) return;
            string childId = DTMUtils.GetIdByStage(msg.SourceId, getAddressStage() + 1);
            if (childId == null) return;
            Tuple<string, string, TreeBase> child;
            lock (_childs) child = _childs.FirstOrDefault(c => c.Item1 == childType && c.Item2 == childId);
            if (child == null && msg.Action == "INIT" && childId == msg.SourceId && childType == msg.SourceType)
            {
                var created = create(msg);
                if (created == null) return;
                lock (_childs) _childs.Add(child = Tuple.Create(msg.SourceType, msg.SourceId, created));
            }
            if (child != null) child.Item3.route(msg);
        }

        TreeBase create(Msg msg)
        {
            switch (msg.SourceType)
            {
                case "DETECTOMAT_DEVICE": return new DTMDevice(msg, this);
                case "DETECTOMAT_LOOP": return new DTMLoop(msg, this);
                case "DETECTOMAT_ZONE": return new DTMZone(msg, this);
                case "DETECTOMAT_DETECTOR": return new DTMDetector(msg, this);
                case "DETECTOMAT_INPUT": return new DTMInput(msg, this);
                case "DETECTOMAT_OUTPUT": return new DTMOutput(msg, this);
            }
            return null;
        }

        #region Senders
        void send(Msg message)
        {
            var top = this;
            while (top._parent != null) top = top._parent;
            top.SendMsg(ref message);
        }

        protected void sendMessage(string action, string param0)
        {
            send(new Msg(CoreType, SourceId, action, param0 ?? ""));
        }

        internal void SendSysMessage(string text)
        {
            sendMessage("SYSTEM_MESSAGE", text);
        }

        protected void sendStates()
        {
            send(CoreMessageHelper.GetSetStateMessage(CoreType, SourceId, _currentStates.ToArray()));
        }
        #endregion

        #region States
        /// <summary>Removes the state; whether it was set.</summary>
        protected bool checkRemoveState(string state)
        {
            return _currentStates.Remove(state);
        }

        /// <summary>Sends the event and sets (on) or clears the state, sending the states when they change.</summary>
        protected void processState(string state, bool on, string eventName)
        {
            sendMessage(eventName, "");
            bool changed = on ? !_currentStates.Contains(state) : _currentStates.Contains(state);
            if (!changed) return;
            if (on) _currentStates.Add(state);
            else _currentStates.Remove(state);
            sendStates();
        }

        /// <summary>The link to the panel came (LOST cleared) or went (LOST set).</summary>
        protected void doLinkRoutine(bool link)
        {
            if (link != _currentStates.Contains("LOST")) return;
            if (link) _currentStates.Remove("LOST");
            else _currentStates.Add("LOST");
            sendStates();
        }
        #endregion
    }

    internal static class StringEncoder
    {
        internal static string DecodeBase64(string text, Encoding encoding)
        {
            return encoding.GetString(Convert.FromBase64String(text));
        }
    }
}

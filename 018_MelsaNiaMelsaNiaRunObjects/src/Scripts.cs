// The controller scripts (CYROVEX_SCRIPT objects) known to the driver (declared nowhere in the part):
// written from their callers in Version46 (script writes, debug rows, expiry of debug data, the
// 30-day end of debug mode). The host hands every CYROVEX_SCRIPT message to OnReact.
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects
{
    /// <summary>The parameters of one script object.</summary>
    internal class Script
    {
        private readonly Msg _params;
        private readonly DateTime? _debugModeActivatedAt;

        internal Script(Msg parameters, DateTime? debugModeActivatedAt)
        {
            _params = parameters;
            _debugModeActivatedAt = debugModeActivatedAt;
        }

        internal string GetParam(string name) { return _params.GetParam(name); }
        internal int GetParamInt(string name) { return _params.GetParamAsInt32(name); }
        internal bool GetParamBool(string name) { return _params.GetParamAsBool(name); }

        /// <summary>When _debug_mode was last turned on, or null while it is off.</summary>
        internal DateTime? GetWhenDebugModeWasActivated()
        {
            return GetParamBool("_debug_mode") ? _debugModeActivatedAt : null;
        }
    }

    internal class Scripts
    {
        private static readonly Scripts _inst = new Scripts();
        private readonly object _lock = new object();
        private readonly Dictionary<string, Script> _scripts = new Dictionary<string, Script>();

        internal static Scripts Inst { get { return _inst; } }

        /// <summary>Keeps INIT and SET_PARAMS of a script, forgets it on DELETE.</summary>
        internal void OnReact(Msg msg)
        {
            if (msg.SourceType != ObjectType.SCRIPT) return;
            lock (_lock)
            {
                Script old;
                _scripts.TryGetValue(msg.SourceId, out old);
                switch (msg.Action)
                {
                    case "INIT":
                    case "SET_PARAMS":
                        DateTime? activatedAt = null;
                        if (msg.GetParamAsBool("_debug_mode"))
                            activatedAt = old != null && old.GetWhenDebugModeWasActivated().HasValue
                                ? old.GetWhenDebugModeWasActivated() : DateTime.Now;
                        _scripts[msg.SourceId] = new Script(new Msg(msg.ToString()), activatedAt);
                        break;
                    case "DELETE":
                        _scripts.Remove(msg.SourceId);
                        break;
                }
            }
        }

        internal List<string> GetScriptIds()
        {
            lock (_lock) return _scripts.Keys.ToList();
        }

        /// <summary>The script's parameters, or null when the script is unknown.</summary>
        internal Script GetParams(string scriptId)
        {
            lock (_lock)
            {
                Script script;
                return scriptId != null && _scripts.TryGetValue(scriptId, out script) ? script : null;
            }
        }
    }
}

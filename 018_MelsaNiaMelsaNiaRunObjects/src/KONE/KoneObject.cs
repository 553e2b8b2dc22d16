/*
 * Wraps the settings message of one KONE object together with an optional byte state. Type and id
 * are read from the current Params on every access, so assigning Params changes them too. Only
 * State is guarded by a lock; Params is not.
 */
using DRAREREX.Misc;

namespace MelsaNia.MelsaNiaRun.Objects.KONE
{
    class KoneObject
    {
        private byte? _state;
        private object _stateLock = new object();
        internal KoneObject(Msg parameters)
        {
            this.Params = parameters;
        }

        /// <summary>
        /// Storage uses this constructor when it replaces a child's settings, so the child's
        /// current state carries over.
        /// </summary>
        internal KoneObject(Msg parameters, byte? state)
        {
            this.Params = parameters;
            this._state = state;
        }

        internal Msg Params { get; set; }

        internal string IntellectType
        {
            get
            {
                return Params.SourceType;
            }

        }
        internal string IntellectId
        {
            get
            {
                return Params.SourceId;
            }
        }


        internal byte? State
        {
            get
            {
                lock (_stateLock)
                {
                    return _state;
                }
            }
            set
            {
                lock (_stateLock)
                {
                    _state = value;
                }
            }
        }
    }
}

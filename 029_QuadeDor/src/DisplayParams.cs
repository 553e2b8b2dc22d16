/*
 * Holds what a device shows on its display: an indicator with a value, a colour and a visibility,
 * plus named analog readings keyed by position. It turns changes to these into outgoing messages.
 * Setters raise one of two dirty flags, but only while UpdateInterval is above zero.
 * GetUpdateMessages then emits a PROGRESS_PARAMS message, an ANALOG_PARAMS message or both, clears
 * the flags and stamps the time that IsExpired measures from. Callers check IsExpired before
 * refreshing values and fetch messages afterwards, so the display is rewritten about once per
 * interval.
 */
using DRAREREX.Misc;
using QuadeDor.melronor_run;
using JaldeRen;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor
{
    internal class DisplayParams
    {
        internal const int DefaultIndicatorValue = 50;
        internal static readonly System.Drawing.Color DefaultColor = System.Drawing.Color.LightGray;
        /// <summary>
        /// Analog readings keyed by display position; positions need not be contiguous.
        /// </summary>
        private Dictionary<int, AnalogParam> _analogParams;
        /// <summary>
        /// One dirty flag per message kind. Both start true, so the first GetUpdateMessages call
        /// sends everything.
        /// </summary>
        private bool _hasAnalogChanges;
        private bool _hasIndicatorChanges;
        /// <summary>
        /// Environment.TickCount in milliseconds at the last GetUpdateMessages call; it stays 0
        /// until the first one.
        /// </summary>
        private int _lastUpdateTicks;
        private int _updateInterval;

        private int _indicatorValue;

        internal int UpdateInterval
        {
            get { return _updateInterval; }
            set
            {
                _updateInterval = value;
                // Both flags are raised even if the interval is unchanged, so assigning it forces
                // a full resend of indicator and analog data.
                _hasAnalogChanges = _hasIndicatorChanges = true;
            }
        }

        internal int IndicatorValue
        {
            get { return _indicatorValue; }
            set
            {
                if (_indicatorValue != value)
                {
                    _indicatorValue = value;
                    // A new value makes the indicator visible again, so after Reset it reappears
                    // with the first reading.
                    _indicatorVisible = true;
                    // With an interval of zero the value is stored but no message is scheduled.
                    if (UpdateInterval > 0)
                    {
                        _hasIndicatorChanges = true;
                    }
                }
            }
        }

        private System.Drawing.Color _indicatorColor;

        internal System.Drawing.Color IndicatorColor
        {
            get { return _indicatorColor; }
            set
            {
                if (_indicatorColor != value)
                {
                    _indicatorColor = value;
                    _indicatorVisible = true;
                    if (UpdateInterval > 0)
                    {
                        _hasIndicatorChanges = true;
                    }
                }
            }
        }

        private bool _indicatorVisible;

        internal bool IndicatorVisible
        {
            get { return _indicatorVisible; }
            set
            {
                if (_indicatorVisible != value)
                {
                    _indicatorVisible = value;
                    if (UpdateInterval > 0)
                    {
                        _hasIndicatorChanges = true;
                    }
                }
            }
        }

        internal bool HasChanges
        {
            get
            {
                return _hasAnalogChanges || _hasIndicatorChanges;
            }
        }

        internal bool IsExpired
        {
            get
            {
                // Example: interval 1000, last update at tick 5000, now 6200. The difference is
                // 1200, which is above 1000, so this is expired. An interval of zero never
                // expires.
                return UpdateInterval > 0 && Environment.TickCount - _lastUpdateTicks > UpdateInterval;
            }
        }

        internal DisplayParams()
        {
            _indicatorColor = DefaultColor;
            _indicatorValue = DefaultIndicatorValue;
            _hasAnalogChanges = _hasIndicatorChanges = true;
            _analogParams = new Dictionary<int, AnalogParam>();
        }


        internal void SetAnalogParam(int position, string name, string value, string unit = "")
        {
            var ap = new AnalogParam(name, value, unit);
            AnalogParam currentAp;
            // A position is replaced when it is new or the new entry differs by !=. An equal entry
            // leaves the flag alone and avoids a resend.
            if(!_analogParams.TryGetValue(position, out currentAp) || ap != currentAp)
            {
                _analogParams[position] = ap;
                if (UpdateInterval > 0)
                {
                    _hasAnalogChanges = true;
                }
            }
        }

        internal List<DRAREREX.Misc.Msg> GetUpdateMessages(string coreType, string coreId)
        {
            var result = new List<Msg>();
            if (_hasIndicatorChanges)
            {
                var indVis = new Msg(coreType, coreId, "PROGRESS_PARAMS");
                indVis.SetParamInt("value", IndicatorValue);
                // Colour is sent as decimal R:G:B components; for example, the default LightGray
                // gives 211:211:211.
                indVis.SetParam("color", string.Format("{0}:{1}:{2}", IndicatorColor.R, IndicatorColor.G, IndicatorColor.B));
                // hide_progress is the inverse of visibility: 1 when the indicator is hidden.
                indVis.SetParamInt("hide_progress", _indicatorVisible ? 0 : 1);
                _hasIndicatorChanges = false;
                result.Add(indVis);
            }
            if (_hasAnalogChanges)
            {
                var aps = new Msg(coreType, coreId, "ANALOG_PARAMS", string.Empty);
                // The whole analog list is resent each time with delete_previous set, so cleared
                // positions disappear from the display too.
                aps.SetParamInt("delete_previous", 1);
                aps.SetParamInt("ANALOG.count", _analogParams.Count);
                int i = 0;
                // Entries go out sorted by position but renumbered from 0, so positions 0, 2 and 5
                // become ANALOG.*.0, .1 and .2.
                foreach(var kv in _analogParams.OrderBy(kv => kv.Key))
                {
                    var v = kv.Value;
                    aps.SetParam(string.Format("ANALOG.name.{0}", i), v.Name);
                    aps.SetParam(string.Format("ANALOG.value.{0}", i), v.Value);
                    aps.SetParam(string.Format("ANALOG.unit.{0}", i), v.Unit);
                    ++i;
                }
                _hasAnalogChanges = false;
                result.Add(aps);
            }
            // The stamp is taken even when nothing was sent, so IsExpired restarts its interval
            // from every call.
            _lastUpdateTicks = Environment.TickCount;
            return result;
        }

        internal void Reset()
        {
            if (_analogParams.Count > 0)
            {
                _analogParams.Clear();
                // This flag is raised whatever UpdateInterval is, so the emptied list is still
                // sent on the next fetch.
                _hasAnalogChanges = true;
            }
            IndicatorValue = DefaultIndicatorValue;
            IndicatorColor = DefaultColor;
            // Visibility must be cleared last, because the two setters above set it back to true
            // whenever they change a value.
            IndicatorVisible = false;
        }
    }
}

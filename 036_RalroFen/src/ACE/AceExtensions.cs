/*
 * Helpers on AccessEngine and DateTime: Query builds an AceQuery from a compiled AceQueryModel
 * cached per row type, CheckReturnCode turns error codes into AceException, and two conversions
 * map DateTime parts onto ACE time and date structs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using RalroFen.ACE.AceDatabase;
using Sys=System.Collections.Generic;
using W32_ACEInterface;

namespace RalroFen.ACE {
    internal static class AceExtensions {

        /// <summary>
        /// Holds one compiled AceQueryModel&lt;T&gt; per row type T, stored as object.
        /// </summary>
        static Sys.Dictionary<Type, object> _modelCache = new Sys.Dictionary<Type, object>();

        internal static AceQuery<T> Query<T>(this AccessEngine ace) => Query<T>(ace, CancellationToken.None);

        internal static AceQuery<T> Query<T>(this AccessEngine ace, CancellationToken cancellationToken) {
            var model = GetQueryModel<T>();
            return new AceQuery<T>(ace, model, cancellationToken);
        }
  
        internal static AceQueryModel<T> GetQueryModel<T>() {
            AceQueryModel<T> model;
            object cached;
            // A missing entry, or one of the wrong type, leads to building and compiling a new
            // model; the first Query<AceDbVisitor> compiles, and later ones reuse it.
            if (!_modelCache.TryGetValue(typeof(T), out cached) || (model = cached as AceQueryModel<T>) == null) {
                cached = model = new AceQueryModel<T>();
                model.Compile();
                _modelCache[typeof(T)] = cached;
            }
            return model;
        }

        internal static void CheckReturnCode(this AccessEngine ace, API_RETURN_CODES_CS returnCode) {
            if (returnCode != API_RETURN_CODES_CS.RC_NO_ERROR) {
                throw new AceException(ace.GetErrorString(returnCode), returnCode);
            }
        }

        internal static ACEIntervalT ToAceIntervalT(this DateTime time) {
            // Only hour, minute and second are kept: 14:05:30.750 becomes (14, 5, 30).
            return new ACEIntervalT(Convert.ToUInt32(time.Hour), Convert.ToUInt32(time.Minute), Convert.ToUInt32(time.Second));
        }

        internal static ACEDateT ToACEDateT(this DateTime time) {
            // Arguments go in day, month, year order; the time of day is dropped.
            return new ACEDateT(Convert.ToUInt32(time.Day), Convert.ToUInt32(time.Month), Convert.ToUInt32(time.Year));
        }
    }
}

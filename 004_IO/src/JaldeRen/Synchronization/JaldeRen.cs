/*
 * Declares the contracts for syncing tree objects with their counterparts, and groups the string
 * keys of a controller protocol into static classes. ISyncObject exposes an object's properties,
 * children and naming. PropModes and SyncFlags steer how a sync runs. The Notices classes hold
 * message, device, event, parameter and command strings. Languages pairs each member with a code.
 * Nothing here holds state or needs calls in any order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace JaldeRen.Synchronization {
    using System.Collections.Concurrent;
    
    /// <summary>
    /// T must derive from TreeBase, and S must be a reference type. Children returns the same
    /// interface, so a walk over it can recurse down the tree.
    /// </summary>
    internal interface ISyncObject<T, S> where T : TreeBase where S : class {
        string CoreType { get; }
        S SyncElement { get; }
        /// <summary>
        /// The mode says whether the returned properties are meant for updating an existing element
        /// or for creating a new one.
        /// </summary>
        IReadOnlyDictionary<string, object> GetProps(PropModes propMode);
        IEnumerable<ISyncObject<T, S>> Children { get; }
        bool LogicEquals(T obj);
        string CreateName(string id);
        string GetMarker();
        /// <summary>
        /// Unlike GetProps, this takes a function from an S element to a pair of strings, so the
        /// values it returns can be built from other elements.
        /// </summary>
        IReadOnlyDictionary<string, object> GetDeferredProps(PropModes propMode,
            Func<S, Tuple<string, string>> objToTypeIdFunc);
    }
    
    internal enum PropModes { Update, Create }
    
    /// <summary>
    /// Each member is a separate bit, so members combine with |. Full is 1|2|4 = 7 and leaves out
    /// IdIncrementOnly (16), which must be tested on its own with &amp; or HasFlag.
    /// </summary>
    [Flags]
    internal enum SyncFlags {
        DeleteUnnecessary = 1,
        UpdateExisting = 2,
        CreateNew = 4,

        Full = DeleteUnnecessary | UpdateExisting | CreateNew,
        IdIncrementOnly = 16,
    }
}

namespace evrito.run.Notices {
    static class Consts {
        /// <summary>
        /// UInt16 covers the whole TCP/UDP port range, 0 to 65535.
        /// </summary>
        internal const UInt16 PORT = 2429;
        
        internal const String REGISTER_USER_FIRST = "REGISTER_USER_FIRST";
        internal const String SESSION_ACCEPTED = "SESSION_ACCEPTED";
        internal const String ANYWAY_COMPLETE = "ANYWAY_COMPLETE";
        internal const String SESSION_REJECT = "SESSION_REJECT";
        internal const String SAVE_USER = "SAVE_USER";
        internal const String REPEATE = "REPEATE";
        internal const String LOG_MARK = "logmark";
        internal const String EVRITO = "evrito";
    }

    public static class Devices {
        internal const String Root = "EVRITO";
        /// <summary>
        /// Public, unlike the other constants here, so code outside the assembly can read it.
        /// </summary>
        public const String Controller = "EVRITO_AA14FB";
    }

    static class Events {
        internal const String ACCESS_DENIED = "ACCESS_DENIED";
        internal const String DISCONNECTED = "DISCONNECTED";
        internal const String CONNECTED = "CONNECTED";
        internal const String ACCESS_IN = "ACCESS_IN";
        internal const String EXIT_BUTTON = "EXIT_BUTT";

        internal const String SET_TIME = "SET_TIME";
        internal const String GET_TIME = "GET_TIME";

        internal const String SYSTEM_MESSAGE = "SYS_MSG";
        internal const String LOG_MESSAGE = "LOG_MSG";
    }

    static class Params {
        internal const String ASC_DYNAMIC = "asc_dynamic";
        internal const String DYNAMIC = "dynamic";
        internal const String DOOR_OPEN_PERIOD = "open_period";
        internal const String FULL_NUMBER = "full_number";
        internal const String RESIDENTS = "residents";
        internal const String NUMBER = "number";
        internal const String LOGIN = "login";
        internal const String PASS = "pass";
        /// <summary>
        /// Система кодирования перехода на другой язык
        /// </summary>
        internal const String LANGUAGE = "lang";
        /// <summary>
        /// Определяет ip адрес контроллера
        /// </summary>
        internal const String IP = "ip";
        /// <summary>
        /// These two keys hold counts. The {0} keys below are per-index templates:
        /// string.Format(APARTMENT_ID, 3) gives "LINKS.input_id.3".
        /// </summary>
        internal const String APART_INPUT_TYPE = "LINKS.input_type.count";
        internal const String APART_INPUT_ID = "LINKS.input_id.count";
        internal const String APARTMENT_ID = "LINKS.input_id.{0}";
        internal const String APARTMENT_MAINID = "LINKS.main_id.{0}";
    }

    static class Reacts {
        /// <summary>
        /// Several names differ from their values, for example GET_TREE holds "GET_CFG". When
        /// tracing a string back to its constant, search by the value.
        /// </summary>
        internal const String CLOSE_LOCKS = @"CANCEL_EMRG_MODE";
        internal const String OPEN_LOCKS = @"START_EMRG_MODE";
        internal const String GET_DATE_TIME = @"GET_DATE_TIME";
        internal const String SET_DATE_TIME = @"SET_DATE_TIME";
        internal const String CONFIRM_ALARM = @"CONFIRM_ALARM";
        internal const String UPLOAD_TREE = @"UPLOAD_TREE";
        internal const String GET_TREE = @"GET_CFG";
        internal const String SET_USERS = @"SET_CFG";
    }
}

namespace evrito.run.Utils {
    using System.Security.Cryptography;

    /// <summary>
    /// The code sits in a Description attribute and is read through reflection. Each code matches
    /// its member's name, so ToString() gives the same text.
    /// </summary>
    enum Languages {
        [Description("en")]en,
        [Description("es")]es,
        [Description("ru")]ru,
        [Description("uk")]uk,
        [Description("pl")]pl
    }
}

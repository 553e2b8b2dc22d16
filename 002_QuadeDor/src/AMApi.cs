/*
 * Connects an extension to the core message bus and to one person's editable data.
 * CoreConnectorImpl tags each message it sends with the root's core identity and a per-instance
 * session GUID. It listens on the root's extension messages and keeps only those carrying its own
 * GUID: tree results are decoded into an objects tree event, and other replies are turned back
 * into plain core messages. ExtentionData exposes a person's fields, storage objects, card reading
 * and level selection. It checks each write against the field's DB type and uniqueness, and
 * remembers the values from before the first edit so RevertChangedParams can restore them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using AM.Extension.Infrastructure;
using am_reports_lib;
using QuadeDor.Objects;
using QuadeDor.StorageObjects;

namespace QuadeDor
{
    class CoreConnectorImpl : ICoreConnector, IDisposable
    {
        private readonly Root _root;
        /// <summary>
        /// Created once per instance. Outgoing messages carry it in pext_session_guid, and incoming
        /// messages with any other GUID are ignored, so several connectors on one root never
        /// receive each other's replies.
        /// </summary>
        private readonly Guid _sessionGuid;

        public string ReaderCoreType { get; private set; }
        public string ReaderCoreId { get; private set; }

        public event EventHandler<AM.Extension.Event.CoreMessageArgs> OnCoreMessage;
        public event EventHandler<AM.Extension.Event.ObjectsTreeArgs> OnObjectsTree;

        internal CoreConnectorImpl(Root root, string readerCoreType = "", string readerCoreId = "")
        {
            _root = root;
            ReaderCoreType = readerCoreType;
            ReaderCoreId = readerCoreId;
            // The subscription makes the root hold a reference to this instance until Dispose
            // removes it.
            root.OnExtentionMessage += onExtentionMessage;
            _sessionGuid = Guid.NewGuid();
        }

        private void onExtentionMessage(object sender, ExtentionMessageArgs e)
        {
            if (e.SessionGuid != _sessionGuid)
            {
                return;
            }

            if (e.Message.Action == "TREE_RESULT")
            {
                // The tree arrives as Base64. It is decoded with the default encoding, and raw
                // ampersands are escaped before XML deserialization into an ObjectsTree.
                var rawTree = Encoding.Default.GetString(Convert.FromBase64String(e.Message.GetParam("tree"))).Replace("&", "&amp;");
                OnObjectsTree.Raise(sender, new AM.Extension.Event.ObjectsTreeArgs(new DRAREREX.Serialization.XmlStringSerializer<AM.Extension.Model.ObjectsTree>(rawTree).Deserialize()));
            }
            else if (e.Message.ContainsParam("pext_action"))
            {
                // Other replies are passed on only when pext_action is present and non-blank. The
                // routing parameters are stripped and the original action is restored on the same
                // message object the root delivered.
                var action = e.Message.GetParam("pext_action");
                if (!string.IsNullOrWhiteSpace(action))
                {
                    e.Message.RemoveParam("pext_session_guid");
                    e.Message.RemoveParam("pext_action");
                    e.Message.Action = action;

                    OnCoreMessage.Raise(sender, new AM.Extension.Event.CoreMessageArgs(e.Message));
                }
            }
        }

        /// <summary>
        /// Every send ends here. A message with a blank action, source type or source id is dropped
        /// without notice. The source and session parameters added below let the reply find its way
        /// back to onExtentionMessage.
        /// </summary>
        private void sendMessage(DRAREREX.Misc.Msg msg, bool toRun)
        {
            if (string.IsNullOrWhiteSpace(msg.Action) || string.IsNullOrWhiteSpace(msg.SourceType) || string.IsNullOrWhiteSpace(msg.SourceId))
            {
                return;
            }

            msg.SetParam("pext_src_type", _root.CoreType);
            msg.SetParam("pext_src_id", _root.CoreId);
            // Format "B" writes the GUID inside braces.
            msg.SetParam("pext_session_guid", _sessionGuid.ToString("B"));

            // DoReact passes true, which marks the message with pext_redirect=1. NotifyEvent
            // passes false; if the message already carries pext_redirect, that mark is removed and
            // core_global is set to 0, so a reused message does not keep the redirect.
            if (toRun)
            {
                msg.SetParam("pext_redirect", 1);
            }
            else if (msg.ContainsParam("pext_redirect"))
            {
                msg.SetParam("core_global", 0);
                msg.RemoveParam("pext_redirect");
            }
            
            CoreSingleton.Get().Send(msg);
        }

        private void sendMessage(string action, bool toRun)
        {
            sendMessage(new DRAREREX.Misc.Msg(ReaderCoreType, ReaderCoreId, action), toRun);
        }

        /// <summary>
        /// The single parameter is added only when its name is non-blank and its value is non-null;
        /// otherwise the message still goes out without it.
        /// </summary>
        private void sendMessage(string action, string paramName, object paramValue, bool toRun)
        {
            var msg = new DRAREREX.Misc.Msg(ReaderCoreType, ReaderCoreId, action);
            if (!string.IsNullOrWhiteSpace(paramName) && paramValue != null)
            {
                msg.SetParam(paramName, paramValue);
            }

            sendMessage(msg, toRun);
        }

        /// <summary>
        /// A null dictionary sends the bare action with no parameters.
        /// </summary>
        private void sendMessage(string action, Dictionary<string, object> parameters, bool toRun)
        {
            var msg = new DRAREREX.Misc.Msg(ReaderCoreType, ReaderCoreId, action);
            if (null != parameters)
            {
                foreach (var param in parameters)
                {
                    msg.SetParam(param.Key, param.Value);
                }
            }

            sendMessage(msg, toRun);
        }

        public bool TryMakeTreeRequestAsync(string objType)
        {
            return TryMakeTreeRequestWithParamsAsync(objType);
        }

        /// <summary>
        /// Returns false and sends nothing in these cases: the object type is blank, contains
        /// anything other than letters, digits and underscores, or is CORE, SLAVE, MAIN or DISPLAY;
        /// or any parameter has a blank name, an empty value list or a blank value. True only means
        /// the request was handed to sendMessage. The answer arrives later as TREE_RESULT, raised
        /// through OnObjectsTree.
        /// </summary>
        public bool TryMakeTreeRequestWithParamsAsync(string objType, params Tuple<string, List<string>>[] parameters)
        {
            if (string.IsNullOrWhiteSpace(objType) || objType.Any(c => (!char.IsLetter(c) && !char.IsDigit(c) && c != '_')) || objType == "CORE" || objType == "SLAVE" || objType == "MAIN" || objType == "DISPLAY")
            {
                return false;
            }

            if (parameters.Any(t => String.IsNullOrWhiteSpace(t.Item1) || t.Item2.Count == 0 || t.Item2.Any(p=>String.IsNullOrWhiteSpace(p))))
            {
                return false;
            }
           
            // Unlike the NotifyEvent and DoReact helpers, this request uses the root's own core as
            // its source, not the reader core.
            var msg = new DRAREREX.Misc.Msg(_root.CoreType, _root.CoreId, "TREE_REQUEST");
            msg.SetParam("objtype", objType);
            
            if (parameters.Length != 0)
            {
                // Pairs are written as name:value1,value2 and joined with ';'. For example,
                // (dept,[a,b]) and (x,[1]) give "dept:a,b;x:1".
                var formattedParams = new StringBuilder();
                foreach (var p in parameters)
                {
                    if (formattedParams.Length > 0)
                    {
                        formattedParams.Append(";");
                    }

                    formattedParams.AppendFormat("{0}:{1}", p.Item1, String.Join(",", p.Item2));
                }

                msg.SetParam("objs_params", formattedParams.ToString());
            }

            sendMessage(msg, false);

            return true;
        }

        /// <summary>
        /// Unsubscribing stops this instance from raising OnObjectsTree or OnCoreMessage.
        /// </summary>
        public void Dispose()
        {
            _root.OnExtentionMessage -= onExtentionMessage;
        }

        /// <summary>
        /// The NotifyEvent overloads send with toRun false and the DoReact overloads with toRun
        /// true; that flag is the only difference between the two families.
        /// </summary>
        public void NotifyEvent(DRAREREX.Misc.Msg coreEvent)
        {
            sendMessage(coreEvent, false);
        }

        public void NotifyEvent(string action)
        {
            sendMessage(action, false);
        }

        public void NotifyEvent(string action, string paramName, object paramValue)
        {
            sendMessage(action, paramName, paramValue, false);
        }

        public void NotifyEvent(string action, Dictionary<string, object> parameters)
        {
            sendMessage(action, parameters, false);
        }

        public void DoReact(DRAREREX.Misc.Msg coreEvent)
        {
            sendMessage(coreEvent, true);
        }

        public void DoReact(string action)
        {
            sendMessage(action, true);
        }

        public void DoReact(string action, string paramName, object paramValue)
        {
            sendMessage(action, paramName, paramValue, true);
        }

        public void DoReact(string action, Dictionary<string, object> parameters)
        {
            sendMessage(action, parameters, true);
        }
    }

    public sealed class ExtentionData : IExtensionData
    {
        /// <summary>
        /// On success, Value holds the field's previous value. On the failures that SetPersonParam
        /// reports, it holds the parameter name, except for an unknown field type, where it stays
        /// null.
        /// </summary>
        public sealed class ParamOperationResult
        {
            public readonly bool IsSuccess;
            public readonly ParamOperationErrors Error;
            public readonly string ErrorDescription;
            public readonly object Value;

            internal ParamOperationResult(object value)
            {
                IsSuccess = true;
                Error = ParamOperationErrors.Success;
                ErrorDescription = string.Empty;
                Value = value;
            }

            internal ParamOperationResult(ParamOperationErrors error, string errorDescription, object value = null)
            {
                IsSuccess = false;
                Error = error;
                ErrorDescription = errorDescription;
                Value = value;
            }
        }

        public enum ParamOperationErrors
        {
            Success,
            Null,
            NotExists,
            Hidden,
            ReadOnly,
            WrongType,
            Format,
            Dublication,
            SystemError
        }

        private readonly Person _person;
        /// <summary>
        /// Maps a field's DBName to its value from before the first successful SetPersonParam, so
        /// RevertChangedParams can restore the value from before any edit.
        /// </summary>
        private readonly Dictionary<string, object> _fieldsCache;

        public ICoreConnector CoreConnector { get; private set; }
        public string PersonId => _person.CoreId;
        public Guid PersonGuid => _person.CoreGuid;

        /// <summary>
        /// "LEVEL" yields the access levels. A type with an entry in ObjParamsInfos yields the
        /// custom identifiers of that core type. Any other type yields an empty sequence.
        /// </summary>
        public IEnumerable<IStorageObject> GetStorageObjects(string coreType)
        {
            var storage = CoreSingleton.Get().Storage;
            switch (coreType)
            {
                case "LEVEL":
                    return storage.AccessLevels;
                default:
                    if (CoreSingleton.Get().Storage.ObjParamsInfos.ContainsKey(coreType))
                    {
                        return CoreSingleton.Get().Storage.CustomIdentifiers.Where(ci=>ci.CoreType == coreType);
                    }
                    return Enumerable.Empty<AccessLevel>();
            }
        }

        public bool CanReadCard
        {
            get
            {
                return CoreSingleton.Get().Root.GetAvaliableControlReaders().Count > 0;
            }
        }
        /// <summary>
        /// Returns null when no control reader is available or the card dialog is not closed with
        /// OK; otherwise it returns the card data the dialog captured.
        /// </summary>
        public AM.Extension.Model.ReadCardData ReadCard()
        {
            var controlReaders = CoreSingleton.Get().Root.GetAvaliableControlReaders();

            if (0 == controlReaders.Count)
            {
                return null;
            }

            var readCardForm = new GUI.PersonReadCardForm(CoreSingleton.Get().Root, controlReaders, _person);
            return readCardForm.ShowDialog() != System.Windows.Forms.DialogResult.OK ? null : readCardForm.CardResult;
        }

        /// <summary>
        /// Looks the field up by DBName; a missing field and a field holding null both return null.
        /// </summary>
        public object GetPersonParam(string paramName)
        {
            var field = _person.Fields.FirstOrDefault(f=>f.Descriptor.DBName == paramName);
            return null != field ? field.Value : null;
        }
        public ParamOperationResult SetPersonParam(string paramName, object value)
        {
            if (null == value)
            {
                return new ParamOperationResult(ParamOperationErrors.Null, "Параметр не может быть null", paramName);
            }

            var field = _person.Fields.FirstOrDefault(f => f.Descriptor.DBName == paramName);

            if (null == field)
            {
                return new ParamOperationResult(ParamOperationErrors.NotExists, "Параметр не существует", paramName);
            }

            // The value's runtime type must match the DB type exactly. Integer accepts any
            // integral primitive, including char, but not float, double or decimal. A Boolean
            // field rejects the string "true".
            switch (field.Descriptor.DBType)
            {
                case FieldDBTypes.Boolean:
                    if (!(value is bool))
                    {
                        return new ParamOperationResult(ParamOperationErrors.WrongType, "Несоответствие типу", paramName);
                    }
                    break;
                case FieldDBTypes.DateTime:
                    if (!(value is DateTime))
                    {
                        return new ParamOperationResult(ParamOperationErrors.WrongType, "Несоответствие типу", paramName);
                    }
                    break;
                case FieldDBTypes.Integer:
                    if (!(value is byte) && !(value is sbyte) && !(value is char) && !(value is short) && !(value is ushort) &&
                        !(value is int) && !(value is uint) && !(value is long) && !(value is ulong))
                    {
                        return new ParamOperationResult(ParamOperationErrors.WrongType, "Несоответствие типу", paramName);
                    }
                    break;
                case FieldDBTypes.String:
                    if (!(value is string))
                    {
                        return new ParamOperationResult(ParamOperationErrors.WrongType, "Несоответствие типу", paramName);
                    }
                    break;
                default:
                    return new ParamOperationResult(ParamOperationErrors.SystemError, $"Unknown field type: '{field.Descriptor.DBType}'");
            }

            // The new value is written before the uniqueness check because ValidateUniqieField is
            // given the field, not the candidate value. On failure the old value is written back
            // through the setter, so the field's Changed flag stays set.
            var oldValue = field.Value;

            field.Value = value;
            string error;
            if (!_person.ValidateUniqieField(field, out error))
            {
                field.Value = oldValue;
                return new ParamOperationResult(ParamOperationErrors.Dublication, error, paramName);
            }

            // Only the first old value per field is kept: setting "A" to "B" and then to "C"
            // leaves "A" cached.
            if (!_fieldsCache.ContainsKey(field.Descriptor.DBName))
            {
                _fieldsCache[field.Descriptor.DBName] = oldValue;
            }

            return new ParamOperationResult(oldValue);
        }

        public IStorageObject SelectLevel()
        {
            var searchForm = GUI.ObjListSearchFormBase<AccessLevel>.CreateAccessLevelSearchForm();
            AccessLevel result;
            // Null when the search form could not be created or the search ended without a choice.
            if (searchForm == null || !searchForm.DoSearch(out result))
            {
                return null;
            }

            return result;
        }

        internal ExtentionData(ICoreConnector coreConnector, Person person)
        {
            CoreConnector = coreConnector;
            _person = person;
            _fieldsCache = new Dictionary<string, object>();
        }

        /// <summary>
        /// Writes each cached original back and skips fields that are no longer present. The cache
        /// is not cleared, so repeated calls restore the same values. Restored fields still report
        /// Changed because the setter is used.
        /// </summary>
        internal void RevertChangedParams()
        {
            foreach (var cache in _fieldsCache)
            {
                var field = _person.Fields.FirstOrDefault(f => f.Descriptor.DBName == cache.Key);
                if (null != field)
                {
                    field.Value = cache.Value;
                }
            }
        }
    }
}

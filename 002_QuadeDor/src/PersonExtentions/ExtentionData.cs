/*
 * Gives a person extension controlled access to the person being edited. It reads fields and
 * writes them with type checks, looks up access levels and custom identifiers in core storage, and
 * shows dialogs for reading a card or picking a level. Storage and reader calls go through
 * CoreSingleton.Get(), while field access uses the Person passed to the internal constructor.
 * Written fields are recorded in _fieldsCache so that RevertChangedParams can later write the
 * cached values back onto the person.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using QuadeDor;
using QuadeDor.StorageObjects;

namespace PersonExtentions
{
    public sealed class ExtentionData
    {
        #region Types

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

        /// <summary>
        /// Result of a field operation. Failure results built by SetPersonParam carry the parameter
        /// name in Value, except the unknown-type case, which carries null.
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

        #endregion


        #region Fields

        private readonly Person _person;
        /// <summary>
        /// Keyed by field DBName and holding one entry per field, since only the first write of a
        /// field adds it.
        /// </summary>
        private Dictionary<string, object> _fieldsCache;
        public readonly ICoreConnector CoreConnector;

        #endregion

        #region Properties

        public string PersonId { get { return _person.CoreId; } }

        public Guid PersonGuid { get { return _person.CoreGuid; } }

        #endregion

        #region Methods

        /// <summary>
        /// Returns access levels for "LEVEL". For any other type registered in ObjParamsInfos it
        /// returns the custom identifiers whose CoreType matches, and otherwise an empty sequence.
        /// "LEVEL" never consults ObjParamsInfos.
        /// </summary>
        public IEnumerable<IStorageObject> GetStorageObjects(string coreType)
        {
            var account_manager_run = CoreSingleton.Get();
            switch (coreType)
            {
                case "LEVEL":
                    return account_manager_run.Storage.AccessLevels;

                default:
                    if (CoreSingleton.Get().Storage.ObjParamsInfos.ContainsKey(coreType))
                        return CoreSingleton.Get().Storage.CustomIdentifiers.Where(ci => ci.CoreType == coreType);
                    break;
            }

            return Enumerable.Empty<AccessLevel>();
        }

        /// <summary>
        /// True when at least one controllable reader is available; ReadCard applies the same test
        /// before showing its form.
        /// </summary>
        public bool CanReadCard { get { return CoreSingleton.Get().Root.GetAvaliableControlReaders().Count > 0; } }

        /// <summary>
        /// Returns null both when no reader is available and when the read dialog closes with
        /// anything but OK.
        /// </summary>
        public ReadCardData ReadCard()
        {
            var avaliableReaders = CoreSingleton.Get().Root.GetAvaliableControlReaders();
            if (avaliableReaders.Count == 0)
                return null;

            var readForm = new QuadeDor.GUI.PersonReadCardForm(CoreSingleton.Get().Root, avaliableReaders, _person);
            return readForm.ShowDialog() == DialogResult.OK ? readForm.CardResult : null;
        }

        /// <summary>
        /// Looks the field up by DBName; an unknown name and a field whose value is null both
        /// return null.
        /// </summary>
        public object GetPersonParam(string paramName)
        {
            var field = _person.Fields.FirstOrDefault(f => f.Descriptor.DBName == paramName);
            return field == null ? null : field.Value;
        }

        /// <summary>
        /// Checks in order: null value, field existence, value type against the field's DB type,
        /// then uniqueness. The first failure returns its error and leaves the field unchanged.
        /// </summary>
        public ParamOperationResult SetPersonParam(string paramName, object value)
        {
            if (value == null)
                return new ParamOperationResult(ParamOperationErrors.Null, "Параметр не может быть null", paramName);

            var field = _person.Fields.FirstOrDefault(f => f.Descriptor.DBName == paramName);
            if (field == null)
                return new ParamOperationResult(ParamOperationErrors.NotExists, "Параметр не существует", paramName);
            
            switch (field.Descriptor.DBType)
            {
                case FieldDBTypes.Boolean:
                    if(!(value is bool))
                        return new ParamOperationResult(ParamOperationErrors.WrongType, "Несоответствие типу", paramName);
                    break;

                case FieldDBTypes.DateTime:
                    if (!(value is DateTime))
                        return new ParamOperationResult(ParamOperationErrors.WrongType, "Несоответствие типу", paramName);
                    break;

                // Accepts every integral primitive including char, so a long or ulong passes
                // whatever its size; float, double and decimal are rejected.
                case FieldDBTypes.Integer:
                    if (!(value is byte || value is sbyte ||
                            value is char ||
                            value is short || value is ushort ||
                            value is int || value is uint ||
                            value is long || value is ulong))
                        return new ParamOperationResult(ParamOperationErrors.WrongType, "Несоответствие типу", paramName);
                    break;

                case FieldDBTypes.String:
                    if (!(value is string))
                        return new ParamOperationResult(ParamOperationErrors.WrongType, "Несоответствие типу", paramName);
                    break;

                default:
                    return new ParamOperationResult(ParamOperationErrors.SystemError, string.Format("Unknown field type: '{0}'", field.Descriptor.DBType), null);
            }

            // The uniqueness check reads the new value from the field itself, so the value is set
            // first and put back to oldValue if the check fails.
            var oldValue = field.Value;
            field.Value = value;
            string description;
            if (!_person.ValidateUniqieField(field, out description))
            {
                field.Value = oldValue;
                return new ParamOperationResult(ParamOperationErrors.Dublication, description, paramName);
            }

            if(!_fieldsCache.ContainsKey(field.Descriptor.DBName))
                _fieldsCache[field.Descriptor.DBName] = tmp;
            return new ParamOperationResult(tmp);
        }

        public IStorageObject SelectLevel()
        {
            var levelSearchForm = QuadeDor.GUI.ObjListSearchFormBase<QuadeDor.StorageObjects.AccessLevel>.CreateAccessLevelSearchForm();
            AccessLevel returnValue;
            return (levelSearchForm != null && levelSearchForm.DoSearch(out returnValue)) ? returnValue : null;
        }

        #endregion
        #region ctor

        /// <summary>
        /// Each instance starts with an empty cache, so a revert covers only writes made through
        /// this instance.
        /// </summary>
        internal ExtentionData(ICoreConnector coreConnector, Person person)
        {
            this.CoreConnector = coreConnector;
            _person = person;
            _fieldsCache = new Dictionary<string, object>();
        }

        /// <summary>
        /// Writes each cached value back onto the field with the same DBName; names not found among
        /// the person's fields are skipped.
        /// </summary>
        internal void RevertChangedParams()
        {
            foreach(var cache in _fieldsCache)
            {
                var field = _person.Fields.FirstOrDefault(f => f.Descriptor.DBName == cache.Key);
                if(field != null)
                    field.Value = cache.Value;
            }
        }

        #endregion
    }
}

/*
 * Base for tree nodes that carry per-field display settings read from the node's parameters.
 * FillFieldsMap rebuilds a map from field descriptors to a mode and category by scanning the
 * FIELDS and then the EXTRA_FIELDS parameter groups, and onSetParams reruns it after each
 * parameter change. GetFieldOptions then answers for each descriptor. The level_id and cards
 * entries set LevelsMode and CardsMode instead of going into the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DRAREREX.Misc;
using QuadeDor.StorageObjects;

namespace QuadeDor.Objects
{
    //Базовый класс для правовых узлов
    abstract class AmFieldsTreeBase : AmTreeBase
    {
        #region Свойства

        /// <summary>
        /// Maps each descriptor to its mode and category; an empty map means no field was
        /// configured, which GetFieldOptions treats as showing everything.
        /// </summary>
        Dictionary<CustomFieldDescriptor, Tuple<FieldModes, string>> _fieldSync;

        internal FieldModes CardsMode { get; private set; }
        internal FieldModes LevelsMode { get; private set; }

        #endregion

        #region Конструкторы

        protected AmFieldsTreeBase(Msg message)
            : base(message)
        {
        }

        protected AmFieldsTreeBase(string id, JaldeRen.CreateChildDelegate creator)
            : base(id, creator)
        {
        }

        #endregion

        #region Настройка - старт

        /// <summary>
        /// Reads &lt;exDBName&gt;.field.count, then for each index i the field name at
        /// &lt;exDBName&gt;.field.i and its mode at &lt;exDBName&gt;.mode.i; for example,
        /// EXTRA_FIELDS.field.count = 2 reads indices 0 and 1. Names without a matching descriptor
        /// are skipped, and a repeated descriptor keeps the last entry written.
        /// </summary>
        void assignFields(string exDBName, IEnumerable<CustomFieldDescriptor> descriptors)
        {
            int fieldCount = DrarerexParams.GetParamAsInt32(string.Format("{0}.field.count", exDBName));
            for (int i = 0; i < fieldCount; i++)
            {
                string dbName = DrarerexParams.GetParam(string.Format("{0}.field.{1}", exDBName, i));
                if (dbName == "level_id")
                    LevelsMode = (FieldModes)DrarerexParams.GetParamAsInt32(string.Format("{0}.mode.{1}", exDBName, i));

                else if (dbName == "cards")
                    CardsMode = (FieldModes)DrarerexParams.GetParamAsInt32(string.Format("{0}.mode.{1}", exDBName, i));

                else
                {
                    CustomFieldDescriptor fieldDescriptor = descriptors.FirstOrDefault(f => f.DBName == dbName);
                    if (fieldDescriptor != null)
                        _fieldSync[fieldDescriptor] = new Tuple<FieldModes, string>((FieldModes)DrarerexParams.GetParamAsInt32(string.Format("{0}.mode.{1}", exDBName, i))
                            , DrarerexParams.GetParam(string.Format("{0}.category.{1}", exDBName, i)));
                }
            }
        }

        internal void FillFieldsMap(Storage storage)
        {
            if (storage != null)
            {
                _fieldSync = new Dictionary<CustomFieldDescriptor, Tuple<FieldModes, string>>();

                // Standard fields are read first, so an EXTRA_FIELDS entry for the same descriptor
                // overwrites them.
                assignFields("FIELDS", CoreUtils.GetStdPersonFieldDescriptors());
                assignFields("EXTRA_FIELDS", storage.CustomPersonFieldDescriptors);
            }
        }

        #endregion

        #region Настройка - рабочая

        internal Tuple<FieldModes, string> GetFieldOptions(CustomFieldDescriptor descriptor)
        {
            // With an unconfigured map every field is Full, with its standard default category or
            // an empty string.
            if (_fieldSync.Count == 0)
            {
                string category;
                if (!CoreUtils.TryGetStandartPersonFieldDefCategory(descriptor, out category))
                    category = string.Empty;
                return Tuple.Create(FieldModes.Full, category);
            }

            Tuple<FieldModes, string> options;
            return _fieldSync.TryGetValue(descriptor, out options)
                ? options
                : Tuple.Create(FieldModes.Hidden, string.Empty);
        }

        #endregion

        #region Обработчики служебных сообщений

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            FillFieldsMap(CoreSingleton.Get().Storage);
        }

        #endregion
    }
}

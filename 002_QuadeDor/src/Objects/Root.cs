using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DRAREREX.Misc;
using QuadeDor.GUI;
using QuadeDor.StorageObjects;

namespace QuadeDor.Objects
{
    /// <summary>
    /// The AccountManager's own core object (the id the program starts with). Its parameters
    /// carry the operator, the database, the lock/activation state and the settings; its
    /// children are the user rights, department types and work-time support objects. It holds
    /// the storage loaded by CoreWorker, keeps it in step with the core's object messages and
    /// raises the core's answers (card read, PIN, cameras, extension messages) to the GUI.
    /// </summary>
    internal class Root : AmFieldsTreeBase
    {
        Storage _storage;
        MainForm _mainForm;

        internal Root(string id, JaldeRen.CreateChildDelegate creator) : base(id, creator) { }

        #region Events

        /// <summary>The storage is loaded: the waiting form closes and the main window opens.</summary>
        internal event EventHandler Initialized;
        internal event EventHandler<ReadCardArgs> OnCardRead;
        internal event EventHandler<PinResultArgs> OnPinResult;
        internal event EventHandler<CamOptionsArgs> OnCamOptions;
        internal event EventHandler<ExtentionMessageArgs> OnExtentionMessage;
        internal event EventHandler<PersonRegionChangedArgs> OnPersonRegionChanged;
        internal event EventHandler OnSettingsChanged;

        #endregion

        #region Parameters of the AM object

        /// <summary>OLE DB connection string of the core's database (reports, WT utility).</summary>
        internal string ConnectionString
        {
            get
            {
                string password;
                // The password comes encrypted with the data source's and this object's guids.
                if (!DBUtils.TryDecryptString(DrarerexParams.GetParamAsGuid("ds_guid"), DrarerexParams.GetParamAsGuid("guid"),
                        DrarerexParams.GetParam("db_pass"), out password))
                    password = string.Empty;
                return string.Format("Provider=SQLOLEDB;{0};User ID={1};Password={2}",
                    DrarerexParams.GetParam("db_data"), DrarerexParams.GetParam("db_login"), password);
            }
        }

        /// <summary>The core id of the operator's person.</summary>
        internal string LoggedUserId { get { return DrarerexParams.GetParam("operator_id"); } }

        /// <summary>Editing is refused while the core has the AM object locked.</summary>
        internal bool CurrentLockStatus { get { return DrarerexParams.GetParamAsInt32("locked") == 1; } }

        /// <summary>The main window hides itself while the AM object is not activated.</summary>
        internal bool CurrentActivationStatus { get { return DrarerexParams.GetParam("activated") != "0"; } }

        /// <summary>Card format settings of persons without a department type.</summary>
        internal CardsSettings CardsSettings { get; } = new CardsSettings();

        /// <summary>The operator's right (AM_USER_RIGHT named by right_id), null when none.</summary>
        UserRight currentRight
        {
            get
            {
                var rightId = DrarerexParams.GetParam("right_id");
                return string.IsNullOrEmpty(rightId) ? null : FindFirstChild<UserRight>(r => r.CoreId == rightId, false);
            }
        }

        #endregion

        #region Storage and start

        internal Storage GetStorage() { return _storage; }

        /// <summary>CoreWorker hands over the loaded storage; the settings of the AM object apply to it.</summary>
        internal void SetStorage(Storage storage)
        {
            _storage = storage;
            storage.ObjectAdded += onStorageAdded;
            storage.ObjectUpdated += onStorageUpdated;
            storage.ObjectDeleted += onStorageDeleted;
            CoreSingleton.Get().Init(this, DrarerexParams.GetParam("photo_format"));
            // No list of the operator's departments reaches the AM (the core marks later ones by
            // "is_visible_for_user"): every loaded department is shown.
            storage.UpdateDepartmentsVisibility(storage.Departments.Select(d => d.CoreId).ToList());
            applySettings();
            foreach (var child in FindAllChildren<AmFieldsTreeBase>())
                child.FillFieldsMap(storage);
            FillFieldsMap(storage);
            Initialized?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Settings the core keeps in the AM object's parameters, read again on every change.</summary>
        void applySettings()
        {
            var core = CoreSingleton.Get();
            core.UpdateWindowPlacement();
            core.UpdateRights(DrarerexParams);
            core.UpdateDuplicationSettings(DrarerexParams);
            core.UpdatePINCodeSettings(DrarerexParams);
            core.UpdateFieldsColorSettings(DrarerexParams);
            core.UpdateLevelsAccessData(DrarerexParams.GetParam("levels_data"));
            core.UpdateTimeZonesData(DrarerexParams.GetParam("timezones_data"));
            CardsSettings.Update(DrarerexParams.GetParam("cards_settings"));
            // The face server that checks person photos, when the AM object names one.
            FirserverRestAPI.Get().Init(DrarerexParams.GetParam("firserver_host"), DrarerexParams.GetParam("firserver_id"),
                (ushort)DrarerexParams.GetParamAsInt32("firserver_port"));
            if (_storage != null)
                core.ChangeLoggedPerson(_storage.Persons.FirstOrDefault(p => p.CoreId == LoggedUserId));
            // The window settings are kept per AM object and operator.
            RegistryGUIHelper.Initialize(CoreId, core.LoggedPerson == null ? Guid.Empty : core.LoggedPerson.CoreGuid);
        }

        /// <summary>Before a new main window is built: the operator and settings may have changed.</summary>
        internal void RefreshVolatileData()
        {
            if (_storage != null)
                applySettings();
        }

        /// <summary>The main window, once loaded, shows the storage.</summary>
        internal void SetMainForm(MainForm form)
        {
            _mainForm = form;
            if (_storage != null)
                form.RefreshAllViews(_storage);
        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            CardsSettings.Update(message.GetParam("cards_settings"));
            if (_storage != null)
                applySettings();
        }

        protected override void onSetParams(Msg oldParams)
        {
            if (_storage == null)
                return;
            base.onSetParams(oldParams);
            applySettings();
            runOnGui(() => OnSettingsChanged?.Invoke(this, EventArgs.Empty));
        }

        #endregion

        #region Messages from the core

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case "CARD_READ":
                    OnCardRead?.Invoke(this, new ReadCardArgs(message.GetParam("reader_type"), message.GetParam("reader_id"),
                        message.GetParam("facility"), message.GetParam("card"), message.ContainsParam("tabnum") ? message.GetParam("tabnum") : null));
                    return;
                case "PIN_RESULT":
                    OnPinResult?.Invoke(this, new PinResultArgs(message));
                    return;
                case "CAMS_OPTIONS":
                    OnCamOptions?.Invoke(this, camOptions(message));
                    return;
                case "PEXT_MESSAGE":
                case "TREE_RESULT":
                    OnExtentionMessage?.Invoke(this, new ExtentionMessageArgs(message, message.GetParamAsGuid("pext_session_guid")));
                    return;
            }
            if (_storage != null)
                processObjectMessage(message);
        }

        /// <summary>
        /// Object messages of the core's database (their "objtype" names the table) keep the
        /// storage in step; the storage's events reach the main window, which refreshes the
        /// views that show the object and ends a wait for it.
        /// </summary>
        void processObjectMessage(Msg message)
        {
            switch (message.Action)
            {
                case "CREATE_OBJECT":
                case "UPDATE_OBJECT":
                    runOnGui(() => _storage.UpdateObject(message));
                    break;
                case "DELETE_OBJECT":
                    runOnGui(() => _storage.DeleteObject(message));
                    break;
            }
        }

        void onStorageAdded(object sender, StorageObject obj) { _mainForm?.ObjectCreated(obj); }
        void onStorageUpdated(object sender, StorageObject obj) { _mainForm?.ObjectUpdated(obj); }
        void onStorageDeleted(object sender, StorageObject obj) { _mainForm?.ObjectRemoved(obj); }

        void runOnGui(Action action)
        {
            var form = _mainForm;
            if (form != null && form.IsHandleCreated && form.InvokeRequired)
                form.BeginInvoke(action);
            else
                action();
        }

        /// <summary>cam.count cameras, each cam.N.id/address/name/stream/compress.</summary>
        static CamOptionsArgs camOptions(Msg message)
        {
            var options = new List<CamOptionsArgs.CamOption>();
            int count = message.GetParamAsInt32("cam.count");
            for (int i = 0; i < count; i++)
                options.Add(new CamOptionsArgs.CamOption(message.GetParamAsInt32("cam." + i + ".id"), message.GetParam("cam." + i + ".address"),
                    message.GetParam("cam." + i + ".name"), message.GetParamAsInt32("cam." + i + ".stream"), message.GetParamAsInt32("cam." + i + ".compress")));
            return new CamOptionsArgs(options);
        }

        #endregion

        #region Requests to the core

        void send(Msg message)
        {
            MessageSender.SendMsg(ref message);
        }

        /// <summary>Arms (or disarms) a control reader: its next card comes back as CARD_READ.</summary>
        internal void SetupReadCardFromReader(Reader reader, string personId, bool on)
        {
            var message = new Msg(CoreType, CoreId, on ? AmEvents.BEGIN_READ_CARD : AmEvents.END_READ_CARD);
            message.SetParam("reader_type", reader.CoreType);
            message.SetParam("reader_id", reader.CoreId);
            message.SetParam("person_id", personId ?? string.Empty);
            send(message);
        }

        /// <summary>Asks a PIN generator for a PIN for the person; the answer carries the request guid.</summary>
        internal Guid SetupGeneratePin(PinGenerator generator, Person person)
        {
            var request = Guid.NewGuid();
            var message = new Msg(generator.CoreType, generator.CoreId, AmEvents.CREATE_PIN);
            message.SetParam("request", request.ToString());
            message.SetParam("person_id", person.CoreId ?? string.Empty);
            message.SetParam("person_guid", person.CoreGuid.ToString());
            send(message);
            return request;
        }

        /// <summary>Moves persons between regions by an access event at the reader (entry or exit).</summary>
        internal void EmulateAccessEvent(List<Person> persons, Reader reader, bool entry)
        {
            foreach (var person in persons)
            {
                var message = new Msg(reader.CoreType, reader.CoreId, entry ? "ACCESS_IN" : "ACCESS_OUT");
                message.SetParam("param0", person.CoreId);
                message.SetParam("region_id", (entry ? reader.RegionIn : reader.RegionOut).CoreId);
                send(message);
            }
        }

        /// <summary>The readers the AM object names as its control readers (control_readers, comma separated ids).</summary>
        internal List<Reader> GetAvaliableControlReaders()
        {
            var ids = DrarerexParams.GetParam("control_readers").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return _storage == null ? new List<Reader>() : _storage.Readers.Where(r => ids.Contains(r.CoreId)).ToList();
        }

        #endregion

        #region Rights and department types

        internal void ProcessRemoveRightDependentObject(UserRight right)
        {
            if (right.CoreId == DrarerexParams.GetParam("right_id"))
                runOnGui(() => OnSettingsChanged?.Invoke(this, EventArgs.Empty));
        }

        internal void ProcessUpdateRightDependentObject(AmFieldsTreeBase changed, Msg oldParams)
        {
            runOnGui(() => OnSettingsChanged?.Invoke(this, EventArgs.Empty));
        }

        internal void ProcessUpdateDepartmentTypeIconChange(int typeIndex, int iconIndex)
        {
            runOnGui(() => OnSettingsChanged?.Invoke(this, EventArgs.Empty));
        }

        DepartmentType depType(int typeIndex)
        {
            return typeIndex == 0 ? null : FindFirstChild<DepartmentType>(d => d.TypeIndex == typeIndex, false);
        }

        /// <summary>The stricter of two modes (Full is the least strict, NotVisible the most).</summary>
        static FieldModes stricter(FieldModes a, FieldModes b) { return (int)a >= (int)b ? a : b; }

        static bool isHidden(FieldModes mode) { return mode == FieldModes.Hidden || mode == FieldModes.NotVisible; }

        FieldModes fieldMode(int typeIndex, CustomFieldDescriptor descriptor, out string category)
        {
            var right = currentRight;
            var rightOptions = right == null ? Tuple.Create(FieldModes.Full, string.Empty) : right.GetFieldOptions(descriptor);
            var type = depType(typeIndex);
            var typeOptions = type == null ? Tuple.Create(FieldModes.Full, rightOptions.Item2) : type.GetFieldOptions(descriptor);
            category = string.IsNullOrEmpty(typeOptions.Item2) ? rightOptions.Item2 : typeOptions.Item2;
            return stricter(rightOptions.Item1, typeOptions.Item1);
        }

        /// <summary>True when the field is hidden for persons of this department type.</summary>
        internal bool GetFieldOptionsByDepTypeIndex(int typeIndex, CustomFieldDescriptor descriptor, out bool hidden, out string category)
        {
            hidden = isHidden(fieldMode(typeIndex, descriptor, out category));
            return hidden;
        }

        internal bool GetFieldOptionsByDepTypeIndex(int typeIndex, CustomFieldDescriptor descriptor, out bool hidden, out bool isReadonly, out string category)
        {
            var mode = fieldMode(typeIndex, descriptor, out category);
            hidden = isHidden(mode);
            isReadonly = mode == FieldModes.Readonly || mode == FieldModes.Disabled;
            return hidden;
        }

        /// <summary>For a selection of several types: hidden if hidden for any, and likewise read-only and required.</summary>
        internal bool GetFieldOptionsByDepTypeIndexes(IEnumerable<int> typeIndexes, CustomFieldDescriptor descriptor,
            out bool isReadonly, out bool isRequired, out string category)
        {
            bool hidden = false;
            isReadonly = isRequired = false;
            category = string.Empty;
            foreach (var index in typeIndexes)
            {
                string cat;
                var mode = fieldMode(index, descriptor, out cat);
                hidden |= isHidden(mode);
                isReadonly |= mode == FieldModes.Readonly || mode == FieldModes.Disabled;
                isRequired |= mode == FieldModes.Required;
                if (string.IsNullOrEmpty(category))
                    category = cat;
            }
            return hidden;
        }

        internal void GetCardsAndLevelsModesByDepTypeIndex(int typeIndex, out FieldModes cardsMode, out FieldModes levelsMode)
        {
            var right = currentRight;
            var type = depType(typeIndex);
            cardsMode = stricter(right == null ? FieldModes.Full : right.CardsMode, type == null ? FieldModes.Full : type.CardsMode);
            levelsMode = stricter(right == null ? FieldModes.Full : right.LevelsMode, type == null ? FieldModes.Full : type.LevelsMode);
        }

        /// <summary>Each mode with the type indexes that have it.</summary>
        internal void GetCardsAndLevelsModesByDepTypeIndexes(IEnumerable<int> typeIndexes,
            out Dictionary<FieldModes, HashSet<int>> cardsModes, out Dictionary<FieldModes, HashSet<int>> levelsModes)
        {
            cardsModes = new Dictionary<FieldModes, HashSet<int>>();
            levelsModes = new Dictionary<FieldModes, HashSet<int>>();
            foreach (var index in typeIndexes)
            {
                FieldModes cards, levels;
                GetCardsAndLevelsModesByDepTypeIndex(index, out cards, out levels);
                if (!cardsModes.ContainsKey(cards)) cardsModes[cards] = new HashSet<int>();
                cardsModes[cards].Add(index);
                if (!levelsModes.ContainsKey(levels)) levelsModes[levels] = new HashSet<int>();
                levelsModes[levels].Add(index);
            }
        }

        internal bool IsFieldHiddenByRights(CustomFieldDescriptor descriptor)
        {
            var right = currentRight;
            return right != null && isHidden(right.GetFieldOptions(descriptor).Item1);
        }

        internal bool IsCardsHiddenByRights()
        {
            var right = currentRight;
            return right != null && isHidden(right.CardsMode);
        }

        internal bool IsLevelsHiddenByRights()
        {
            var right = currentRight;
            return right != null && isHidden(right.LevelsMode);
        }

        /// <summary>The icon and name of a department type (the person icon when it has none).</summary>
        internal Icon GetDepTypeIconAndName(int typeIndex, out string name)
        {
            var type = depType(typeIndex);
            name = type == null ? string.Empty : type.DrarerexParams.GetParam("name");
            var image = type == null ? account_manager_run.Properties.Resources.person_small_png : type.IconPNG;
            return Icon.FromHandle(new Bitmap(image).GetHicon());
        }

        #endregion
    }
}

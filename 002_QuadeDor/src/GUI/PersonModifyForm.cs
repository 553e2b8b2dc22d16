/*
 * Edits one person record in a WinForms dialog: standard and custom fields in two property grids,
 * cards, access levels, photo, worktime schedules and documents, plus shortcut buttons for person
 * extensions. The constructor clones the incoming person, and every edit goes to the clone, while
 * the original is kept for comparison at save time and for the comment tooltip. Cards are edited
 * either directly or through a card manager extension. That extension works on a temporary card
 * list through the ICardManager members, and the list is committed only when it reports success.
 * One image field holds the photo for the file, camera, crop, scan and extension handlers, and
 * OnSave turns it into core messages or a service field. Closing is blocked while a reader-written
 * card or a manager lock is pending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using AM.Extension.Infrastructure;
using AM.Extension.Model;

using DRAREREX.Misc;

using Newtonsoft.Json;

using QuadeDor.JsonObjects;
using QuadeDor.Objects;
using QuadeDor.StorageObjects;

using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    internal class PersonModifyForm : ModifyFormBase, ICardManager
    {
        /// <summary>
        /// Maximum number of extension shortcut buttons; it also fixes how many 28-pixel rows sit
        /// above the extra-fields grid in _exFieldsExtPanel.
        /// </summary>
        private static readonly int EXT_BUTTONS_COUNT =  5;

        /// <summary>
        /// Key/value bag shared with person extensions: passed by ref to each extension, given
        /// "fio" before the call, read back afterwards to update fields, and returned by
        /// GetExtentionResult. Nothing clears it while the form lives, so entries accumulate across
        /// extension runs.
        /// </summary>
        private Dictionary<string, object> _extentionParams = new Dictionary<string, object>();

        /// <summary>
        /// Camera list delivered by the core's OnCamOptions event; onCamOptions writes it, and
        /// onPhotoFromCamera reads it only after _camOptionsReset has been signalled.
        /// </summary>
        private List<CamOptionsArgs.CamOption> _camOptions;
        /// <summary>
        /// Signalled by onCamOptions so onPhotoFromCamera can wait, for at most three seconds, for
        /// the reply to its request.
        /// </summary>
        private AutoResetEvent _camOptionsReset;

        /// <summary>
        /// Current photo owned by this form; null means no photo, and the default picture is shown
        /// instead. The photo handlers replace it, and OnClosed disposes it.
        /// </summary>
        private Image _intialImage;
        /// <summary>
        /// _originalPerson is the object passed in; _person is its clone that receives all edits
        /// and is returned by GetResult.
        /// </summary>
        private Person _originalPerson, _person;
        /// <summary>
        /// Set whenever the photo is replaced or really removed; OnSave sends photo messages only
        /// when it is true.
        /// </summary>
        private bool _personPhotoChanged;
        /// <summary>
        /// Working copy of the card list during a card-manager session, null otherwise. While it is
        /// non-null, uniqueness checks and the ICardManager members use it instead of
        /// _person.Cards.
        /// </summary>
        private List<Person.Card> _managerCardsCache;

        /// <summary>
        /// Extension buttons in display order; the button at index i sits in row i of
        /// _exFieldsExtPanel.
        /// </summary>
        private List<ExtensionButtonControl> _extButtons;
        /// <summary>
        /// DB names of the fields flagged as required, filled by getPersonProperties during
        /// onFormLoad and passed to validation in OnSave.
        /// </summary>
        private List<string> _requiredFieldsDBNames; 

        /// <summary>
        /// EXIF orientation tag id, used by onPhotoFromFile to auto-rotate loaded images.
        /// </summary>
        private static readonly int EXIF_ORIENTATION_PROP_ID = 0x0112;
        /// <summary>
        /// Shows the person's comment field while the pointer hovers over the photo;
        /// refreshCommentToolTip keeps it up to date.
        /// </summary>
        private ToolTip _commentToolTip;
        /// <summary>
        /// True after a card reader uploaded and locked a card. While set, every card action is
        /// disabled and closing is blocked, until OnSave clears it.
        /// </summary>
        private bool _smartCardWritten = false;

        /// <summary>
        /// Identifies this form when its saved layout parameters are stored and looked up, as in
        /// OnShown.
        /// </summary>
        protected override Guid formGuid
        {
            get
            {
                return Utils.PERSON_MODIFY_GUID;
            }
        }

        /// <summary>
        /// Client size used when no saved layout exists.
        /// </summary>
        protected override Size defaultFormClienSize
        {
            get
            {
                return new Size(670, 637);
            }
        }

        /// <summary>
        /// Restores the four splitter positions from saved parameters; the two property grids are
        /// restored later, in OnShown.
        /// </summary>
        protected override void applyGUIParamsEx(ViewGUIParamsBase guiParams)
        {
            ParamsSplitConatainer.Setup(_mainSplitter, guiParams.Controls, null);
            ParamsSplitConatainer.Setup(_fieldsSplitter, guiParams.Controls, null);
            ParamsSplitConatainer.Setup(_cardLevelsSplitter, guiParams.Controls, null);
            ParamsSplitConatainer.Setup(_cardLevelsPhotoSplitter, guiParams.Controls, null);
        }

        /// <summary>
        /// Captures the client size, the four splitters and both property grids so the layout can
        /// be saved, then restored by applyGUIParamsEx and OnShown.
        /// </summary>
        protected override ViewGUIParamsBase createViewParams()
        {
            return new ViewGUIParamsBase(ClientSize, new List<ParamsControl>()
            {
                new ParamsSplitConatainer(_mainSplitter),
                new ParamsSplitConatainer(_fieldsSplitter),
                new ParamsSplitConatainer(_cardLevelsSplitter),
                new ParamsSplitConatainer(_cardLevelsPhotoSplitter),
                new ParamsPropertyGrid(_fieldsGrid),
                new ParamsPropertyGrid(_exFieldsGrid)
            });
        }

        /// <summary>
        /// Wires the menus, caption, icon, photo and tooltips once the controls exist. It reads
        /// _person and _intialImage, so the constructor calls it only after InitializeComponent and
        /// after those fields are set.
        /// </summary>
        private void postInitialization()
        {
            // edit cards context menu
            _cardsList.ContextMenuStrip = new ContextMenuStrip();
            // The card context menu reuses the same menu item instances whose visibility
            // updateCardListMenuVisibility toggles.
            _cardsList.ContextMenuStrip.Items.AddRange(new ToolStripMenuItem[]
            {
                _cardsAddMenuItem,
                _cardsRemoveMenuItem,
                _cardsReadMenuItem
            });

            // access levels
            _levelsControl.Setup(_person, true, true);

            // edit photo context menu
            _personPhoto.ContextMenuStrip = new ContextMenuStrip();
            _personPhoto.ContextMenuStrip.Items.AddRange(new ToolStripMenuItem[]
            {
                _photoAssignMenuItem,
                _photoRemoveMenuItem,
                _photoCropMenuItem,
                _photoExtentionsMenuItem,
                _passportScanMenuItem,
                _networkFolderMenuItem
            });

            // Crop needs a photo of at least 128 by 128 pixels, as checked by isCropPossible.
            _photoCropButton.Enabled = isCropPossible();

            // Passport scanning is offered when any one of the three recognition services is
            // enabled; onPassportRoutine picks among them in the same order.
            var scanVisible = Properties.Settings.Default.AbbyyAPIEnabled 
                || Properties.Settings.Default.ContentAIAPIEnabled
                || Properties.Settings.Default.ScanifyAPIEnabled;
            _passportScanMenuItem.Visible = scanVisible;
            _scanButton.Enabled = scanVisible;
            // The documents folder entry appears only when a network folder path is configured.
            _networkFolderMenuItem.Visible = !string.IsNullOrEmpty(Properties.Settings.Default.NetworkFolder);

            // valuechanged event
            _fieldsGrid.PropertyValueChanged += onFieldsGridValueChanged;
            
            // The caption shows the person's name and either the core id or, for a person without
            // a core id, the "create" text.
            Text = string.Format(Properties.Resources.GUIPersonModFormCaptionFormat, _person.GetPersonFIO(), 
                string.IsNullOrWhiteSpace(_person.CoreId) ? Properties.Resources.GUIPersonModFormCaptionCreate : _person.CoreId);

            // cancel
            _personCancelButton.Click += OnCancel;

            // photo
            _personPhoto.Image = (_intialImage == null) ? Properties.Resources.person_default_photo : _intialImage;

            Text = string.Format(Properties.Resources.GUIPersonModFormCaptionFormat, _person.GetPersonFIO(),
                string.IsNullOrWhiteSpace(_person.CoreId) ? Properties.Resources.GUIPersonModFormCaptionCreate : _person.CoreId);

            // A non-zero type index gets its icon and type name from the root object, and the name
            // is appended to the caption in brackets.
            if (_person.TypeIndex != 0)
            {
                string depTypeName;
                Icon = CoreSingleton.Get().Root.GetDepTypeIconAndName(_person.TypeIndex, out depTypeName);
                Text = string.Format("{0} [{1}]", Text, depTypeName);
            }

            _commentToolTip = new ToolTip();
            _commentToolTip.AutomaticDelay = 500;
            _commentToolTip.AutoPopDelay = 10000;

            // Without the worktime feature the three worktime tabs are removed; OnSave then also
            // skips copying schedules and documents.
            if (!CoreSingleton.Get().Storage.WorktimeFeature)
            {
                _levelAndWTTab.TabPages.Remove(_schedulesPage);
                _levelAndWTTab.TabPages.Remove(_exculpatoryPage);
                _levelAndWTTab.TabPages.Remove(_overtimePage);
            }
            
            refreshCommentToolTip();
        }

        /// <summary>
        /// Re-evaluates the comment tooltip after any edit in the main grid.
        /// </summary>
        private void onFieldsGridValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            refreshCommentToolTip();
        }

        /// <summary>
        /// Builds the editor for a person. When depTypeIndex is given it overrides the clone's type
        /// index, which then drives field options, card and level modes, and the caption.
        /// </summary>
        internal PersonModifyForm(Person person, Image initialImage, int? depTypeIndex)
        {
            // The clone must be assigned before InitializeComponent, because that method builds
            // the worktime controls from _person's owner schedules and documents.
            _originalPerson = person;
            _person = person.Clone() as Person;

            if (depTypeIndex.HasValue)
                _person.TypeIndex = depTypeIndex.Value;

            // An initial image is kept only for a person that already has a core id. It is cloned
            // so the form can dispose its own copy without touching the caller's image.
            _intialImage = (string.IsNullOrEmpty(person.CoreId) || initialImage == null) ? null : (Image)initialImage.Clone();
            _personPhotoChanged = false;

            // Pairs of reader core guid and extension type GUID saved earlier; the loop below
            // gives each matching menu item a button.
            var avaliableButtons = RegistryGUIHelper.Get().GetExtensionButtons().ToList();

            _extButtons = new List<ExtensionButtonControl>();

            _requiredFieldsDBNames = new List<string>();

            InitializeComponent();
            // The face-check label is shown only when the face service is initialised;
            // checkFirserverFace writes its results there.
            if (FirserverRestAPI.Get().Inited)
            {
                _firInfoLabel.Visible = true;
            }

            postInitialization();

            _camOptionsReset = new AutoResetEvent(false);
            JaldeRen.GUIHelper.SetListViewDoubleBuffered(_cardsList);

            var isNew = string.IsNullOrWhiteSpace(person.CoreId);
            var personExtentions = CoreSingleton.Get().PersonExtentions;
            var root = CoreSingleton.Get().Root;
            // Readers that have at least one card manager extension for their type; see
            // getReaderToCardManagers.
            var readerToCardManagers = getReaderToCardManagers();
            if (readerToCardManagers.Count == 0)
                _cardsManagementButton.Visible = false;
            else
            {
                // With exactly one reader and one manager, that manager is shown on the button.
                // Otherwise the last-used manager is restored from the registry by reader core
                // guid and visible name, and without a match the button keeps its default look.
                if (readerToCardManagers.Count == 1 && readerToCardManagers.First().Value.Count == 1)
                    setCardManagerButton(readerToCardManagers.First().Value.First());
                else
                {
                    var regLastMgr = RegistryGUIHelper.Get().GetLastCardManager();
                    if (regLastMgr != null)
                    {
                        var lastMgrReader = readerToCardManagers.FirstOrDefault(p => p.Key.CoreGuid == regLastMgr.Item1);
                        if (lastMgrReader.Value != null)
                        {
                            var lastMgr = lastMgrReader.Value.FirstOrDefault(m => m.VisibleName == regLastMgr.Item2);
                            if (lastMgr != null)
                                setCardManagerButton(lastMgr);
                        }
                    }
                }
            }

            // With no buttons the grid starts at row 0 and spans all EXT_BUTTONS_COUNT + 1 rows,
            // six in total; addExtensionButton shrinks the span.
            _exFieldsExtPanel.SuspendLayout();
            _exFieldsExtPanel.SetRow(_exFieldsGrid, 0);
            _exFieldsExtPanel.SetRowSpan(_exFieldsGrid, EXT_BUTTONS_COUNT + 1);

            if (personExtentions == null || personExtentions.Count == 0)
                _photoExtentionsMenuItem.Visible = false;
            else
            {
                foreach (var extention in personExtentions)
                {
                    // Extensions marked for existing users only are skipped when the person has no
                    // core id yet.
                    if (isNew && extention.OnlyForExistedUsers)
                        continue;

                    // A fresh reader list is taken for each extension and narrowed to the core
                    // types that extension supports; one menu item is made for each extension and
                    // reader pair.
                    var suitableReaders = root.GetAvaliableControlReaders();
                    suitableReaders.RemoveAll(sr => ! extention.SuitableReaders.Contains(sr.CoreType));
                    foreach (var reader in suitableReaders)
                    {
                        var extMenuItem = new PersonExtentionMenuItem(extention, reader, onPersonExtentionByMenu);
                        _photoExtentionsMenuItem.DropDownItems.Add(extMenuItem);
                        // Buttons are recreated for the saved pairs; false leaves the registry
                        // untouched, since the list is being rebuilt from it.
                        if (avaliableButtons.Any(p => p.Item1 == reader.CoreGuid 
                            && p.Item2 == extention.GetType().GUID))
                            addExtensionButton(extMenuItem, false);
                    }
                }
            }
            _exFieldsExtPanel.ResumeLayout();
            // The extensions menu is shown only if at least one item was added, which also hides
            // it when every extension was skipped for a new person.
            _photoExtentionsMenuItem.Visible = _photoExtentionsMenuItem.DropDownItems != null && _photoExtentionsMenuItem.DropDownItems.Count > 0;
        }

        /// <summary>
        /// Shows the manager's image on the button when it has one. The tooltip is the manager's
        /// visible name, or the generic caption when that name is empty.
        /// </summary>
        private void setCardManagerButton(ICardManagerExtension manager)
        {
            if (manager.ExtensionImage != null)
                _cardsManagementButton.BackgroundImage = manager.ExtensionImage;
            _buttonsToolTip.SetToolTip(_cardsManagementButton, string.IsNullOrEmpty(manager.VisibleName) 
                ? Properties.Resources.GUICardManagerCaption : manager.VisibleName);
        }

        /// <summary>
        /// Removes a button, moves each remaining button to the row equal to its index, moves the
        /// grid to the first free row and rewrites the saved button list. Does nothing if the
        /// button is not in the list.
        /// </summary>
        private void removeExtensionButton(ExtensionButtonControl buttonControl)
        {
            if (!_extButtons.Remove(buttonControl))
                return;

            buttonControl.OnExtButtonPressed -= (s, e) => onPersonExtension(buttonControl.LinkedMenuItem);
            
            _exFieldsExtPanel.SuspendLayout();
            _exFieldsExtPanel.Controls.Remove(buttonControl);
            for (var i = 0; i < _extButtons.Count; i++)
                _exFieldsExtPanel.SetRow(_extButtons[i], i);
            // Example with 3 buttons left: the buttons take rows 0 to 2, and the grid sits at row
            // 3 spanning 5 - 3 + 1 = 3 rows.
            _exFieldsExtPanel.SetRow(_exFieldsGrid, _extButtons.Count);
            _exFieldsExtPanel.SetRowSpan(_exFieldsGrid, EXT_BUTTONS_COUNT - _extButtons.Count + 1);
            _exFieldsExtPanel.ResumeLayout();
            RegistryGUIHelper.Get().SetExtensionButtons(_extButtons.Select(
                b => Tuple.Create(b.LinkedMenuItem.Reader.CoreGuid, b.LinkedMenuItem.Extension.GetType().GUID)));
        }

        /// <summary>
        /// Adds a button for a menu item in the next free row and pushes the grid down one row;
        /// ignored once EXT_BUTTONS_COUNT buttons exist. updateRegistry is false while the
        /// constructor replays saved buttons.
        /// </summary>
        private void addExtensionButton(PersonExtentionMenuItem menuItem, bool updateRegistry)
        {
            if (_extButtons.Count >= EXT_BUTTONS_COUNT)
                return;

            var button = new ExtensionButtonControl(menuItem);
            button.OnExtButtonPressed += (s, e) => onPersonExtension(button.LinkedMenuItem);
            button.Dock = DockStyle.Fill;
            _extButtons.Add(button);

            // Example: after the first add, Count is 1, so the grid moves to row 1 and spans 5
            // rows while the new button goes to row 0.
            _exFieldsExtPanel.SetRow(_exFieldsGrid, _extButtons.Count);
            _exFieldsExtPanel.SetRowSpan(_exFieldsGrid, EXT_BUTTONS_COUNT - _extButtons.Count + 1);
            _exFieldsExtPanel.Controls.Add(button, 0, _extButtons.Count - 1);
            if (updateRegistry)
                RegistryGUIHelper.Get().SetExtensionButtons(_extButtons.Select(
                    b => Tuple.Create(b.LinkedMenuItem.Reader.CoreGuid, b.LinkedMenuItem.Extension.GetType().GUID)));
        }

        /// <summary>
        /// Sets the original person's comment field as the photo's tooltip. All tooltips are
        /// cleared instead when the field is missing or empty, or when the field-options lookup for
        /// the owner's type index returns true.
        /// </summary>
        private void refreshCommentToolTip()
        {
            // отображение комментария на вкладке с изображением фото

            var commentField = _originalPerson.Fields.FirstOrDefault(f => f.Descriptor.DBName == "comment");

            if (commentField == null || string.IsNullOrEmpty(commentField.Value as string))
            {
                _commentToolTip.RemoveAll();
                return;
            }

            string error;
            bool readonly_X, hidden_X;
            if (CoreSingleton.Get().Root.GetFieldOptionsByDepTypeIndex(_originalPerson.Owner.TypeIndex
                , commentField.Descriptor, out hidden_X, out readonly_X, out error))
            {
                _commentToolTip.RemoveAll();
                return;
            }

            _commentToolTip.SetToolTip(_personPhoto, commentField.Value as string);
        }

        /// <summary>
        /// Releases the photo owned by the form before the base close handling runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (_intialImage != null)
            {
                _intialImage.Dispose();
                _intialImage = null;
            }

            base.OnClosed(e);
        }

        /// <summary>
        /// Returns the shared extension parameter bag, including any values extensions added while
        /// the form was open.
        /// </summary>
        internal override Dictionary<string, object> GetExtentionResult()
        {
            return _extentionParams;
        }

        /// <summary>
        /// Runs one extension against one reader. It opens a core connector for the reader and, if
        /// the extension asks for it, sends session start and end reactions around the run. The
        /// extension edits _extentionParams; afterwards entries whose key matches a field DB name
        /// update that field, and a "service_photo" image becomes the new photo.
        /// </summary>
        private void onPersonExtension(PersonExtentionMenuItem item)
        {
            if (item == null)
                return;

            using (var core = new CoreConnectorImpl(CoreSingleton.Get().Root, item.Reader.CoreType
                , item.Reader.CoreId))
            {
                bool sendSessionStatus = item.Extension.IsNotifySessionStatus(item.Reader.CoreType);
                if (sendSessionStatus)
                    core.DoReact("PEXT_SESSION_STARTED");

                // The full name is refreshed before each run so the extension sees the current
                // value.
                _extentionParams["fio"] = _person.GetPersonFIO();

                var data = new ExtentionData(core, _person);

                item.Extension.ProcessExtension(data, ref _extentionParams);

                if (sendSessionStatus)
                    core.DoReact("PEXT_SESSION_ENDED");


                // Only keys that match a field's DB name change fields; other keys stay in the bag
                // for GetExtentionResult.
                var gridUpdated = false;
                foreach (var param in _extentionParams)
                {
                    var field = _person.Fields.FirstOrDefault(f => f.Descriptor.DBName == param.Key);
                    if (field != null && field.Value != param.Value)
                    {
                        field.Value = param.Value;
                        gridUpdated = true;
                    }
                }
                // The extra-fields grid is redrawn only when a field actually received a value.
                if (gridUpdated)
                    _exFieldsGrid.Refresh();

                if (_extentionParams.ContainsKey("service_photo"))
                {
                    // сервисное фото
                    var servicePhoto = _extentionParams["service_photo"] as Image;
                    // The photo entry is taken out of the bag so a later run does not apply it
                    // again and GetExtentionResult does not hand it out.
                    _extentionParams.Remove("service_photo");

                    if (servicePhoto != null)
                    {
                        // The image from the bag becomes the form's photo and is marked for
                        // saving.
                        _intialImage = servicePhoto;
                        _personPhotoChanged = true;
                        _personPhoto.Image = _intialImage;

                        GC.Collect();
                    }
                }
            }
        }

        /// <summary>
        /// Menu click handler. With Shift held it toggles a shortcut button for the item: an
        /// existing button is removed, otherwise one is added if a slot is free and the list is
        /// saved. Without Shift it runs the extension.
        /// </summary>
        private void onPersonExtentionByMenu(object sender, EventArgs e)
        {
            var item = sender as PersonExtentionMenuItem;
            if (item == null)
                return;

            if (ModifierKeys.HasFlag(Keys.Shift))
            {
                var extButton = _extButtons.FirstOrDefault(t => t.LinkedMenuItem == item);
                if (extButton != null)
                {
                    removeExtensionButton(extButton);
                    return;
                }

                if (_extButtons.Count < EXT_BUTTONS_COUNT)
                {
                    _exFieldsExtPanel.SuspendLayout();
                    addExtensionButton(item, true);
                    _exFieldsExtPanel.ResumeLayout();
                }
            }
            else
                onPersonExtension(item);
        }

        /// <summary>
        /// Sends the current photo to the face service in the background and shows the outcome in
        /// _firInfoLabel: the error text, an invalid-face message when no faces come back, or the
        /// first face's quality as a percentage.
        /// </summary>
        private void checkFirserverFace()
        {
            if (_intialImage == null || !FirserverRestAPI.Get().Inited)
                return;

            // The image is copied and JPEG-encoded to base64 on the UI thread, so the background
            // task never touches _intialImage.
            var photo = new Bitmap(_intialImage);
            var ms = new MemoryStream();
            photo.Save(ms, ImageFormat.Jpeg);
            ms.Flush();
            string base64Image = Convert.ToBase64String(ms.ToArray());
            ms.Close();

            System.Threading.Tasks.Task.Run(() =>
            {
                string resultError;
                JFacesResponse msgResult;
                var checkSucceeded = FirserverRestAPI.Get().TryCheckPersonPhoto(base64Image, out msgResult, out resultError);
                // The form may have closed while the request ran; without a window handle, Invoke
                // cannot reach the UI thread.
                if (!IsHandleCreated)
                    return;

                if (!checkSucceeded)
                {
                    Invoke(new Action(() => { _firInfoLabel.Text = resultError; }));
                    return;
                }

                if (msgResult == null || msgResult.Faces == null || msgResult.Faces.Length == 0)
                {
                    Invoke(new Action(() => { _firInfoLabel.Text = Properties.Resources.GUIPersonModFirFaceInvalid; }));
                    return;
                }

                // Quality is multiplied by 100 for display, so 0.87 is shown as 87.
                Invoke(new Action(() => {
                    _firInfoLabel.Text = string.Format(Properties.Resources.GUIPersonModFirFaceDataFmt,
                        msgResult.Faces[0].Quality * 100);
                }));
            });
        }

        /// <summary>
        /// Crop is allowed only for a photo at least 128 pixels wide and 128 high; a 200 by 100
        /// photo gives false.
        /// </summary>
        private bool isCropPossible()
        {
            const int MIN_SIZE = 128;

            return _intialImage != null && _intialImage.Size.Width >= MIN_SIZE && _intialImage.Size.Height >= MIN_SIZE;
        }

        /// <summary>
        /// Updates the remove and crop entries, and the crop button, just before the photo's
        /// context menu can open. Any exception is swallowed so that hovering never fails.
        /// </summary>
        private void onPersonPhotoMouseEnter(object sender, EventArgs e)
        {
            try
            {
                _photoRemoveMenuItem.SetVisibility(_intialImage != null);
                _photoCropMenuItem.SetVisibility(isCropPossible());
                _photoCropButton.Enabled = isCropPossible();
            }
            catch
            {
            }
        }

        /// <summary>
        /// When the NotifyInitialPhoto setting is on, sends the photo as a JPEG base64
        /// "NOTIFY_PHOTO" message for the person. onPhotoFromCamera calls it right after a capture.
        /// </summary>
        private void notifyPhotoIfNecessary()
        {
            if (!Properties.Settings.Default.NotifyInitialPhoto)
                return;

            // Skips when a person that already has a core id has no photo.
            if (_intialImage == null && !string.IsNullOrWhiteSpace(_person.CoreId))
                return;

            // is another image has been set
            using (var bitmapToNotify = _intialImage.Clone() as Image)
            {
                var memStream = new MemoryStream();
                bitmapToNotify.Save(memStream, ImageFormat.Jpeg);
                bitmapToNotify.Dispose();
                memStream.Flush();

                var msg = new Msg("PERSON", _person.CoreId, "NOTIFY_PHOTO");
                msg.SetParam("base64", Convert.ToBase64String(memStream.ToArray()));
                msg.SetParamInt("core_global", 0); // индикатор локального кора
                memStream.Dispose();
                CoreSingleton.Get().Send(msg);
            }
            GC.Collect();
        }

        /// <summary>
        /// Loads a photo from a bmp, jpg or png file, straightens it by its EXIF orientation, makes
        /// it the current photo and starts the face check. If loading fails, a warning is shown and
        /// the old photo stays.
        /// </summary>
        private void onPhotoFromFile(object sender, EventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                Filter =
                "Image files|*.bmp;*.jpg;*.png;|" +
                "Bitmap files (*.bmp)|*.bmp|" +
                "JPEG files (*.jpg)|*.jpg|" +
                "PNG files (*.png)|*.png"
            };

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                Image tempImage;
                if (!Utils.LoadImageFormFile(dlg.FileName, out tempImage, true))
                {
                    MessageBox.Show(
                        Properties.Resources.GUIPersonPhotoOpenError,
                        Properties.Resources.GUILogicActionDecline,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    return;
                }

                // автоповорот картинки, если в метаданных содержится соответствующая информация
                if (tempImage.PropertyItems.Any(p => p.Id == EXIF_ORIENTATION_PROP_ID))
                {
                    var exifOrientation = tempImage.PropertyItems.FirstOrDefault(p => p.Id == EXIF_ORIENTATION_PROP_ID);

                    // Value 6 turns the image 90 degrees clockwise, 8 turns it 270 and 3 turns it
                    // 180; any other value is only traced.
                    switch (exifOrientation.Value.First())
                    {
                        case 6:
                            tempImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 8:
                            tempImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        case 3:
                            tempImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        default:
                            Trace.WriteLine(string.Format("am: unknown image orientation {0}", exifOrientation.Value.First()));
                            break;
                    }

                    // After rotating, the tag is set to 1 so the stored orientation matches the
                    // pixels, and anything that reads the tag later does not turn the image again.
                    exifOrientation.Value[0] = 1;
                    tempImage.SetPropertyItem(exifOrientation);
                }

                // The loaded image becomes the photo and is marked for saving; the crop button is
                // then enabled according to its size.
                _intialImage = tempImage;
                _personPhotoChanged = true;
                _personPhoto.Image = _intialImage;
                _photoCropButton.Enabled = isCropPossible();
                checkFirserverFace();
            }
        }

        /// <summary>
        /// Disposes and clears the photo. Returns true only when there was one, so callers can tell
        /// whether anything was removed.
        /// </summary>
        private bool destroyCurrentPersonPhoto()
        {
            if (_intialImage != null)
            {
                _intialImage.Dispose();
                _intialImage = null;

                GC.Collect();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the default picture. The change flag is set only when a photo really existed, so
        /// removing from an empty state sends nothing on save.
        /// </summary>
        private void onRemovePhoto(object sender, EventArgs e)
        {
            _personPhoto.Image = Properties.Resources.person_default_photo;

            if (destroyCurrentPersonPhoto())
                _personPhotoChanged = true;

            _photoCropButton.Enabled = false;
        }

        /// <summary>
        /// Opens the crop dialog on the current photo and replaces the photo with the chosen
        /// rectangle; the same 128-pixel minimum as isCropPossible applies.
        /// </summary>
        private void onCropPhoto(object sender, EventArgs e)
        {
            if (_intialImage == null || _intialImage.Size.Width < 128 || _intialImage.Size.Height < 128)
                return;

            var form = new PhotoCropForm(_intialImage);
            if (form.ShowDialog() == DialogResult.OK)
            {
                var rect = form.CropRectangle;
                form.Dispose();

                // The output bitmap has the rectangle's size, and DrawImage copies that source
                // rectangle to its top-left corner; a 100x120 rectangle at (40,30) becomes a
                // 100x120 image.
                var output = new Bitmap(rect.Width, rect.Height);
                var gfx = Graphics.FromImage(output);

                gfx.DrawImage(_intialImage, new Rectangle(0, 0, rect.Width, rect.Height), rect, GraphicsUnit.Pixel);
                gfx.Flush();
                gfx.Dispose();

                // The old photo is disposed only after it has been drawn from.
                destroyCurrentPersonPhoto();

                _intialImage = output;
                _personPhoto.Image = _intialImage;
                _personPhotoChanged = true;

                _photoCropButton.Enabled = isCropPossible();
            }
        }

        /// <summary>
        /// Asks the core for the camera list and blocks the UI thread for up to 3000 ms waiting for
        /// the reply. It then picks a camera, directly when there is only one and through
        /// SelectCamForm otherwise, and captures a photo. The capture is notified if configured,
        /// saved as a bitmap next to the executable and sent to the face check.
        /// </summary>
        private void onPhotoFromCamera(object sender, EventArgs e)
        {
            var core = CoreSingleton.Get();

            var msg = new Msg("AM", core.Root.CoreId, "GET_CAMS_OPTIONS");
            msg.SetParam("source_slave_name", Environment.MachineName);
            // The handler is attached before sending so that a fast reply is not missed, and it is
            // detached after the wait whatever the outcome.
            core.Root.OnCamOptions += onCamOptions;
            core.Send(msg);
            var optionsReceived = _camOptionsReset.WaitOne(3000);
            core.Root.OnCamOptions -= onCamOptions;
            if (!optionsReceived)
            {
                MessageBox.Show(Properties.Resources.GUIPersonErrorGetCameraList, Properties.Resources.GUILogicActionDecline,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (_camOptions.Count == 0)
            {
                MessageBox.Show(Properties.Resources.GUIPersonNoCameraSet, Properties.Resources.GUILogicActionDecline, 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            CamOptionsArgs.CamOption option = null;
            if (_camOptions.Count == 1)
                option = _camOptions.First();
            else
            {
                var savedCamId = RegistryGUIHelper.Get().GetLastCamForPhoto();
                // Zero means no camera was saved. A saved id preselects that camera; if it is not
                // in the list, FirstOrDefault gives null and nothing is preselected.
                if (savedCamId != 0)
                    option = _camOptions.FirstOrDefault(c => c.CoreId == savedCamId);

                var camSelectForm = new SelectCamForm(_camOptions, option);

                if (camSelectForm.ShowDialog() != DialogResult.OK)
                    return;

                option = camSelectForm.SelectedOption;
            }

            // Remembers the chosen camera for the next capture.
            RegistryGUIHelper.Get().SetLastCamForPhoto(option.CoreId);

            PersonCamPhotoForm camForm;
            try
            {
                // A missing file raised while the capture form is built is shown as an error and
                // ends the action.
                camForm = new PersonCamPhotoForm(option);
            }
            catch (FileNotFoundException ex)
            {
                MessageBox.Show(ex.Message, Properties.Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (camForm.ShowDialog() == DialogResult.OK)
            {
                // switch images, destroy old
                destroyCurrentPersonPhoto();

                _intialImage = camForm.CapturedImage;

                notifyPhotoIfNecessary();

                _personPhoto.Image = _intialImage;

                var coreId = CoreSingleton.Get().Root.CoreId;

                // The file is named "<root core id>.temp_person_photo.bmp" and placed in the
                // executable's folder.
                var pathString = string.Format(@"{0}\{1}.temp_person_photo.bmp",
                    Path.GetDirectoryName(Application.ExecutablePath), coreId);

                var btmp = new Bitmap(_intialImage);
                btmp.Save(pathString, ImageFormat.Bmp);
                btmp.Dispose();
                GC.Collect();

                checkFirserverFace();

                _personPhotoChanged = true;

                _photoCropButton.Enabled = isCropPossible();
            }
        }

        /// <summary>
        /// Runs when the core reports camera options; it stores them and wakes the thread waiting
        /// in onPhotoFromCamera.
        /// </summary>
        private void onCamOptions(object sender, CamOptionsArgs e)
        {
            _camOptions = e.Options;
            _camOptionsReset.Set();
        }

        #region Overrides VolatileFormBase

        /// <summary>
        /// The edited clone is the form's result.
        /// </summary>
        internal override StorageObject GetResult()
        {
            return _person;
        }

        #endregion

        /// <summary>
        /// Add and read entries show only when no card is selected and adding is allowed; remove
        /// shows only with a selection and when removing is allowed.
        /// </summary>
        private void updateCardListMenuVisibility()
        {
            bool canBeAdded, canBeRemoved, extManagerPossible;
            checkCardsActions(out canBeAdded, out canBeRemoved, out extManagerPossible);
            var noSelection = _cardsList.SelectedItems.Count == 0;

            _cardsAddMenuItem.SetVisibility(canBeAdded && noSelection);
            _cardsRemoveMenuItem.SetVisibility(canBeRemoved && !noSelection);
            _cardsReadMenuItem.SetVisibility(canBeAdded && noSelection);
        }

        /// <summary>
        /// Opens the person's folder under the configured network path, named by the person's core
        /// guid in braces (format "B"). A missing folder is created first. A missing base path, a
        /// failed create or a failed shell open is reported in a message box.
        /// </summary>
        private void onNetworkFolder(object sender, EventArgs e)
        {
            var baseFolder = Properties.Settings.Default.NetworkFolder;
            if (string.IsNullOrEmpty(baseFolder))
                return;

            if (!Directory.Exists(baseFolder))
            {
                MessageBox.Show(string.Format(QuadeDor.account_manager_run.Properties.Resources.GUINetworkPathUnavaliableFmt, baseFolder));
                return;
            }

            var folder = string.Format(@"{0}\{1:B}", baseFolder, _person.CoreGuid);
            if (!Directory.Exists(folder))
            {
                try
                {
                    Directory.CreateDirectory(folder);
                }
                catch (Exception ce)
                {
                    MessageBox.Show(string.Format(Properties.Resources.GUINetworkFolderCreateErrorFmt, ce.Message));
                    return;
                }
            }
            try
            {
                Process.Start(new ProcessStartInfo(folder) { Verb = "open" });
            }
            catch (Exception pe)
            {
                MessageBox.Show(pe.ToString());
            }
        }

        /// <summary>
        /// Runs document recognition with the first enabled engine: Abbyy, then ContentAI, then
        /// Scanify. On OK it takes the recognised photo and copies each recognised field into the
        /// person field with the same DB name.
        /// </summary>
        private void onPassportRoutine(object sender, EventArgs e)
        {
            DocRecognition.IRecognitionForm form;
            if (Properties.Settings.Default.AbbyyAPIEnabled)
                form = new RecognizeForm<DocRecognition.Abbyy.AbbyyEngine>();
            else if (Properties.Settings.Default.ContentAIAPIEnabled)
                form = new RecognizeForm<DocRecognition.ContentAI.ContentAIEngine>();
            else if (Properties.Settings.Default.ScanifyAPIEnabled)
                form = new RecognizeForm<DocRecognition.Scanify.Engine>();
            else
                return;

            if (form.ShowDialog() != DialogResult.OK)
                return;

            _intialImage = form.GetResultPhoto();
            _personPhotoChanged = true;

            _personPhoto.Image = _intialImage;

            var fields = form.GetResultFields();

            foreach (var resField in fields)
            {
                var personField = _person.Fields.FirstOrDefault(f => f.Descriptor.DBName == resField.Descriptor.DBName);
                if (personField != null)
                    personField.Value = resField.Value;
            }

            _fieldsGrid.Refresh();
        }

        private void cardListSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            updateCardListMenuVisibility();
        }
        /// <summary>
        /// Opens the setup dialog for the double-clicked card. An unchanged card, or one already in
        /// use, is ignored; otherwise the edited card replaces the old one at the same position.
        /// </summary>
        private void onCardsListDoubleClick(object sender, MouseEventArgs e)
        {
            if (!(_cardsList.SelectedItems[0] is CardListItem))
                return;

            var selectedCard = ((CardListItem)_cardsList.SelectedItems[0]).Card;

            var cardForm = new PersonCardSetupForm(selectedCard, _person.GetCardsSettings(CoreSingleton.Get().Root));
            if (cardForm.ShowDialog() == DialogResult.OK)
            {
                if (cardForm.Card.Equals(selectedCard)
                    || ! checkCardUniqueWithNotify(cardForm.Card))
                    return;

                _person.Cards[_person.Cards.IndexOf(selectedCard)] = cardForm.Card;
                refreshCardsListList();
            }
        }

        /// <summary>
        /// Maps each available control reader to the card manager extensions that support its core
        /// type. Readers without any are left out, so an empty map means no manager can be used.
        /// </summary>
        private Dictionary<Reader, List<ICardManagerExtension>> getReaderToCardManagers()
        {
            var core = CoreSingleton.Get();
            var result = core.Root.GetAvaliableControlReaders().Select(cr => new
            {
                Reader = cr,
                Managers = new List<ICardManagerExtension>( core.CardManagerExtentions.Where(cme => cme.SuitableReaders.Contains(cr.CoreType)) )
            }).Where(x => x.Managers.Count > 0).ToDictionary(k => k.Reader, v => v.Managers);
            return result;
        }

        /// <summary>
        /// Runs a card manager extension, which edits _managerCardsCache through the ICardManager
        /// members. On success the cache replaces the person's cards and the views are refreshed.
        /// On failure the lock state and the parameters changed through the data object are rolled
        /// back, and the cache is dropped.
        /// </summary>
        private void onManageCards(object sender, EventArgs e)
        {
            var readerToCardManagers = getReaderToCardManagers();
            if (readerToCardManagers.Count == 0)
            {
                MessageBox.Show(Properties.Resources.GUICardManagerAbsent, Properties.Resources.GUILogicActionDecline
                    , MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            Reader selectedReader;
            ICardManagerExtension selectedManager;
            // A chooser is shown when there is more than one reader or more than one manager, and
            // the picked manager is also shown on the button.
            if (readerToCardManagers.Count > 1 || (readerToCardManagers.First().Value.Count > 1))
            {
                var cardManForm = new PersonCardManagerForm(readerToCardManagers);

                if (cardManForm.ShowDialog() != DialogResult.OK)
                    return;

                selectedReader = cardManForm.SelectedReader;
                selectedManager = cardManForm.SelectedManager;

                setCardManagerButton(selectedManager);
            }
            else
            {
                selectedReader = readerToCardManagers.First().Key;
                selectedManager = readerToCardManagers.First().Value.First();
            }

            // The lock state from before the session is kept so that a failed session can restore
            // it.
            var oldState = ((ICardManager)this).IsLocked;
            _managerCardsCache = new List<Person.Card>(_person.Cards);
            var data = new ExtentionData(new CoreConnectorImpl(CoreSingleton.Get().Root
                , selectedReader.CoreType, selectedReader.CoreId), _person);

            if (selectedManager.ProcessCardsManagementExtension(data, this))
            {
                _person.Cards.Clear();
                _person.Cards.AddRange(_managerCardsCache);
                _managerCardsCache = null;
                refreshCardsListList();
                _fieldsGrid.Refresh();
                _exFieldsGrid.Refresh();
            }
            else
            {
                ((ICardManager)this).IsLocked = oldState;
                data.RevertChangedParams();
                _managerCardsCache = null;
            }
        }
        /// <summary>
        /// Reads a card from one of the available control readers and adds it as a new card if it
        /// is unique. If the reader uploaded and locked the card, cancel is disabled and closing
        /// stays blocked until saved. A personnel number read from the card goes into the "tabnum"
        /// field.
        /// </summary>
        private void onReadCard(object sender, EventArgs e)
        {
            var core = CoreSingleton.Get();
            var readers = core.Root.GetAvaliableControlReaders();

            if (readers.Count == 0)
            {
                MessageBox.Show(Properties.Resources.GUIPersonModNotAvaliableControlReaders, Properties.Resources.GUILogicActionDecline,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var cardReadForm = new PersonReadCardForm(core.Root, readers, _person);
            if (cardReadForm.ShowDialog() == DialogResult.OK)
            {
                var newCard = new Person.Card(cardReadForm.CardResult.Facility, cardReadForm.CardResult.CardCode, CardState.Added);
                if (!checkCardUniqueWithNotify(newCard))
                    return;

                _person.Cards.Add(newCard);

                if (cardReadForm.CardUploadedAndLocked)
                {
                    _smartCardWritten = true;
                    _personCancelButton.Enabled = false;
                }

                refreshCardsListList();

                if (cardReadForm.CardResult.TabNum != null)
                {
                    var f = _person.Fields.FirstOrDefault(t => t.Descriptor.DBName == "tabnum");
                    if (f != null)
                    {
                        f.Value = cardReadForm.CardResult.TabNum;
                        _fieldsGrid.Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// With one card selected, removes that card; with no selection, removes all cards; with no
        /// cards, does nothing.
        /// </summary>
        private void onRemoveCard(object sender, EventArgs e)
        {
            if (_cardsList.SelectedItems.Count == 1)
            {
                var selectedItem = _cardsList.SelectedItems[0] as CardListItem;
                if (selectedItem != null)
                    _person.Cards.Remove(selectedItem.Card);
            }
            else if (_person.Cards.Count > 0)
                _person.Cards.Clear();
            else
                return;

            refreshCardsListList();
        }
        /// <summary>
        /// Adds the card entered in the setup dialog, if it is unique.
        /// </summary>
        private void onAddCard(object sender, EventArgs e)
        {
            var cardForm = new PersonCardSetupForm(null, _person.GetCardsSettings(CoreSingleton.Get().Root));
            if (cardForm.ShowDialog() == DialogResult.OK 
                && checkCardUniqueWithNotify(cardForm.Card))
            {
                _person.Cards.Add(cardForm.Card);
                refreshCardsListList();
            }
        }

        /// <summary>
        /// Rejects a card that the working list already contains: the manager cache during a
        /// card-manager session, otherwise the person's cards. Also rejects a card held by another
        /// stored person, compared by core guid; that error names the person.
        /// </summary>
        private bool checkCardUniqie(Person.Card card, out string error)
        {
            if ((_managerCardsCache ?? _person.Cards).Contains(card))
            {
                error = Properties.Resources.GUIPersonCardAlreadyAssigneMe;
                return false;
            }

            var p = CoreSingleton.Get().Storage.Persons.FirstOrDefault(pr => pr.Cards.Contains(card));
            if (p != null && p.CoreGuid != _person.CoreGuid)
            {
                error = string.Format(Properties.Resources.GUIPersonCardAlreadyAssignFormat
                    , p.Name, p.CoreId);
                return false;
            }

            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Runs the same uniqueness check but shows any error in a message box.
        /// </summary>
        private bool checkCardUniqueWithNotify(Person.Card card)
        {
            string error;
            if (!checkCardUniqie(card, out error))
            {
                MessageBox.Show(error, Properties.Resources.GUILogicActionDecline,
                    MessageBoxButtons.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Computes which card actions are allowed. All stay false after a reader has written a
        /// card. Any card manager extension enables the manager button. If one of them restricts
        /// native management for an available reader's type, add and remove stay false; otherwise
        /// the person's card validation decides.
        /// </summary>
        private void checkCardsActions(out bool canBeAdded, out bool canBeRemoved, out bool extManagerPossible)
        {
            var core = CoreSingleton.Get();
            canBeAdded = false;
            canBeRemoved = false;
            extManagerPossible = false;
            // блокируем действия, если карта записана "интеллектуальным" считывателем
            if (_smartCardWritten)
                return;

            if (core.CardManagerExtentions.Count > 0)
            {
                extManagerPossible = true;
               
                foreach (var reader in core.Root.GetAvaliableControlReaders())
                {
                    if (core.CardManagerExtentions.Any(e => e.RestrictNativeCardManagement && e.SuitableReaders.Contains(reader.CoreType)))
                        return;
                }
            }

            var validationResult = _person.ValidateCards(core.Root, false);
            canBeAdded = validationResult.CanBeAdded;
            canBeRemoved = validationResult.CanBeRemoved;
        }

        /// <summary>
        /// Rebuilds the list from _person.Cards, attaching facility and code validation errors to
        /// each item, then refreshes menu visibility and button states. It also sets the manager
        /// button's visibility, overriding what the constructor chose.
        /// </summary>
        private void refreshCardsListList()
        {
            _cardsList.Items.Clear();
            var settings = _person.GetCardsSettings(CoreSingleton.Get().Root);
            foreach (var card in _person.Cards)
            {
                var validationErrors = new System.Text.StringBuilder();
                string error;
                if (!CardFieldSettingsExtension.ValidateValue(settings.FacilitySettings, card.Facility, out error))
                    validationErrors.AppendLine(error);
                if (!CardFieldSettingsExtension.ValidateValue(settings.CodeSettings, card.CardCode, out error))
                    validationErrors.AppendLine(error);

                _cardsList.Items.Add(new CardListItem(card, validationErrors.ToString()));
            }

            updateCardListMenuVisibility();

            bool canBeAdded, canBeRemoved, extManagerPossible;
            checkCardsActions(out canBeAdded, out canBeRemoved, out extManagerPossible);
            _cardAddButton.Enabled = canBeAdded;
            _cardRemoveButton.Enabled = canBeRemoved;
            _cardFromReaderButton.Enabled = canBeAdded;
            _cardsManagementButton.Visible = extManagerPossible;
        }

        /// <summary>
        /// Validates and finalises the edit; the name comes from the "name" field, which must
        /// exist. Validation messages are checked in order (card data, card limits, required
        /// fields, unique fields, other errors), and the first non-empty one is shown and aborts
        /// the save. Then events, audit fields, photo messages and worktime data are applied, and
        /// the dialog closes with OK.
        /// </summary>
        protected override void OnSave(object sender, EventArgs e)
        {
            _person.Name =_person.Fields.First(f => f.Descriptor.DBName == "name").Value as string;

            var core = CoreSingleton.Get();
            // _requiredFieldsDBNames was filled during onFormLoad.
            var validationResult = _person.Validate(core.Root, _requiredFieldsDBNames, false, false);
            if (!string.IsNullOrWhiteSpace(validationResult.CardsValidation.ValidationErrors))
            {
                MessageBox.Show(validationResult.CardsValidation.ValidationErrors, Properties.Resources.GUILogicActionDecline,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!string.IsNullOrWhiteSpace(validationResult.CardsValidation.LimitsError))
            {
                MessageBox.Show(validationResult.CardsValidation.LimitsError, Properties.Resources.GUILogicActionDecline,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!string.IsNullOrWhiteSpace(validationResult.RequiredOptionsError))
            {
                MessageBox.Show(validationResult.RequiredOptionsError, Properties.Resources.GUILogicActionDecline,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!string.IsNullOrWhiteSpace(validationResult.UniqueOptionsError))
            {
                MessageBox.Show(validationResult.UniqueOptionsError, Properties.Resources.GUILogicActionDecline,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!string.IsNullOrWhiteSpace(validationResult.OtherErrors))
            {
                MessageBox.Show(validationResult.OtherErrors, Properties.Resources.GUILogicActionDecline,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Only for a person the core already knows: each changed card-issuing combo field
            // whose value maps to an event name sends that event. The message carries the person
            // id, name, cards and this machine's name.
            if(!string.IsNullOrWhiteSpace(_person.CoreId))
            {
                foreach (var uniqueField in _person.Fields.FindAll(pf => pf.Changed &&  pf.Descriptor is PersonFieldComboCardIssuingDescriptor))
                {
                    var descr = uniqueField.Descriptor as PersonFieldComboCardIssuingDescriptor;
                    var value = descr.ValueToEventSync.FirstOrDefault(v => v.Key == uniqueField.Value as string);
                    if (! string.IsNullOrWhiteSpace(value.Value))
                    {
                        var msg = new Msg(core.Root.CoreType, core.Root.CoreId, value.Value);
                        msg.SetParam("person_id", _person.CoreId);
                        if(_person.Cards.Count > 0)
                        {
                            // Cards are joined with spaces, and param0 becomes "<full name>
                            // (<cards>)".
                            var cardDescr = String.Join(" ", _person.Cards.Select(c => c.ToString()).ToArray());
                            msg.SetParam("param0", string.Format("{0} ({1})", _person.GetPersonFIO(), cardDescr));
                            msg.SetParam("param2", cardDescr);
                        }

                        msg.SetParam("param1", _person.CoreId);
                        msg.SetParam("param3", Environment.MachineName);
                        CoreSingleton.Get().Send(msg);
                    }
                }
            }

            // Comparing the original and edited sequences decides whether who_card, who_level or
            // both get the logged-in person's name.
            if(!_originalPerson.Cards.SequenceEqual(_person.Cards))
                updatePersonWhoChange(_person, true);
            // назначение/удаление уровней доступа
            if(!_originalPerson.AccessLevels.SequenceEqual(_person.AccessLevels) 
                || !_originalPerson.LevelsTimes.SequenceEqual(_person.LevelsTimes))
                updatePersonWhoChange(_person, false); // false = isLevel

            // сохранение фотографии
            if (_personPhotoChanged)
            {
                // A removed photo sends REMOVE_FILE for the person.
                if(_intialImage == null)
                {
                    var msg = new Msg(core.Root.CoreType, core.Root.CoreId, "REMOVE_FILE");
                    msg.SetParam("person_id", _person.CoreId);
                    CoreSingleton.Get().Send(msg);
                }
                else
                {

                    var stream = new MemoryStream();
                    var photoWithNotify = new Bitmap(_intialImage);
                    photoWithNotify.Save(stream, ImageFormat.Jpeg);
                    photoWithNotify.Dispose();
                    GC.Collect();

                    var base64 = Convert.ToBase64String(stream.ToArray());
                    stream.Dispose();
                    // A new person has no core id yet, so the photo travels as a "service_photo"
                    // field; an existing person gets a SEND_FILE message instead.
                    if (string.IsNullOrWhiteSpace(_person.CoreId))
                        _person.Fields.Add(new PersonField(new CustomFieldDescriptor("service_photo", string.Empty, FieldDBTypes.String, null), base64));
                    else
                    {
                        // refresh user photo on cam monitor without backup file
                        var sendFileMsg = new Msg(core.Root.CoreType, core.Root.CoreId, "SEND_FILE");
                        sendFileMsg.SetParam("person_id", _person.CoreId);
                        sendFileMsg.SetParam("source", base64);
                        CoreSingleton.Get().Send(sendFileMsg);
                    }
                }
            }

            // interim: old worktime feature
            if (CoreSingleton.Get().Storage.WorktimeFeature)
            {
                // The worktime lists are replaced wholesale with what the controls hold;
                // exculpatory and overtime documents go into the same list.
                _person.Schedules.Clear();
                _person.Schedules.AddRange(_schedulesControl.GetResult());

                _person.Documents.Clear();
                _person.Documents.AddRange(_exculpatoryControl.GetResult());
                _person.Documents.AddRange(_overtimeControl.GetResult());
            }

            // signal to mediator
            ((ICardManager)this).IsLocked = false;
            // The lock and this flag are both cleared before DialogResult is set, because
            // OnClosing cancels the close while either is set.
            _smartCardWritten = false;
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// If the field exists, writes the logged-in person's full name into who_card for card
        /// changes or who_level for level changes; with nobody logged in it writes an empty string.
        /// </summary>
        private void updatePersonWhoChange(Person person, bool isCard)
        {
            var f = person.Fields.FirstOrDefault(t => t.Descriptor.DBName == (isCard ? "who_card" : "who_level"));
            if (f != null)
            {
                var whoPerson = CoreSingleton.Get().LoggedPerson;
                f.Value = whoPerson == null ? string.Empty : whoPerson.GetPersonFIO();
            }
        }

        /// <summary>
        /// Builds grid properties for the descriptors that have a matching person field, using the
        /// options for the single given type index. Hidden fields are left out of the grid, but
        /// their required flag is still recorded in requiredFieldsNames.
        /// </summary>
        List<CustomEditableProperty> getPersonProperties(int depTypeIndex, List<PersonField> personFields, IEnumerable<CustomFieldDescriptor> fieldDescriptors, List<string> requiredFieldsNames)
        {
            var result = new List<CustomEditableProperty>();
            var depTypeIndexes = new List<int>() { depTypeIndex };
            foreach (var exFieldDescriptor in fieldDescriptors)
            {
                var personField = personFields.FirstOrDefault(f => f.Descriptor.DBName == exFieldDescriptor.DBName);
                if (personField == null)
                    continue;

                bool readonly_X, hidden, required;
                var prop = Utils.GetPersonProperty(depTypeIndexes, personField, out required, out hidden, out readonly_X);
                if (prop != null && !hidden)
                {
                    result.Add(prop);

                    // An editable PIN code value gets a generate action only when a generator is
                    // configured, enabled, has a non-empty guid and exists in storage.
                    if(!readonly_X && prop.IsCustom && prop.Value is PINCodeCustomValue)
                    {
                        var generatorData = CoreSingleton.Get().PINCodeSettings.PinGenerator;
                        if (generatorData != null && generatorData.Use && generatorData.GeneratorGuid != Guid.Empty)
                        {
                            var generator = CoreSingleton.Get().Storage.PinGenerators.FirstOrDefault(g => g.CoreGuid ==  generatorData.GeneratorGuid);
                            if(generator != null)
                                (prop.Value as PINCodeCustomValue).SetPinGenerationAction
                                                                  (() => CoreSingleton.Get().Root.SetupGeneratePin(generator, _person));
                        }
                    }
                }
                if (required)
                    requiredFieldsNames.Add(personField.Descriptor.DBName);
            }
            return result;
        }

        /// <summary>
        /// Cancels closing and shows a message while a reader-written card is pending or a card
        /// manager lock is set.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (_smartCardWritten || ((ICardManager)this).IsLocked)
            {
                e.Cancel = true;
                MessageBox.Show(Properties.Resources.GUIPersonModCancelBlocked, Properties.Resources.GUILogicActionDecline,
                    MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            else
                base.OnClosing(e);
        }

        /// <summary>
        /// Restores the saved state of both property grids after the form is shown, when saved
        /// parameters exist for formGuid.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            ViewGUIParamsBase guiParams;
            if (VolatileGUIParametersHelper.Get().TryGetViewGUIParameters<ViewGUIParamsBase>(formGuid, out guiParams))
            {
                ParamsPropertyGrid.Setup(_fieldsGrid, guiParams.Controls);
                ParamsPropertyGrid.Setup(_exFieldsGrid, guiParams.Controls);
            }
        }

        /// <summary>
        /// Applies the card and level visibility modes for the person's type, fills the card list
        /// and both property grids, and starts the face check. If both are hidden, the whole
        /// cards/levels panel collapses. Read-only disables the control, and hidden collapses its
        /// half.
        /// </summary>
        private void onFormLoad(object sender, EventArgs e)
        {
            FieldModes cardMode, levelMode;
            CoreSingleton.Get().Root.GetCardsAndLevelsModesByDepTypeIndex(_person.TypeIndex, out cardMode, out levelMode);

            if(cardMode == FieldModes.NotVisible && levelMode == FieldModes.NotVisible)
            {
                _cardLevelsPhotoSplitter.Panel1Collapsed = true;
            }
            else
            { 

                if (cardMode == FieldModes.Readonly)
                    _cardsList.Enabled = false;
                if (cardMode == FieldModes.NotVisible)
                    _cardLevelsSplitter.Panel1Collapsed = true;

                if (levelMode == FieldModes.Readonly)
                    _levelsControl.Enabled = false;
                if (levelMode == FieldModes.NotVisible)
                    _cardLevelsSplitter.Panel2Collapsed = true;
            }
            refreshCardsListList();

            // The required list is rebuilt here, then filled by both getPersonProperties calls,
            // standard fields first and custom fields second.
            _requiredFieldsDBNames = new List<string>();

            _fieldsGrid.SelectedObject = new CustomType(
                getPersonProperties(_person.TypeIndex, _person.Fields, CoreUtils.GetStdPersonFieldDescriptors(), _requiredFieldsDBNames)
            );

            var exPFieldProperties = getPersonProperties(_person.TypeIndex, _person.Fields, CoreSingleton.Get().Storage.CustomPersonFieldDescriptors, _requiredFieldsDBNames);
            _exFieldsGrid.SelectedObject = new CustomType(exPFieldProperties);

            // With no visible custom fields, the right panel holding the extension buttons is
            // collapsed.
            if (exPFieldProperties.Count == 0)
                _fieldsSplitter.Panel2Collapsed = true;

            checkFirserverFace();
        }

        #region ICardManager

        /// <summary>
        /// Set by the card manager extension through the interface. OnClosing blocks closing while
        /// it is true, a failed manager session restores its earlier value, and OnSave clears it.
        /// </summary>
        bool ICardManager.IsLocked { get; set; }

        /// <summary>
        /// Null outside a card-manager session.
        /// </summary>
        IEnumerable<ICard> ICardManager.Cards
        {
            get
            {
                return _managerCardsCache;
            }
        }

        /// <summary>
        /// Minimum card count reported to managers: 0 for Indefinitely, -1 for Deprecated,
        /// otherwise the enum's numeric value.
        /// </summary>
        int ICardManager.LimitMin
        {
            get
            {
                var settings = CoreSingleton.Get().Root.CardsSettings;
                switch (settings.MinAmount)
                {
                    case CardCounts.Indefinitely:
                        return 0;
                    case CardCounts.Deprecated:
                        return -1;
                    default:
                        return (int)settings.MinAmount;
                }
            }
        }

        /// <summary>
        /// Maximum card count reported to managers: 999 for Indefinitely, -1 for Deprecated,
        /// otherwise the enum's numeric value.
        /// </summary>
        int ICardManager.LimitMax
        {
            get
            {
                var settings = CoreSingleton.Get().Root.CardsSettings;
                switch (settings.MaxAmount)
                {
                    case CardCounts.Indefinitely:
                        return 999;
                    case CardCounts.Deprecated:
                        return -1;
                    default:
                        return (int)settings.MaxAmount;
                }
            }
        }

        /// <summary>
        /// Checks facility format, then code format, then uniqueness, and returns the first failure
        /// as an InvalidData or NotUnique result prefixed with the field's caption.
        /// </summary>
        private bool tryValidateCardData(CardsSettings cs, string facility, string cardCode, out CardOperationResult errorResult)
        {
            string error;
            if (!CardFieldSettingsExtension.ValidateValue(cs.FacilitySettings, facility, out error))
            {
                errorResult = new CardOperationResult(CardOperationError.InvalidData, string.Format("{0}: {1}.", Properties.Resources.PersonFacility, error), null);
                return false;
            }
            if (!CardFieldSettingsExtension.ValidateValue(cs.CodeSettings, cardCode, out error))
            {
                errorResult = new CardOperationResult(CardOperationError.InvalidData, string.Format("{0}: {1}.", Properties.Resources.PersonCardNumber, error), null);
                return false;
            }
            if (!checkCardUniqie(new Person.Card(facility, cardCode, CardState.Added), out error))
            {
                errorResult = new CardOperationResult(CardOperationError.NotUnique, string.Format("{0}: {1}.", Properties.Resources.PersonCardNumber, error), null);
                return false;
            }
            
            errorResult = null;
            return true;
        }

        /// <summary>
        /// Adds a card to the manager cache after the limit and data checks. A Deprecated minimum
        /// or maximum refuses every change. With a maximum of 2 and 2 cards already in the cache,
        /// the add is refused because 2 &lt;= 2.
        /// </summary>
        CardOperationResult ICardManager.AddCard(string facility, string cardCode)
        {            
            var settings = _person.GetCardsSettings(CoreSingleton.Get().Root);
            if (settings.MinAmount == CardCounts.Deprecated || settings.MaxAmount == CardCounts.Deprecated)
                return new CardOperationResult(CardOperationError.Restricted, Properties.Resources.GUIPersonValidationCardsRestriction, null);

            if (settings.MaxAmount != CardCounts.Indefinitely && (int)settings.MaxAmount <= _managerCardsCache.Count)
                return new CardOperationResult(CardOperationError.InvalidMaxCount, string.Format(Properties.Resources.GUIPersonValidationCardsLimitMaxFmt, (int)settings.MaxAmount), null);

            CardOperationResult result;
            if (!tryValidateCardData(settings, facility, cardCode, out result))
                return result;

            var newCard = new Person.Card(facility, cardCode, CardState.Added);
            _managerCardsCache.Add(newCard);
            return new CardOperationResult(newCard);
        }

        /// <summary>
        /// Removes a card from the cache; a card the cache does not hold throws. With a minimum of
        /// 1 and 1 card in the cache, removal is refused because 1 &gt;= 1.
        /// </summary>
        CardOperationResult ICardManager.RemoveCard(ICard card)
        {
            var selectedCard = card as Person.Card;
            if (! _managerCardsCache.Contains(selectedCard))
                throw new InvalidOperationException("Unknown card to remove");

            var settings = _person.GetCardsSettings(CoreSingleton.Get().Root);
            if (settings.MinAmount == CardCounts.Deprecated || settings.MaxAmount == CardCounts.Deprecated)
                return new CardOperationResult(CardOperationError.Restricted, Properties.Resources.GUIPersonValidationCardsRestriction, null);

            if (settings.MinAmount != CardCounts.Indefinitely && (int)settings.MinAmount >= _managerCardsCache.Count)
                return new CardOperationResult(CardOperationError.InvalidMinCount, string.Format(Properties.Resources.GUIPersonValidationCardsLimitMinFmt, (int)settings.MinAmount), null);

            _managerCardsCache.Remove(selectedCard);
            // The returned copy carries Removed state; the cache itself no longer holds the card.
            return new CardOperationResult(new Person.Card(selectedCard.Facility, selectedCard.CardCode, CardState.Removed));
        }

        /// <summary>
        /// Replaces a cached card in place with a new Updated card after the restriction and data
        /// checks; a card the cache does not hold throws.
        /// </summary>
        CardOperationResult ICardManager.ChangeCard(ICard existedCard, string updatedFacility, string updatedCardCode)
        {
            var oldCard = existedCard as Person.Card;
            var index = _managerCardsCache.IndexOf(oldCard);
            if (index == -1)
                throw new InvalidOperationException("Unknown card to update");

            var settings = _person.GetCardsSettings(CoreSingleton.Get().Root);
            if (settings.MinAmount == CardCounts.Deprecated || settings.MaxAmount == CardCounts.Deprecated)
                return new CardOperationResult(CardOperationError.Restricted, Properties.Resources.GUIPersonValidationCardsRestriction, null);

            CardOperationResult result;
            if (!tryValidateCardData(settings, updatedFacility, updatedCardCode, out result))
                return result;

            var newCard = new Person.Card(updatedFacility, updatedCardCode, CardState.Updated);

            _managerCardsCache[index] = newCard;
            return new CardOperationResult(newCard);
        }

        /// <summary>
        /// Lets the manager ask the user for a new card; cancelling returns an Invalid result. The
        /// card is only returned and is not added to the cache here.
        /// </summary>
        CardOperationResult ICardManager.CreateCard()
        {
            var cardForm = new PersonCardSetupForm(null, _person.GetCardsSettings(CoreSingleton.Get().Root));
            if (cardForm.ShowDialog() != DialogResult.OK)
                return new CardOperationResult(CardOperationError.Invalid, Properties.Resources.GUICardsFmtAnyEmpty, null);
            return new CardOperationResult(cardForm.Card);
        }
        #endregion

        /// <summary>
        /// Disposes components, which owns _buttonsToolTip, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the control tree. It reads _person to create the worktime controls, and uses
        /// EXT_BUTTONS_COUNT to add that many 28-pixel rows and a 100% row to the extension panel.
        /// The client size comes from applyGUIParamsAndGetSize.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this._personSaveButton = new AM.GUI.Theme.ColorizedButton();
            this._personCancelButton = new AM.GUI.Theme.ColorizedButton();
            this._mainSplitter = new System.Windows.Forms.SplitContainer();
            this._cardLevelsPhotoSplitter = new System.Windows.Forms.SplitContainer();
            this._cardLevelsSplitter = new System.Windows.Forms.SplitContainer();
            this._cardsButtonsPanel = new System.Windows.Forms.TableLayoutPanel();
            this._cardsList = new AM.GUI.Theme.ColorizedListView();
            this._cardListHeader = new System.Windows.Forms.ColumnHeader();
            this._cardRemoveButton = new AM.GUI.Theme.ColorizedButton();
            this._cardAddButton = new AM.GUI.Theme.ColorizedButton();
            this._cardFromReaderButton = new AM.GUI.Theme.ColorizedButton();
            this._cardsManagementButton = new AM.GUI.Theme.ColorizedButton();
            this._photoButtonsPanel = new System.Windows.Forms.TableLayoutPanel();
            this._personPhoto = new System.Windows.Forms.PictureBox();
            this._fieldsGrid = new QuadeDor.GUI.TabbedPropertyGrid();
            this._exFieldsGrid = new QuadeDor.GUI.TabbedPropertyGrid();
            this._removePhotoButton = new AM.GUI.Theme.ColorizedButton();
            this._photoFromFileButton = new AM.GUI.Theme.ColorizedButton();
            this._photoFromCameraButton = new AM.GUI.Theme.ColorizedButton();
            this._photoCropButton = new AM.GUI.Theme.ColorizedButton();
            this._scanButton = new AM.GUI.Theme.ColorizedButton();
            this._fieldsSplitter = new System.Windows.Forms.SplitContainer();
            this._exFieldsExtPanel = new System.Windows.Forms.TableLayoutPanel();
            this._firInfoLabel = new System.Windows.Forms.Label();
            this._buttonsPanel = new System.Windows.Forms.Panel();
            this._levelsControl = new QuadeDor.GUI.PersonLevelsSetupControl();
            this._cardsAddMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._cardsRemoveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._cardsReadMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._passportScanMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._photoAssignMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._photoFromFileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._photoFromCameraMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._photoRemoveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._photoCropMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._photoExtentionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._networkFolderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._buttonsToolTip = new System.Windows.Forms.ToolTip(this.components);
            this._levelAndWTTab = new System.Windows.Forms.TabControl();
            this._levelsPage = new AM.GUI.Theme.ColorizedTabPage();
            this._schedulesPage = new AM.GUI.Theme.ColorizedTabPage();
            this._schedulesControl = new QuadeDor.GUI.Worktime.ModifySchedulesControl(this._person.Owner.Schedules, this._person.Schedules);
            this._exculpatoryPage = new AM.GUI.Theme.ColorizedTabPage();
            this._exculpatoryControl = new QuadeDor.GUI.Worktime.ModifyExculpatoryControl(this._person.Documents.Where(d => d.Document.DocType == WTDocumentTypes.Exculpatory));
            this._overtimePage = new AM.GUI.Theme.ColorizedTabPage();
            this._overtimeControl = new QuadeDor.GUI.Worktime.ModifyOvertimeControl(this._person.Documents.Where(d => d.Document.DocType == WTDocumentTypes.Overtime));
            ((System.ComponentModel.ISupportInitialize)(this._mainSplitter)).BeginInit();
            this._mainSplitter.Panel1.SuspendLayout();
            this._mainSplitter.Panel2.SuspendLayout();
            this._mainSplitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._cardLevelsPhotoSplitter)).BeginInit();
            this._cardLevelsPhotoSplitter.Panel1.SuspendLayout();
            this._cardLevelsPhotoSplitter.Panel2.SuspendLayout();
            this._cardLevelsPhotoSplitter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._cardLevelsSplitter)).BeginInit();
            this._cardLevelsSplitter.Panel1.SuspendLayout();
            this._cardLevelsSplitter.Panel2.SuspendLayout();
            this._cardLevelsSplitter.SuspendLayout();
            this._cardsButtonsPanel.SuspendLayout();
            this._photoButtonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._personPhoto)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fieldsSplitter)).BeginInit();
            this._fieldsSplitter.Panel1.SuspendLayout();
            this._fieldsSplitter.Panel2.SuspendLayout();
            this._fieldsSplitter.SuspendLayout();
            this._exFieldsExtPanel.SuspendLayout();
            this._buttonsPanel.SuspendLayout();
            this._levelAndWTTab.SuspendLayout();
            this._levelsPage.SuspendLayout();
            this._schedulesPage.SuspendLayout();
            this._exculpatoryPage.SuspendLayout();
            this._overtimePage.SuspendLayout();
            this.SuspendLayout();
            // 
            // _personSaveButton
            // 
            this._personSaveButton.Dock = System.Windows.Forms.DockStyle.Right;
            this._personSaveButton.Location = new System.Drawing.Point(486, 0);
            this._personSaveButton.Name = "_personSaveButton";
            this._personSaveButton.Size = new System.Drawing.Size(75, 23);
            this._personSaveButton.TabIndex = 16;
            this._personSaveButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonSave;
            this._personSaveButton.UseVisualStyleBackColor = true;
            this._personSaveButton.Click += new System.EventHandler(this.OnSave);
            // 
            // _personCancelButton
            // 
            this._personCancelButton.Dock = System.Windows.Forms.DockStyle.Right;
            this._personCancelButton.Location = new System.Drawing.Point(561, 0);
            this._personCancelButton.Name = "_personCancelButton";
            this._personCancelButton.Size = new System.Drawing.Size(75, 23);
            this._personCancelButton.TabIndex = 15;
            this._personCancelButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonCancel;
            this._personCancelButton.UseVisualStyleBackColor = true;
            // 
            // _levelsControl
            // 
            this._levelsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._levelsControl.Location = new System.Drawing.Point(0, 0);
            this._levelsControl.Margin = new System.Windows.Forms.Padding(0);
            this._levelsControl.Name = "_levelsControl";
            this._levelsControl.Size = new System.Drawing.Size(250, 170);
            this._levelsControl.TabIndex = 0;
            // 
            // _fieldsGrid
            // 
            this._fieldsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fieldsGrid.HelpVisible = false;
            this._fieldsGrid.Location = new System.Drawing.Point(0, 0);
            this._fieldsGrid.Name = "_fieldsGrid";
            this._fieldsGrid.Size = new System.Drawing.Size(315, 382);
            this._fieldsGrid.TabIndex = 17;
            // 
            // _mainSplitter
            // 
            this._mainSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainSplitter.Location = new System.Drawing.Point(0, 0);
            this._mainSplitter.Name = "_mainSplitter";
            this._mainSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _mainSplitter.Panel1
            // 
            this._mainSplitter.Panel1.Controls.Add(this._cardLevelsPhotoSplitter);
            // 
            // _mainSplitter.Panel2
            // 
            this._mainSplitter.Panel2.Controls.Add(this._fieldsSplitter);
            this._mainSplitter.Size = new System.Drawing.Size(636, 523);
            this._mainSplitter.SplitterDistance = 137;
            this._mainSplitter.TabIndex = 18;
            // 
            // _cardLevelsPhotoSplitter
            // 
            this._cardLevelsPhotoSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this._cardLevelsPhotoSplitter.Location = new System.Drawing.Point(0, 0);
            this._cardLevelsPhotoSplitter.Name = "_cardLevelsPhotoSplitter";
            // 
            // _cardLevelsPhotoSplitter.Panel1
            // 
            this._cardLevelsPhotoSplitter.Panel1.Controls.Add(this._cardLevelsSplitter);
            // 
            // _cardLevelsPhotoSplitter.Panel2
            // 
            this._cardLevelsPhotoSplitter.Panel2.Controls.Add(this._photoButtonsPanel);
            this._cardLevelsPhotoSplitter.Size = new System.Drawing.Size(636, 137);
            this._cardLevelsPhotoSplitter.SplitterDistance = 496;
            this._cardLevelsPhotoSplitter.TabIndex = 0;
            // 
            // _cardLevelsSplitter
            // 
            this._cardLevelsSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this._cardLevelsSplitter.Location = new System.Drawing.Point(0, 0);
            this._cardLevelsSplitter.Margin = new System.Windows.Forms.Padding(0);
            this._cardLevelsSplitter.Name = "_cardLevelsSplitter";
            // 
            // _cardLevelsSplitter.Panel1
            // 
            this._cardLevelsSplitter.Panel1.Controls.Add(this._cardsButtonsPanel);
            // 
            // _cardLevelsSplitter.Panel2
            // 
            this._cardLevelsSplitter.Panel2.Controls.Add(this._levelAndWTTab);
            this._cardLevelsSplitter.Size = new System.Drawing.Size(496, 137);
            this._cardLevelsSplitter.SplitterDistance = 133;
            this._cardLevelsSplitter.TabIndex = 0;
            // 
            // _cardsButtonsPanel
            // 
            this._cardsButtonsPanel.ColumnCount = 5;
            this._cardsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._cardsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._cardsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._cardsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._cardsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._cardsButtonsPanel.Controls.Add(this._cardRemoveButton, 0, 1);
            this._cardsButtonsPanel.Controls.Add(this._cardsList, 0, 0);
            this._cardsButtonsPanel.Controls.Add(this._cardAddButton, 1, 1);
            this._cardsButtonsPanel.Controls.Add(this._cardFromReaderButton, 2, 1);
            this._cardsButtonsPanel.Controls.Add(this._cardsManagementButton, 3, 1);
            this._cardsButtonsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._cardsButtonsPanel.Location = new System.Drawing.Point(0, 0);
            this._cardsButtonsPanel.Name = "_cardsButtonsPanel";
            this._cardsButtonsPanel.RowCount = 2;
            this._cardsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._cardsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._cardsButtonsPanel.Size = new System.Drawing.Size(133, 137);
            this._cardsButtonsPanel.TabIndex = 20;
            // 
            // _cardsList
            // 
            this._cardsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._cardListHeader});
            this._cardsButtonsPanel.SetColumnSpan(this._cardsList, 5);
            this._cardsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._cardsList.FullRowSelect = true;
            this._cardsList.GridLines = true;
            this._cardsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._cardsList.HideSelection = false;
            this._cardsList.Location = new System.Drawing.Point(0, 0);
            this._cardsList.Margin = new System.Windows.Forms.Padding(0);
            this._cardsList.MultiSelect = false;
            this._cardsList.Name = "_cardsList";
            this._cardsList.ShowItemToolTips = true;
            this._cardsList.Size = new System.Drawing.Size(133, 109);
            this._cardsList.TabIndex = 19;
            this._cardsList.UseCompatibleStateImageBehavior = false;
            this._cardsList.View = System.Windows.Forms.View.Details;
            this._cardsList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.cardListSelectionChanged);
            this._cardsList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onCardsListDoubleClick);
            // 
            // _cardListHeader
            // 
            this._cardListHeader.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonModFormPersonCards;
            this._cardListHeader.Width = 130;
            // 
            // _cardRemoveButton
            // 
            this._cardRemoveButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_cancel;
            this._cardRemoveButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._cardRemoveButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._cardRemoveButton.Location = new System.Drawing.Point(0, 109);
            this._cardRemoveButton.Margin = new System.Windows.Forms.Padding(0);
            this._cardRemoveButton.Name = "_cardRemoveButton";
            this._cardRemoveButton.Size = new System.Drawing.Size(28, 28);
            this._cardRemoveButton.TabIndex = 1;
            this._buttonsToolTip.SetToolTip(this._cardRemoveButton, global::QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuRemove);
            this._cardRemoveButton.UseVisualStyleBackColor = true;
            this._cardRemoveButton.Click += new System.EventHandler(this.onRemoveCard);
            // 
            // _cardAddButton
            // 
            this._cardAddButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_add;
            this._cardAddButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._cardAddButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._cardAddButton.Location = new System.Drawing.Point(28, 109);
            this._cardAddButton.Margin = new System.Windows.Forms.Padding(0);
            this._cardAddButton.Name = "_cardAddButton";
            this._cardAddButton.Size = new System.Drawing.Size(28, 28);
            this._cardAddButton.TabIndex = 2;
            this._buttonsToolTip.SetToolTip(this._cardAddButton, global::QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuAdd);
            this._cardAddButton.UseVisualStyleBackColor = true;
            this._cardAddButton.Click += new System.EventHandler(this.onAddCard);
            // 
            // _cardFromReaderButton
            // 
            this._cardFromReaderButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.card_reader;
            this._cardFromReaderButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this._cardFromReaderButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._cardFromReaderButton.Location = new System.Drawing.Point(56, 109);
            this._cardFromReaderButton.Margin = new System.Windows.Forms.Padding(0);
            this._cardFromReaderButton.Name = "_cardFromReaderButton";
            this._cardFromReaderButton.Size = new System.Drawing.Size(28, 28);
            this._cardFromReaderButton.TabIndex = 3;
            this._buttonsToolTip.SetToolTip(this._cardFromReaderButton, global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuFromReader);
            this._cardFromReaderButton.UseVisualStyleBackColor = true;
            this._cardFromReaderButton.Click += new System.EventHandler(this.onReadCard);
            // 
            // _cardsManagementButton
            // 
            this._cardsManagementButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_setting;
            this._cardsManagementButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this._cardsManagementButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._cardsManagementButton.Location = new System.Drawing.Point(56, 109);
            this._cardsManagementButton.Margin = new System.Windows.Forms.Padding(0);
            this._cardsManagementButton.Name = "_cardsManagementButton";
            this._cardsManagementButton.Size = new System.Drawing.Size(28, 28);
            this._cardsManagementButton.TabIndex = 3;
            this._buttonsToolTip.SetToolTip(this._cardsManagementButton, global::QuadeDor.account_manager_run.Properties.Resources.GUICardManagerCaption);
            this._cardsManagementButton.UseVisualStyleBackColor = true;
            this._cardsManagementButton.Click += new System.EventHandler(this.onManageCards);
            // 
            // _photoButtonsPanel
            // 
            this._photoButtonsPanel.ColumnCount = 6;
            this._photoButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._photoButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._photoButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._photoButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._photoButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._photoButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._photoButtonsPanel.Controls.Add(this._personPhoto, 0, 0);
            this._photoButtonsPanel.Controls.Add(this._removePhotoButton, 0, 1);
            this._photoButtonsPanel.Controls.Add(this._photoFromFileButton, 1, 1);
            this._photoButtonsPanel.Controls.Add(this._photoFromCameraButton, 2, 1);
            this._photoButtonsPanel.Controls.Add(this._photoCropButton, 3, 1);
            this._photoButtonsPanel.Controls.Add(this._scanButton, 4, 1);
            this._photoButtonsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._photoButtonsPanel.Location = new System.Drawing.Point(0, 0);
            this._photoButtonsPanel.Name = "_photoButtonsPanel";
            this._photoButtonsPanel.RowCount = 2;
            this._photoButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._photoButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._photoButtonsPanel.Size = new System.Drawing.Size(136, 137);
            this._photoButtonsPanel.TabIndex = 1;
            // 
            // _personPhoto
            // 
            this._photoButtonsPanel.SetColumnSpan(this._personPhoto, 6);
            this._personPhoto.Dock = System.Windows.Forms.DockStyle.Fill;
            this._personPhoto.Location = new System.Drawing.Point(0, 0);
            this._personPhoto.Margin = new System.Windows.Forms.Padding(0);
            this._personPhoto.Name = "_personPhoto";
            this._personPhoto.Size = new System.Drawing.Size(136, 109);
            this._personPhoto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._personPhoto.TabIndex = 0;
            this._personPhoto.TabStop = false;
            this._personPhoto.MouseEnter += new System.EventHandler(this.onPersonPhotoMouseEnter);
            // 
            // _removePhotoButton
            // 
            this._removePhotoButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_cancel;
            this._removePhotoButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._removePhotoButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._removePhotoButton.Location = new System.Drawing.Point(0, 109);
            this._removePhotoButton.Margin = new System.Windows.Forms.Padding(0);
            this._removePhotoButton.Name = "_removePhotoButton";
            this._removePhotoButton.Size = new System.Drawing.Size(28, 28);
            this._removePhotoButton.TabIndex = 1;
            this._buttonsToolTip.SetToolTip(this._removePhotoButton, global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuRemovePhoto);
            this._removePhotoButton.UseVisualStyleBackColor = true;
            this._removePhotoButton.Click += new System.EventHandler(this.onRemovePhoto);
            // 
            // _photoFromFileButton
            // 
            this._photoFromFileButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.image_small;
            this._photoFromFileButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this._photoFromFileButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._photoFromFileButton.Location = new System.Drawing.Point(28, 109);
            this._photoFromFileButton.Margin = new System.Windows.Forms.Padding(0);
            this._photoFromFileButton.Name = "_photoFromFileButton";
            this._photoFromFileButton.Size = new System.Drawing.Size(28, 28);
            this._photoFromFileButton.TabIndex = 2;
            this._buttonsToolTip.SetToolTip(this._photoFromFileButton, global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuSelectFile);
            this._photoFromFileButton.UseVisualStyleBackColor = true;
            this._photoFromFileButton.Click += new System.EventHandler(this.onPhotoFromFile);
            // 
            // _photoFromCameraButton
            // 
            this._photoFromCameraButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.camera_small;
            this._photoFromCameraButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this._photoFromCameraButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._photoFromCameraButton.Location = new System.Drawing.Point(56, 109);
            this._photoFromCameraButton.Margin = new System.Windows.Forms.Padding(0);
            this._photoFromCameraButton.Name = "_photoFromCameraButton";
            this._photoFromCameraButton.Size = new System.Drawing.Size(28, 28);
            this._photoFromCameraButton.TabIndex = 3;
            this._buttonsToolTip.SetToolTip(this._photoFromCameraButton, global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuFromCamera);
            this._photoFromCameraButton.UseVisualStyleBackColor = true;
            this._photoFromCameraButton.Click += new System.EventHandler(this.onPhotoFromCamera);
            // 
            // _photoCropButton
            // 
            this._photoCropButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_crop;
            this._photoCropButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this._photoCropButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._photoCropButton.Location = new System.Drawing.Point(84, 109);
            this._photoCropButton.Margin = new System.Windows.Forms.Padding(0);
            this._photoCropButton.Name = "_photoCropButton";
            this._photoCropButton.Size = new System.Drawing.Size(28, 28);
            this._photoCropButton.TabIndex = 3;
            this._buttonsToolTip.SetToolTip(this._photoCropButton, global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuCropPhoto);
            this._photoCropButton.UseVisualStyleBackColor = true;
            this._photoCropButton.Click += new System.EventHandler(this.onCropPhoto);
            // 
            // _scanButton
            // 
            this._scanButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_scanner;
            this._scanButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this._scanButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._scanButton.Location = new System.Drawing.Point(112, 109);
            this._scanButton.Margin = new System.Windows.Forms.Padding(0);
            this._scanButton.Name = "_scanButton";
            this._scanButton.Size = new System.Drawing.Size(28, 28);
            this._scanButton.TabIndex = 3;
            this._buttonsToolTip.SetToolTip(this._scanButton, global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuScanPassportMenu);
            this._scanButton.UseVisualStyleBackColor = true;
            this._scanButton.Click += new System.EventHandler(this.onPassportRoutine);
            // 
            // _fieldsSplitter
            // 
            this._fieldsSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fieldsSplitter.Location = new System.Drawing.Point(0, 0);
            this._fieldsSplitter.Name = "_fieldsSplitter";
            // 
            // _fieldsSplitter.Panel1
            // 
            this._fieldsSplitter.Panel1.Controls.Add(this._fieldsGrid);
            this._fieldsSplitter.Panel1MinSize = 200;
            // 
            // _fieldsSplitter.Panel2
            // 
            this._fieldsSplitter.Panel2.Controls.Add(this._exFieldsExtPanel);
            this._fieldsSplitter.Panel2MinSize = 200;
            this._fieldsSplitter.Size = new System.Drawing.Size(636, 382);
            this._fieldsSplitter.SplitterDistance = 315;
            this._fieldsSplitter.TabIndex = 0;
            // 
            // _exFieldsExtPanel
            // 
            this._exFieldsExtPanel.ColumnCount = 1;
            this._exFieldsExtPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._exFieldsExtPanel.Controls.Add(this._exFieldsGrid, 0, 0);
            this._exFieldsExtPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._exFieldsExtPanel.Location = new System.Drawing.Point(0, 0);
            this._exFieldsExtPanel.Name = "_exFieldsExtPanel";
            this._exFieldsExtPanel.RowCount = EXT_BUTTONS_COUNT + 1;
            
            for(int i = 0; i < EXT_BUTTONS_COUNT; i++)
                this._exFieldsExtPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            
            this._exFieldsExtPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._exFieldsExtPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._exFieldsExtPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._exFieldsExtPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._exFieldsExtPanel.Size = new System.Drawing.Size(317, 382);
            this._exFieldsExtPanel.TabIndex = 19;
            // 
            // _exFieldsGrid
            // 
            this._exFieldsExtPanel.SetColumnSpan(this._exFieldsGrid, 2);
            this._exFieldsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._exFieldsGrid.HelpVisible = false;
            this._exFieldsGrid.Location = new System.Drawing.Point(0, 0);
            this._exFieldsGrid.Margin = new System.Windows.Forms.Padding(0);
            this._exFieldsGrid.Name = "_exFieldsGrid";
            this._exFieldsExtPanel.SetRowSpan(this._exFieldsGrid, 4);
            this._exFieldsGrid.Size = new System.Drawing.Size(317, 382);
            this._exFieldsGrid.TabIndex = 18;
            // 
            // _firInfoLabel
            // 
            this._firInfoLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._firInfoLabel.Location = new System.Drawing.Point(0, 0);
            this._firInfoLabel.Name = "_firInfoLabel";
            this._firInfoLabel.Size = new System.Drawing.Size(486, 23);
            this._firInfoLabel.TabIndex = 0;
            this._firInfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._firInfoLabel.Visible = false;
            // 
            // _buttonsPanel
            // 
            this._buttonsPanel.Controls.Add(this._firInfoLabel);
            this._buttonsPanel.Controls.Add(this._personSaveButton);
            this._buttonsPanel.Controls.Add(this._personCancelButton);
            this._buttonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._buttonsPanel.Location = new System.Drawing.Point(0, 523);
            this._buttonsPanel.Name = "_buttonsPanel";
            this._buttonsPanel.Size = new System.Drawing.Size(636, 23);
            this._buttonsPanel.TabIndex = 19;
            // 
            // _photoExtentionsMenuItem
            // 
            this._photoExtentionsMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_setting;
            this._photoExtentionsMenuItem.Name = "_photoExtentionsMenuItem";
            this._photoExtentionsMenuItem.Size = new System.Drawing.Size(32, 19);
            this._photoExtentionsMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonViewMenuExtensions;
            // 
            // _networkFolderMenuItem
            // 
            this._networkFolderMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_view;
            this._networkFolderMenuItem.Name = "_networkFolderMenuItem";
            this._networkFolderMenuItem.Size = new System.Drawing.Size(32, 19);
            this._networkFolderMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonDocsMenu;
            this._networkFolderMenuItem.Click += new System.EventHandler(this.onNetworkFolder);
            //
            // cardAddMenuItem
            //
            this._cardsAddMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_add;
            this._cardsAddMenuItem.Name = "_cardsAddMenuItem";
            this._cardsAddMenuItem.Size = new System.Drawing.Size(32, 19);
            this._cardsAddMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuAdd;
            this._cardsAddMenuItem.Click += new System.EventHandler(this.onAddCard);
            //
            // cardRemoveMenuItem
            //
            this._cardsRemoveMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_cancel;
            this._cardsRemoveMenuItem.Name = "_cardsRemoveMenuItem";
            this._cardsRemoveMenuItem.Size = new System.Drawing.Size(32, 19);
            this._cardsRemoveMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuRemove;
            this._cardsRemoveMenuItem.Visible = false;
            this._cardsRemoveMenuItem.Click += new System.EventHandler(this.onRemoveCard);
            //
            // cardsReadMenuItem
            //
            this._cardsReadMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.card_reader;
            this._cardsReadMenuItem.Name = "_cardsReadMenuItem";
            this._cardsReadMenuItem.Size = new System.Drawing.Size(32, 19);
            this._cardsReadMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuFromReader;
            this._cardsReadMenuItem.Click += new System.EventHandler(this.onReadCard);
            //
            // passportScanMenuItem
            //
            this._passportScanMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_scanner;
            this._passportScanMenuItem.Name = "_passportScanMenuItem";
            this._passportScanMenuItem.Size = new System.Drawing.Size(32, 19);
            this._passportScanMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuScanPassportMenu;
            this._passportScanMenuItem.Click += new System.EventHandler(this.onPassportRoutine);
            // 
            // _photoAssignMenuItem
            // 
            this._photoAssignMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._photoFromFileMenuItem,
            this._photoFromCameraMenuItem});
            this._photoAssignMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_photo;
            this._photoAssignMenuItem.Name = "_photoAssignMenuItem";
            this._photoAssignMenuItem.Size = new System.Drawing.Size(32, 19);
            this._photoAssignMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuAssignPhoto;
            // 
            // _photoFromFileMenuItem
            // 
            this._photoFromFileMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.image_small;
            this._photoFromFileMenuItem.Name = "_photoFromFileMenuItem";
            this._photoFromFileMenuItem.Size = new System.Drawing.Size(153, 22);
            this._photoFromFileMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuSelectFile;
            this._photoFromFileMenuItem.Click += new System.EventHandler(this.onPhotoFromFile);
            // 
            // _photoFromCameraMenuItem
            // 
            this._photoFromCameraMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.camera_small;
            this._photoFromCameraMenuItem.Name = "_photoFromCameraMenuItem";
            this._photoFromCameraMenuItem.Size = new System.Drawing.Size(153, 22);
            this._photoFromCameraMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuFromCamera;
            this._photoFromCameraMenuItem.Click += new System.EventHandler(this.onPhotoFromCamera);
            // 
            // _photoRemoveMenuItem
            // 
            this._photoRemoveMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_cancel;
            this._photoRemoveMenuItem.Name = "_photoRemoveMenuItem";
            this._photoRemoveMenuItem.Size = new System.Drawing.Size(32, 19);
            this._photoRemoveMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuRemovePhoto;
            this._photoRemoveMenuItem.Click += new System.EventHandler(this.onRemovePhoto);
            // 
            // _photoCropMenuItem
            // 
            this._photoCropMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_crop;
            this._photoCropMenuItem.Name = "_photoCropMenuItem";
            this._photoCropMenuItem.Size = new System.Drawing.Size(32, 19);
            this._photoCropMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuCropPhoto;
            this._photoCropMenuItem.Click += new System.EventHandler(this.onCropPhoto);
            // 
            // _levelAndWTTab
            // 
            this._levelAndWTTab.Controls.Add(this._levelsPage);
            this._levelAndWTTab.Controls.Add(this._schedulesPage);
            this._levelAndWTTab.Controls.Add(this._exculpatoryPage);
            this._levelAndWTTab.Controls.Add(this._overtimePage);
            this._levelAndWTTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this._levelAndWTTab.ImageList = new System.Windows.Forms.ImageList();
            this._levelAndWTTab.ImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this._levelAndWTTab.ImageList.ImageSize = new System.Drawing.Size(16, 16);
            this._levelAndWTTab.ImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_small_icon);
            this._levelAndWTTab.ImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.wt_schedule_small_icon);
            this._levelAndWTTab.ImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.wt_doc_exc_small_icon);
            this._levelAndWTTab.ImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.wt_doc_ovr_small_icon);
            this._levelAndWTTab.Location = new System.Drawing.Point(0, 0);
            this._levelAndWTTab.Margin = new System.Windows.Forms.Padding(0);
            this._levelAndWTTab.Name = "_levelAndWTTab";
            this._levelAndWTTab.Padding = new System.Drawing.Point(0, 0);
            this._levelAndWTTab.SelectedIndex = 0;
            this._levelAndWTTab.Size = new System.Drawing.Size(200, 110);
            this._levelAndWTTab.TabIndex = 1;
            // 
            // _levelsPage
            // 
            this._levelsPage.Controls.Add(this._levelsControl);
            this._levelsPage.ImageIndex = 0;
            this._levelsPage.Location = new System.Drawing.Point(4, 22);
            this._levelsPage.Margin = new System.Windows.Forms.Padding(0);
            this._levelsPage.Name = "_levelsPage";
            this._levelsPage.Size = new System.Drawing.Size(200, 110);
            this._levelsPage.TabIndex = 0;
            this._levelsPage.Text = global::QuadeDor.account_manager_run.Properties.Resources.AccessLevelsCaption;
            this._levelsPage.UseVisualStyleBackColor = true;
            // 
            // _schedulesPage
            // 
            this._schedulesPage.Controls.Add(this._schedulesControl);
            this._schedulesPage.ImageIndex = 1;
            this._schedulesPage.Location = new System.Drawing.Point(4, 22);
            this._schedulesPage.Margin = new System.Windows.Forms.Padding(0);
            this._schedulesPage.Name = "_schedulesPage";
            this._schedulesPage.Size = new System.Drawing.Size(200, 110);
            this._schedulesPage.TabIndex = 1;
            this._schedulesPage.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTSchedulesCaption;
            this._schedulesPage.UseVisualStyleBackColor = true;
            // 
            // _schedulesControl
            // 
            this._schedulesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._schedulesControl.Location = new System.Drawing.Point(0, 0);
            this._schedulesControl.Margin = new System.Windows.Forms.Padding(0);
            this._schedulesControl.Name = "_schedulesControl";
            this._schedulesControl.Size = new System.Drawing.Size(200, 110);
            this._schedulesControl.TabIndex = 0;
            // 
            // _exculpatoryPage
            // 
            this._exculpatoryPage.Controls.Add(this._exculpatoryControl);
            this._exculpatoryPage.ImageIndex = 2;
            this._exculpatoryPage.Location = new System.Drawing.Point(4, 22);
            this._exculpatoryPage.Margin = new System.Windows.Forms.Padding(0);
            this._exculpatoryPage.Name = "_exculpatoryPage";
            this._exculpatoryPage.Size = new System.Drawing.Size(200, 110);
            this._exculpatoryPage.TabIndex = 1;
            this._exculpatoryPage.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTDocumentsExcCaption;
            this._exculpatoryPage.UseVisualStyleBackColor = true;
            // 
            // _exculpatoryControl
            // 
            this._exculpatoryControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._exculpatoryControl.Location = new System.Drawing.Point(0, 0);
            this._exculpatoryControl.Margin = new System.Windows.Forms.Padding(0);
            this._exculpatoryControl.Name = "_exculpatoryControl";
            this._exculpatoryControl.Size = new System.Drawing.Size(200, 110);
            this._exculpatoryControl.TabIndex = 0;
            // 
            // _overtimePage
            // 
            this._overtimePage.Controls.Add(this._overtimeControl);
            this._overtimePage.ImageIndex = 3;
            this._overtimePage.Location = new System.Drawing.Point(4, 22);
            this._overtimePage.Margin = new System.Windows.Forms.Padding(0);
            this._overtimePage.Name = "_overtimePage";
            this._overtimePage.Size = new System.Drawing.Size(200, 110);
            this._overtimePage.TabIndex = 1;
            this._overtimePage.Text = global::QuadeDor.account_manager_run.Properties.Resources.WTDocumentsOvrCaption;
            this._overtimePage.UseVisualStyleBackColor = true;
            // 
            // _overtimeControl
            // 
            this._overtimeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._overtimeControl.Location = new System.Drawing.Point(0, 0);
            this._overtimeControl.Margin = new System.Windows.Forms.Padding(0);
            this._overtimeControl.Name = "_overtimeControl";
            this._overtimeControl.Size = new System.Drawing.Size(200, 110);
            this._overtimeControl.TabIndex = 0;
            // 
            // PersonModifyForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = applyGUIParamsAndGetSize();
            this.Controls.Add(this._mainSplitter);
            this.Controls.Add(this._buttonsPanel);
            this.DoubleBuffered = true;
            this.Icon = global::QuadeDor.account_manager_run.Properties.Resources.person_small_icon;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(350, 250);
            this.Name = "PersonModifyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.onFormLoad);
            this._mainSplitter.Panel1.ResumeLayout(false);
            this._mainSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._mainSplitter)).EndInit();
            this._mainSplitter.ResumeLayout(false);
            this._cardLevelsPhotoSplitter.Panel1.ResumeLayout(false);
            this._cardLevelsPhotoSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._cardLevelsPhotoSplitter)).EndInit();
            this._cardLevelsPhotoSplitter.ResumeLayout(false);
            this._cardLevelsSplitter.Panel1.ResumeLayout(false);
            this._cardLevelsSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._cardLevelsSplitter)).EndInit();
            this._cardLevelsSplitter.ResumeLayout(false);
            this._cardsButtonsPanel.ResumeLayout(false);
            this._photoButtonsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._personPhoto)).EndInit();
            this._fieldsSplitter.Panel1.ResumeLayout(false);
            this._fieldsSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._fieldsSplitter)).EndInit();
            this._fieldsSplitter.ResumeLayout(false);
            this._exFieldsExtPanel.ResumeLayout(false);
            this._buttonsPanel.ResumeLayout(false);
            this._levelAndWTTab.ResumeLayout(false);
            this._levelsPage.ResumeLayout(false);
            this._schedulesPage.ResumeLayout(false);
            this._exculpatoryPage.ResumeLayout(false);
            this._overtimePage.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Container for the components created with it, such as _buttonsToolTip; it is disposed in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private QuadeDor.GUI.TabbedPropertyGrid _fieldsGrid;
        private System.Windows.Forms.SplitContainer _mainSplitter;
        private System.Windows.Forms.SplitContainer _cardLevelsSplitter;
        private System.Windows.Forms.SplitContainer _fieldsSplitter;
        private QuadeDor.GUI.TabbedPropertyGrid _exFieldsGrid;
        private System.Windows.Forms.Panel _buttonsPanel;
        private System.Windows.Forms.ColumnHeader _cardListHeader;
        private System.Windows.Forms.SplitContainer _cardLevelsPhotoSplitter;
        private System.Windows.Forms.Label _firInfoLabel;
        private System.Windows.Forms.ToolStripMenuItem _cardsAddMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _cardsRemoveMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _cardsReadMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _passportScanMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _photoAssignMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _photoFromFileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _photoFromCameraMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _photoRemoveMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _photoCropMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _photoExtentionsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _networkFolderMenuItem;
        private System.Windows.Forms.TableLayoutPanel _photoButtonsPanel;
        private QuadeDor.GUI.PersonLevelsSetupControl _levelsControl;
        private System.Windows.Forms.ToolTip _buttonsToolTip;
        private System.Windows.Forms.TableLayoutPanel _cardsButtonsPanel;
        private System.Windows.Forms.PictureBox _personPhoto;
        /// <summary>
        /// Extension button rows on top, extra-fields grid below; addExtensionButton and
        /// removeExtensionButton manage the row layout.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel _exFieldsExtPanel;
        private System.Windows.Forms.TabControl _levelAndWTTab;
        private AM.GUI.Theme.ColorizedTabPage _levelsPage;
        private AM.GUI.Theme.ColorizedTabPage _schedulesPage;
        /// <summary>
        /// OnSave copies its result into _person.Schedules when the worktime feature is on.
        /// </summary>
        private QuadeDor.GUI.Worktime.ModifySchedulesControl _schedulesControl;
        private AM.GUI.Theme.ColorizedButton _personSaveButton;
        private AM.GUI.Theme.ColorizedButton _personCancelButton;
        private AM.GUI.Theme.ColorizedListView _cardsList;
        private AM.GUI.Theme.ColorizedButton _removePhotoButton;
        private AM.GUI.Theme.ColorizedButton _photoFromFileButton;
        private AM.GUI.Theme.ColorizedButton _photoFromCameraButton;
        private AM.GUI.Theme.ColorizedButton _photoCropButton;
        private AM.GUI.Theme.ColorizedButton _scanButton;
        private AM.GUI.Theme.ColorizedButton _cardRemoveButton;
        private AM.GUI.Theme.ColorizedButton _cardAddButton;
        private AM.GUI.Theme.ColorizedButton _cardFromReaderButton;
        private AM.GUI.Theme.ColorizedButton _cardsManagementButton;
        private AM.GUI.Theme.ColorizedTabPage _exculpatoryPage;
        /// <summary>
        /// OnSave appends its result to _person.Documents when the worktime feature is on.
        /// </summary>
        private QuadeDor.GUI.Worktime.ModifyExculpatoryControl _exculpatoryControl;
        private AM.GUI.Theme.ColorizedTabPage _overtimePage;
        /// <summary>
        /// OnSave appends its result to _person.Documents, after the exculpatory documents.
        /// </summary>
        private QuadeDor.GUI.Worktime.ModifyOvertimeControl _overtimeControl;
    }
}

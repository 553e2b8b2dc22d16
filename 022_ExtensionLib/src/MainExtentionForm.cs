/*
 * A dialog that reads, writes and rekeys card blocks through an IM1100U HID reader, and links a
 * card number to a person through core events. On load it fills the combo boxes from Settings,
 * finds the reader by vid and pid and connects. Each card button starts a pool task that takes
 * _cardLock, rebuilds the shared _mp through fillParams, then chains SelectCard, LoginSector and a
 * block or key call through tryDoAction. Core "UPDATE_COUNTER" messages either set Counter or fill
 * the user card list, and both paths can prefill the write data box. Done and Cancel save settings
 * before closing, and Done and Update may send the counter back to the core.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Collections.Generic;
using ExtensionLib.Properties;
using System.Text;
using System.Linq;

using AM.Extension.Infrastructure;
using AM.Extension.Event;

using IM1100URW;
using WCLHidDevice.HID;
using WCLHidDevice;



namespace ExtensionLib
{
    /// <summary>
    /// Represents main form of ext-on
    /// </summary>
    public partial class MainExtentionForm : Form
    {
        /// <summary>
        /// Set from the core's "draromex_counter" parameter in onCoreMessage and incremented by
        /// onUpdateButton. When positive, updateCounterControls writes it into the write data box.
        /// </summary>
        internal int Counter { get; private set; } = 0;
        /// <summary>
        /// Constructor: do standard initialization and initialize extension's data
        /// </summary>
        /// <param name="extentionData">Extension data and methods</param>
        public MainExtentionForm(IExtensionData extentionData)
        {
            // _device is static, so every instance of this form shares one reader object, and
            // constructing another form replaces it.
            _device = new IM1100URW.DirectIM1100U();

            _extentionData = extentionData;
            // Subscribed here and removed in OnClosed, so the core stops calling onCoreMessage
            // once the form has closed.
            _extentionData.CoreConnector.OnCoreMessage += onCoreMessage;

            InitializeComponent();

        }

        #region форма
        /// <summary>
        /// Event handler on form load: fill the form's controls with settings from properties
        /// </summary>
        private void onMainExtentionFormLoad(object sender, EventArgs e)
        {
            //Инициализация формы при загрузке
            this.Invoke(new Action(() =>
            {
                //Заполнение полей данными
                fillParamFieldsInForm("W");
                // The same routine serves all three groups; the suffix picks which controls and
                // settings keys are used.
                fillParamFieldsInForm("R");
                // "C" sets only sector and key, because the password group has no password, block
                // or data controls for fillParamFieldsInForm to fill.
                fillParamFieldsInForm("C");

                //Состояние чекбоксов
                SavePassCheckBoxW.Checked = Settings.Default.PwdWCheck;
                // Both checkboxes are disabled in the designer, so these stored values are the
                // only thing that changes them.
                SavePassCheckBoxR.Checked = Settings.Default.PwdRCheck;
            }));
            //Поиск устройства
            foreach (var item in HIDBrowse.Browse())
            {
                // The first HID entry whose pid and vid both match replaces _inf; with no match,
                // _inf keeps the placeholder built in its field initializer.
                if (item.Pid == pid && item.Vid == vid)
                {
                    _inf = item;
                    break;
                }
            }
            //Если есть устройство то подключаемся
            if (WCLHidDevice.FindIM1100U.doGetHID(ref _inf))
            {
                // Asks the core for a counter update for this person before connecting; the core's
                // UPDATE_COUNTER messages are handled in onCoreMessage.
                _extentionData.CoreConnector.NotifyEvent("UPDATE_COUNTER", "person_id", _extentionData.PersonId);
                _device.Connect(_inf);
                Utils.InvokeAddTexboxTextwithlb(textBoxLog, String.Format(Resources.CONNECT_DONE, _inf.Product));
                Utils.InvokeSetLabelText(infoLabel, String.Format(Resources.CONNECT_DONE, _inf.Product));
                // UpdateButton is invisible from the designer, so enabling it here does not show
                // it.
                Utils.InvokeSetControlEnabled(WriteCardBlockButton, true);
                Utils.InvokeSetControlEnabled(UpdateButton, true);
            }
            else
            {
                // The concatenated fail and reconnect text is used as the format string, so both
                // parts may use {0} for the product name.
                Utils.InvokeSetLabelText(infoLabel, String.Format(Resources.CONNECT_FAIL + " " + Resources.RECONNECT, _inf.Product));
                //Вывод ошибки в лог
                Utils.InvokeAddTexboxTextwithlb(textBoxLog, String.Format(Resources.CONNECT_FAIL, _inf.Product));
                Utils.InvokeAddTexboxTextwithlb(textBoxLog, Resources.RECONNECT);
            }


        }



        /// <summary>
        /// Заполнение ComboBox возможными значениями
        /// </summary>
        /// <param name="secLetter"></param>
        private void fillParamFieldsInForm(string secLetter)
        {


            // Adds sectors 0 to 15 as int items, so an item's index equals its value and a stored
            // Sector index selects that sector. For W and R, setting SectorCombo fires
            // onSectorChanged, which refills BlockCombo, so the sector must be set before the
            // block index below.
            for (int i = 0; i < 16; i++)
            {
                (this.Controls.Find($"SectorCombo{secLetter}", true).FirstOrDefault() as ComboBox).Items.Add(i);
            }
            (this.Controls.Find($"SectorCombo{secLetter}", true).FirstOrDefault() as ComboBox).SelectedIndex = (int)Settings.Default[$"Sector{secLetter}"];

            (this.Controls.Find($"KeysCombo{secLetter}", true).FirstOrDefault() as ComboBox).SelectedIndex = (int)Settings.Default[$"Key{secLetter}"];
            // Only the W and R groups have password and block controls; Find would return null for
            // "C".
            if (secLetter == "W" || secLetter == "R")
            {
                (this.Controls.Find($"textBoxPas{secLetter}", true).FirstOrDefault() as TextBox).Text = (string)Settings.Default[$"Password{secLetter}"];
                (this.Controls.Find($"BlockCombo{secLetter}", true).FirstOrDefault() as ComboBox).SelectedIndex = (int)Settings.Default[$"Block{secLetter}"];

            }

            // Only the write group has a data box to restore.
            if (secLetter == "W")
            {
                (this.Controls.Find($"textBoxData{secLetter}", true).FirstOrDefault() as TextBox).Text = (string)Settings.Default[$"Data{secLetter}"];
            }

        }
        /// <summary>
        /// Сохранение данных в настройки
        /// </summary>
        private void onSaveSettings(object sender, EventArgs e)
        {
            // Control values are read on the UI thread; Save runs after Invoke has returned.
            this.Invoke(new Action(() =>
            {


                Settings.Default.KeyW = KeysComboW.SelectedIndex;
                Settings.Default.SectorW = SectorComboW.SelectedIndex;
                Settings.Default.BlockW = BlockComboW.SelectedIndex;
                Settings.Default.DataW = textBoxDataW.Text;

                // When unchecked, the previously saved password is left as it was.
                if (SavePassCheckBoxW.Checked)
                {
                    Settings.Default.PasswordW = textBoxPasW.Text;
                }

                Settings.Default.KeyR = KeysComboR.SelectedIndex;
                Settings.Default.SectorR = SectorComboR.SelectedIndex;
                Settings.Default.BlockR = BlockComboR.SelectedIndex;
                if (SavePassCheckBoxR.Checked)
                {
                    Settings.Default.PasswordR = textBoxPasR.Text;
                }

                Settings.Default.KeyC = KeysComboC.SelectedIndex;
                Settings.Default.SectorC = SectorComboC.SelectedIndex;

                Settings.Default.PwdWCheck = SavePassCheckBoxW.Checked;
                Settings.Default.PwdRCheck = SavePassCheckBoxR.Checked;
            }));
            Settings.Default.Save();
            Utils.InvokeAddTexboxTextwithlb(textBoxLog, Resources.SAVE_PARAMS);
        }

        #endregion
        #region Кнопки
        /// <summary>
        /// Действия при нажатии кнопки "Считать"
        /// </summary>
        private void readButton_Click(object sender, EventArgs e)
        {
            // The card steps run on a pool thread, so controls are reached only through Invoke or
            // the Utils helpers. _mp is a shared field that each press replaces, so each press runs
            // its card steps under _cardLock, one press at a time.
            var task = new Task(() =>
            {
              lock (_cardLock)
              {
                //Обьявление класса с настройками
                _mp = new MifareParam();

                //Заполнение полей чтения данными
                fillParams(KeysComboR, SectorComboR, BlockComboR, textBoxPasR);
                // An empty string gives a zero-length array; resizing it gives 32 zero bytes,
                // which go into _mp as the block buffer for ReadBlock.
                byte[] blockValue = Encoding.ASCII.GetBytes("");

                //Выставление размера массива по записи одного блока
                Array.Resize(ref blockValue, 32);

                _mp.blockValue = blockValue;

                //Выбор карты, проверка на ошибку
                if (!tryDoAction(_device.SelectCard, Resources.NO_CARD)) return;

                //Вход в сектор, проверка на ошибку
                if (!tryDoAction(_device.LoginSector, Resources.LOGIN_FAIL)) return;


                //Чтение блока, проверка на ошибку
                if (!tryDoAction(_device.ReadBlock, Resources.READ_CARD_BLOCK_FAIL)) return;


                //Приведение данных к строке и вывод в логи
                Utils.InvokeAddTexboxTextwithlb(textBoxLog, Resources.READ_CARD_BLOCK +
                    $"{Encoding.ASCII.GetString(_mp.blockValue)}");
                // The box is cleared before the new text is set.
                Utils.InvokeRemoveTexboxText(textBoxDataR);
                Utils.InvokeSetTexboxText(textBoxDataR, Encoding.ASCII.GetString(_mp.blockValue));

                // Beeps only after all three steps succeeded, because any failure returns early.
                _device.Beep(_mp);
              }
            });
            task.Start();

        }


        /// <summary>
        /// Also reached through WriteCardBlockButton. Runs under the same lock as the read and
        /// password handlers.
        /// </summary>
        private void onWriteCardButton(object sender, EventArgs e)
        {

            var task = new Task(() =>
            {
              lock (_cardLock)
              {
                //Обьявление класса с настройками
                _mp = new MifareParam();

                //Заполнение полей записи данными
                if (!fillParams(KeysComboW, SectorComboW, BlockComboW, textBoxPasW, true))
                {
                    // fillParams returns false only when the write data box is empty, so nothing
                    // is sent to the card.
                    Utils.InvokeAddTexboxTextwithlb(textBoxLog, Resources.NO_DATA);
                    return;
                };

                //Выбор карты, проверка на ошибку
                if (!tryDoAction(_device.SelectCard, Resources.NO_CARD)) return;

                //Логин в сектор, проверка на ошибку
                if (!tryDoAction(_device.LoginSector, Resources.LOGIN_FAIL)) return;


                //Запись блока, проверка на ошибку
                if (!tryDoAction(_device.WriteBlock, Resources.CARD_BLOCK_WRITED_FAIL)) return;


                //Вывод в лог
                _device.WriteKey(_mp);
                // blockValue holds ASCII hex text, so it is decoded twice for the log. Example:
                // data "AB" becomes "4142" padded with zeros to 36 characters, which gives bytes
                // 0x41, 0x42 and 16 zero bytes, and is logged as "AB" followed by NUL characters.
                Utils.InvokeAddTexboxTextwithlb(textBoxLog, Resources.CARD_BLOCK_WRITED +
                    $"{Encoding.ASCII.GetString(hexstringToByteArray(Encoding.ASCII.GetString(_mp.blockValue)))}");


                _device.Beep(_mp);
                // The "Add card to user" button is enabled, and Cancel disabled, only when no user
                // cards are listed.
                if (!Utils.InvokeHasListBoxItems(UserCardsListBox))
                {
                    Utils.InvokeSetControlEnabled(DoneButton, true);
                    Utils.InvokeSetControlEnabled(cancelButton, false);
                }
              }
            });
            task.Start();
        }


        private void onModifyPasswordButton(object sender, EventArgs e)
        {
            var task = new Task(() =>
            {
              lock (_cardLock)
              {
                //Задаем параметры
                _mp = new MifareParam();
                // The password group has no block combo, so the block number is taken from the
                // write group's BlockComboW.
                fillParams(KeysComboC, SectorComboC, BlockComboW, textBoxOldPasC);

                //Проверям значения полей
                bool valid = true;
                // Runs on the UI thread. valid is captured by the lambda, and return exits only
                // the lambda, so the check after it stops the task.
                this.Invoke(new Action(() =>
            {
                // Checks only the length: each of the three passwords must be exactly 12
                // characters, the length of the default "FFFFFFFFFFFF" key.
                if (textBoxOldPasC.Text.Length != 12 || textBoxNewPasC.Text.Length != 12 || textBoxNewPas2C.Text.Length != 12
                   )
                {
                    Utils.InvokeAddTexboxTextwithlb(textBoxLog, Resources.WRONG_PWD1);
                    valid = false;
                    return;
                }
                if (textBoxNewPasC.Text != textBoxNewPas2C.Text)
                {
                    Utils.InvokeAddTexboxTextwithlb(textBoxLog, Resources.WRONG_PWD2);
                    valid = false;
                    return;
                }
            }));
                // Stops before SelectCard when either check failed.
                if (!valid) return;

                //Выбор карты, проверка на ошибку
                if (!tryDoAction(_device.SelectCard, Resources.NO_CARD)) return;

                //Логин в сектор, проверка на ошибку
                if (!tryDoAction(_device.LoginSector, Resources.LOGIN_FAIL)) return;


                //Запись новых данных в поля, сохранение данных в карте, проверка на ошибку. При ошибке НЕ закрываем, во избежании блокировки карты
                this.Invoke(new Action(() => _mp.keyValue = textBoxNewPasC.Text.Length == 12 ? textBoxNewPasC.Text : "FFFFFFFFFFFF"));
                // keyValue is replaced only after LoginSector, so login uses the old key and
                // WriteKey gets the new one. The 12-character check above means the fallback is
                // not taken here.
                if (!tryDoAction(_device.WriteKey, Resources.SECTOR_KEY_WRITED_FAIL)) return;

                _device.Beep(_mp);
                // The success message is logged only after the beep, on the success path.
                Utils.InvokeAddTexboxTextwithlb(textBoxLog, Resources.NEW_KEY_WRITED);
              }
            });
            task.Start();

        }
        #endregion
        #region Доп функции
        /// <summary>
        /// Задает параметры
        /// </summary>
        /// <param name="keysCombo"></param>
        /// <param name="sectorCombo"></param>
        /// <param name="blockCombo"></param>
        /// <param name="textBoxPas"></param>
        /// <param name="needData"></param>
        private bool fillParams(ComboBox keysCombo, ComboBox sectorCombo, ComboBox blockCombo, TextBox textBoxPas,
            bool needData = false)
        {
            string data = "";
            bool res = true;
            // Fixed reader options set on every call; they do not depend on the form.
            _mp.FunctionTimeout = 10;
            _mp.Ocled = "02";
            _mp.Ocbeep = "02";
            _mp.Occontrol = "01";

            this.Invoke(new Action(() =>
            {
                // Index 0 gives "AA"; any other index, including -1 for no selection, gives "BB".
                _mp.keyType = keysCombo.SelectedIndex == 0 ? "AA" : "BB";
                // Any password that is not exactly 12 characters falls back to twelve F's.
                _mp.keyValue = textBoxPas.Text.Length == 12 ? textBoxPas.Text : "FFFFFFFFFFFF";


                // If nothing is selected, SelectedItem is null and ToString throws inside Invoke.
                _mp.sectorNo = int.Parse(sectorCombo.SelectedItem.ToString());
                _mp.blockNo = int.Parse(blockCombo.SelectedItem.ToString());

                if (needData)
                {
                    // Data always comes from textBoxDataW, whichever password box was passed in.
                    // Empty text makes the method return false.
                    if (textBoxDataW.Text.Length == 0)
                    {
                        res = false;
                        return;
                    }

                    // Bytes2HexStr gives two hex characters per byte. Empty text has already
                    // returned, so data is non-empty and the 36-character branch applies. Example:
                    // "AB" becomes "4142" plus 32 zeros. With MaxLength 16, data has at most 32
                    // hex characters before padding.
                    data = Bytes2HexStr(Encoding.ASCII.GetBytes(textBoxDataW.Text));
                    data = data.Length == 0 ? (data + "000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000000").
                            Substring(0, 96) : (data + "000000000000000000000000000000000000").
                            Substring(0, 36);

                    // Stores the ASCII bytes of the hex text, not the raw byte values.
                    _mp.blockValue = Encoding.ASCII.GetBytes(data);
                }
            }));
            // false only in the needData case with an empty data box.
            return res;



        }

        private void onSectorChangedW(object sender, EventArgs e)
        {
            // Sector items are boxed ints, so the cast is valid. The null check covers the case
            // where nothing is selected.
            if (SectorComboW.SelectedItem != null)
            {
                BlockComboFill(BlockComboW, (int)SectorComboW.SelectedItem);
            }
        }
        private void onSectorChangedR(object sender, EventArgs e)
        {
            if (SectorComboR.SelectedItem != null)
            {
                BlockComboFill(BlockComboR, (int)SectorComboR.SelectedItem);
            }
        }
        /// <summary>
        /// Заполняет ComboBox возможными значениями
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="sectorNum"></param>
        private void BlockComboFill(ComboBox cb, int sectorNum)
        {

            // For sector s this lists 4s, 4s+1 and 4s+2, three of the sector's four blocks. For
            // example, sector 2 gives 8, 9 and 10. In sector 0, block 0 is removed, leaving 1 and
            // 2. Stored block indexes therefore range from 0 to 2, or 0 to 1 in sector 0.
            cb.Items.Clear();
            for (int i = 0; i < 3; i++)
            {
                cb.Items.Add(sectorNum * 4 + i);
            }
            cb.Items.Remove(0);
            cb.SelectedIndex = 0;
        }

        private void updateCounterControls()
        {
            if (Counter > 0)
            {
                // Example: Counter 123 gives "0000123" followed by zeros, cut to
                // "0000123000000000".
                string blockData = $"0000{Counter}{"00000000000000000000000000000000"}".Substring(0, 16);
                Utils.InvokeSetTexboxText(textBoxDataW, blockData);
            }
        }
        /// <summary>
        /// Активирует ListBox. Блокирует невозможные кнопки
        /// </summary>
        private void updateControlsState()
        {
            if (_personCardsList != null)
            {
                // Fills the list box and then enables it, so the user can choose a card.
                Utils.InvokeSetListBoxValues(UserCardsListBox, _personCardsList);
                Utils.InvokeSetControlEnabled(UserCardsListBox, true);
           
            }
            else
            {
                Utils.InvokeAddTexboxTextwithlb(textBoxLog, Resources.USER_CARDS_IS_EMPTY);
            }
        }


        private static IM1100URW.DirectIM1100U _device;
        private IExtensionData _extentionData = null;


        
        /// <summary>
        /// Never cleared, so each non-empty UPDATE_COUNTER message appends its cards to those
        /// already listed.
        /// </summary>
        private List<string> _personCardsList = new List<string>();


        /// <summary>
        /// Placeholder used until the load handler finds a matching device; vid and pid are its
        /// identifiers.
        /// </summary>
        WCLHidDevice.HID.HIDInfo _inf = new WCLHidDevice.HID.HIDInfo("IM-1100U", "", "", "", vid, pid);
        private const short vid = 0x483, pid = 0x5751;

        IM1100URW.MifareParam _mp = new IM1100URW.MifareParam();
        /// <summary>
        /// Guards _mp and the reader calls across the three button tasks.
        /// </summary>
        private readonly object _cardLock = new object();
        /// <summary>
        /// Обработка событий из ядра
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onCoreMessage(object sender, CoreMessageArgs e)
        {
            // Only "UPDATE_COUNTER" is handled; other actions are ignored.
            switch (e.Event.Action)
            {
                case "UPDATE_COUNTER":
                    string usersCard = e.Event.GetParam("USERS_CARD");
                    // "|" or an empty value means the person has no cards, so the counter path is
                    // taken instead of the list path.
                    if (usersCard == "|" || string.IsNullOrEmpty(usersCard))
                    {
                        Counter = e.Event.GetParamAsInt32("draromex_counter");
                        Utils.InvokeSetLabelText(infoLabel, String.Format(Resources.CARD_BLOCK_IS, Counter));
                        Utils.InvokeSetControlEnabled(WriteCardBlockButton, true);
                        updateCounterControls();
                        break;
                    }
                    Utils.InvokeSetControlEnabled(WriteCardBlockButton, false);
                    Utils.InvokeSetLabelText(infoLabel,
                        Resources.CARDS_IS_NOT_EMPTY + " " + Resources.SELECT_CARD);
                    // Expects "numbers|values", each space-separated, with at least as many values
                    // as numbers. Without a '|', index 1 throws. Example: "5 7|111 222" gives
                    // "(5)111" and "(7)222".
                    var cardNumbers = usersCard.Split('|')[0].Split(' ');
                    var cardValues = usersCard.Split('|')[1].Split(' ');
                    for (int i = 0; i < cardNumbers.Length; i++)
                    {
                        // An empty card number is shown as a literal "(0)"; the {0} argument is
                        // then unused.
                        string itemFormat = string.IsNullOrEmpty(cardNumbers[i]) ? "(0){1}":"({0}){1}";
                        _personCardsList.Add(string.Format(itemFormat, cardNumbers[i], cardValues[i]));
                    }
                    updateControlsState();
                    //Актвивирует элементы и заполняет.
                    //Выводит инфу что все карты заполнены, выбери карту.
                    break;

                default:
                    break;
            }

        }
        /// <summary>
        /// При выборе номера карты, заполняет initial состояние первые 8 байт номером карты
        /// </summary>
        private void onCardListBoxSelect(object sender, EventArgs e)
        {
            string item = "";

            Invoke(new Action(() =>
            {
                // Requires a selection; a null SelectedItem would throw here.
                item = UserCardsListBox.SelectedItem.ToString();
            }));

            // IndexOf returns -1 when there is no ')', so valueStart is 0 and the whole item is
            // used. Example: "(5)111" gives 3, so the value is "111".
            var valueStart = item.IndexOf(')') + 1;
            if (!string.IsNullOrEmpty(item) && valueStart < item.Length)
            {
                item = item.Substring(valueStart);
                // Accepts values of 1 to 10 characters.
                if (item.Length > 0 && item.Length < 11)
                {
                    // Example: "111" gives "0000111000000000", the same layout that
                    // updateCounterControls uses.
                    string blockData = $"0000{item}{"00000000000000000000000000000000"}".Substring(0, 16);
                    Utils.InvokeRemoveTexboxText(textBoxDataW);
                    Utils.InvokeSetTexboxText(textBoxDataW, blockData);
                    Utils.InvokeSetLabelText(infoLabel, Resources.ATTACH_CARD);
                    Utils.InvokeSetControlEnabled(WriteCardBlockButton, true);

                    return;
                }
            }
            // Reached for an empty item, a value of 11 or more characters, or an item ending in
            // ')'.
            Utils.InvokeAddTexboxTextwithlb(textBoxLog, Resources.WRONG_CODE_LENGTH);


        }

        /// <summary>
        /// Uppercase, two digits per byte. Example: {0x41, 0x42} gives "4142". An empty array gives
        /// an empty string.
        /// </summary>
        static String Bytes2HexStr(byte[] bData)
        {
            string hexText = String.Empty;
            for (int i = 0; i < bData.Length; i++)
            {
                hexText += bData[i].ToString("X2");
            }

            return hexText;
        }
        /// <summary>
        /// Функция обертка для вызовов функций, чтобы не писать много раз проверки
        /// </summary>
        /// <param name="func"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool tryDoAction(Func<MifareParam, bool> func, string errorMessage)
        {
            // Every action gets the shared _mp. On failure only infoLabel is updated, not the log,
            // and the caller returns.
            bool re = func(_mp);
            if (!re)
            {
                Utils.InvokeSetLabelText(infoLabel, errorMessage);
            }
            return re;
        }
        protected override void OnClosed(EventArgs e)
        {
            // Unsubscribes so the core no longer calls into the closed form.
            _extentionData.CoreConnector.OnCoreMessage -= onCoreMessage;
            base.OnClosed(e);
        }

        private void onClearLogButton(object sender, EventArgs e)
        {
            Utils.InvokeRemoveTexboxText(textBoxLog);
        }
        /// <summary>
        /// Parses each pair of characters at even offsets as a hex byte. Example: "4142" gives
        /// {0x41, 0x42}. An odd length makes the last Substring throw.
        /// </summary>
        private static byte[] hexstringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }

        private void onWriteCardBlockButton(object sender, EventArgs e)
        {
            onWriteCardButton(sender, e);
        }

        private void onUpdateButton(object sender, EventArgs e)
        {
            // Counter always increments, but the core is notified only once the count is above
            // 543000.
            if (++Counter > 543000)
            {
                _extentionData.CoreConnector.NotifyEvent("UPDATE_COUNTER", "draromex_counter", Counter.ToString());
            }
        }

        private void onOkButton(object sender, EventArgs e)
        {
            // DialogResult is set before saving. Close then ends the dialog.
            DialogResult = DialogResult.OK;
            onSaveSettings(sender, e);
            if (Counter > 543000)
            {
                // Sends Counter + 1 without changing Counter itself.
                _extentionData.CoreConnector.NotifyEvent("UPDATE_COUNTER", "draromex_counter", (Counter + 1).ToString());
            }
            Close();
        }

        private void onCancelButton(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            // Cancel also saves the current settings before closing.
            onSaveSettings(sender, e);
            Close();
        }
        #endregion

    }
}

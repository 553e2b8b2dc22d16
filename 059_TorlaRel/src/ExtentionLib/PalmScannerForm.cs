/*
 * Runs palm enrollment directly against a native scanner SDK and then has the core check the
 * result. OnLoad initialises the SDK (library, scanners, try count, quality, matching level,
 * callbacks), subscribes to core messages and starts a background thread that calls enroll until
 * it succeeds or the form closes. On success the thread stores the BASE64 template, shows its
 * quality and sends CHECK_PALM_IDENTITY; the core's SESSION_PALM_DATA reply enables OK unless the
 * palm belongs to someone else. While enrolling, the state callback shows hints and a direction
 * arrow, and the image callback shows the live palm picture. OnFormClosing stops the thread,
 * cancels the SDK and releases it, in that order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ExtensionLib
{
    /// <summary>
    /// Форма настройки и конфигурирования датчика слепков пальца
    /// </summary>
    public class PalmScannerForm : Form
    {
        /// <summary>
        /// Контейнер с ссылками на ресурсы
        /// </summary>
        private readonly AM.Extension.Infrastructure.IExtensionData _extentionData;
        /// <summary>
        /// сканированные и отформатированные данные отпечатка (ASN.1 шаблон в формате BASE64)
        /// </summary>
        private string _palmVeinsData;
        /// <summary>
        /// дескриптор (указатель) на SDK сканера отпечатков пальца 
        /// </summary>
        private IntPtr _sdkHandle;
        /// <summary>
        /// Управление потоком захвата
        /// </summary>
        private bool _captureAlive;
        /// <summary>
        /// Поток захвата
        /// </summary>
        private System.Threading.Thread _captureThread;
        /// <summary>
        /// Уровень качества слепка
        /// </summary>
        private int _palmScannerQuality;
        /// <summary>
        /// Колбэк захвата изображения
        /// </summary>
        private PVSWrapper.torlarelsdk5_image_callback_func _cic;
        /// <summary>
        /// колбэк изменения состояния сканирования
        /// </summary>
        private PVSWrapper.torlarelsdk5_state_callback_func _csc;
        


        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="extentionsData">Контейнер с ссылками на ресурсы</param>
        /// <param name="palmScannerQuality">Уровень качества слепка</param>
        public PalmScannerForm(AM.Extension.Infrastructure.IExtensionData extentionsData, int palmScannerQuality)
        {
            _extentionData = extentionsData;
            _palmVeinsData = null;
            _palmScannerQuality = palmScannerQuality;
            // The method groups are kept in fields so the delegates handed to the native SDK stay
            // referenced for the form's lifetime; a delegate created only at registration could be
            // collected while the SDK still calls it.
            _cic = image_callback;
            _csc = state_callback;
            _captureThread = null;
            _captureAlive = false;
            InitializeComponent();
        }

        /// <summary>
        /// Получить ассоциированные с отпечатком данные - ASN.1-шаблон отпечатка пальца в формате BASE64
        /// </summary>
        /// <returns>Ассоциированные с отпечатком данные</returns>
        internal string GetPalmVeinData()
        {
            // Set by the capture thread before CHECK_PALM_IDENTITY is sent; null if capture never
            // succeeded.
            return _palmVeinsData;
        }

        /// <summary>
        /// Проц потока захвата слепка
        /// </summary>
        private void captureFingerprintProc()
        {
            // Runs on _captureThread. The flag is cleared either here after a success or by
            // OnFormClosing, which also cancels the SDK so that a blocked enroll returns.
            while (_captureAlive)
            {
                var palmData = new PVSWrapper.BSSDK_TEMPLATE_DATA();
                // A zero return means a template was produced; any other value is shown to the
                // user as an error code and the loop tries again.
                var error = PVSWrapper.enroll(_sdkHandle, ref palmData);
                if (error == 0)
                {
                    _palmVeinsData = Convert.ToBase64String(palmData.data);
                    PvscrUtils.InvokeSetLabelText(infoLabel, Properties.Resources.BIOMETRIC_DATA_CAPTURED);
                    PvscrUtils.InvokeSetLabelText(qualityLabel, String.Format(Properties.Resources.QualityFrmt, (palmData.quality).ToString()));
                    PvscrUtils.InvokeSetControlVisibility(qualityLabel, true);
                    
                    // The core answers with SESSION_PALM_DATA, handled in onCoreMessage; OnLoad
                    // subscribes before this thread starts, so the reply cannot arrive unheard.
                    _extentionData.CoreConnector.DoReact("CHECK_PALM_IDENTITY", new Dictionary<string, object>
                                                        {
                                                            { "palm_template", _palmVeinsData },
                                                            { "palm_user", _extentionData.PersonId }
                                                        });
                    _captureAlive = false;
                    break;
                }
                else
                {
                    // A failed enroll after closing has begun, such as one ended by
                    // pbpvssdk5_cancel, leaves without touching the label.
                    if (!_captureAlive)
                        return;

                    PvscrUtils.InvokeSetLabelText(infoLabel, String.Format(Properties.Resources.CAPTURE_FAILED_FMT, error));
                    // The pause before retrying is 10 steps of 50 ms, 500 ms in all. The flag is
                    // checked at each step, so a close is noticed within about 50 ms instead of
                    // after the whole wait.
                    for (int j = 0; j < 10; j++)
                    {
                        if (!_captureAlive)
                            return;

                        System.Threading.Thread.Sleep(50);
                    }
                }
            }
        }

        /// <summary>
        /// Инициализация SDK
        /// </summary>
        /// <param name="error">Сообщение об ошибке</param>
        /// <param name="sdkError">Результат ошибки SDK (код ошибки)</param>
        /// <returns>Истина если инициализация прошла успешно</returns>
        private bool initSDK(out string error, out PVSWrapper.Errors sdkError)
        {
            // While the library is initialised, the working directory is switched to the PVSCRLibs
            // folder beside this assembly. It is put back on both the exception path and the
            // normal path.
            var oldDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Path.Combine(Path.GetDirectoryName(
            Assembly.GetExecutingAssembly().Location), "PVSCRLibs");
            Trace.WriteLine("bsveins extension init:  " + Environment.CurrentDirectory);
            try
            {
                sdkError = PVSWrapper.pbpvssdk5_init_library(out _sdkHandle);
            }
            catch (Exception)
            {
                // An exception from the native call, for example when the library cannot be
                // loaded, is reported as INIT_LIBRARY_ERROR instead of propagating.
                sdkError = PVSWrapper.Errors.INIT_LIBRARY_ERROR;
                error = String.Format("pbpvssdk5_init_library \nError code: {0} - {1}\nDescription: {2}", (int)sdkError, sdkError, PvscrUtils.GetErrorMessage(sdkError));
                Environment.CurrentDirectory = oldDir;
                return false;
            }
            
            Environment.CurrentDirectory = oldDir;

            if (sdkError != PVSWrapper.Errors.OK)
            {
                error = String.Format("pbpvssdk5_init_library \nError code: {0} - {1}\nDescription: {2}", (int)sdkError, sdkError, PvscrUtils.GetErrorMessage(sdkError));
                return false;
            }

            // Each later step runs only if the one before returned OK. The first failure fills
            // error with the step name, numeric code, enum name and description and returns false.
            // _sdkHandle is left as it is for OnFormClosing to release.
            sdkError = PVSWrapper.pbpvssdk5_init_scanners(_sdkHandle);
            if (sdkError != PVSWrapper.Errors.OK)
            {
                error = String.Format("pbpvssdk5_init_scanners \nError code: {0} - {1}\nDescription: {2}", (int)sdkError, sdkError, PvscrUtils.GetErrorMessage(sdkError));
                return false;
            }

            // две попытки сканирования 
            sdkError = PVSWrapper.SetParameter(_sdkHandle, PVSWrapper.Parameters.ENROLL_TRY_COUNT, 2);
            if (sdkError != PVSWrapper.Errors.OK)
            {
                error = String.Format("SetParameter ENROLL_TRY_COUNT \nError code: {0} - {1}\nDescription: {2}", (int)sdkError, sdkError, PvscrUtils.GetErrorMessage(sdkError));
                return false;
            }
            // The threshold is the constructor's argument, which OnLoad also shows in
            // minQualityLabel.
            sdkError = PVSWrapper.SetParameter(_sdkHandle, PVSWrapper.Parameters.TEMPLATE_QUALITY, _palmScannerQuality);
            Trace.WriteLine(string.Format("bsveins:  SetParameter TEMPLATE_QUALITY = {0}", _palmScannerQuality));
            if (sdkError != PVSWrapper.Errors.OK)
            {
                error = String.Format("SetParameter TEMPLATE_QUALITY \nError code: {0} - {1}\nDescription: {2}", (int)sdkError, sdkError, PvscrUtils.GetErrorMessage(sdkError));
                return false;
            }

            sdkError = PVSWrapper.SetParameter(_sdkHandle, PVSWrapper.Parameters.MATCHING_LEVEL, 2);
            if (sdkError != PVSWrapper.Errors.OK)
            {
                error = String.Format("SetParameter MATCHING_LEVEL \nError code: {0} - {1}\nDescription: {2}", (int)sdkError, sdkError, PvscrUtils.GetErrorMessage(sdkError));
                return false;
            }

            // Callbacks are registered last with a zero context pointer; both callbacks ignore ctx
            // and use the form's own fields instead.
            PVSWrapper.pbpvssdk5_set_state_callback(_sdkHandle, IntPtr.Zero, _csc);
            PVSWrapper.pbpvssdk5_set_image_callback(_sdkHandle, IntPtr.Zero, _cic);
            
            error = String.Empty;
            return true;
        }

        /// <summary>
        /// Колбэк cостояния сканирования
        /// </summary>
        /// <param name="ctx">Контекст</param>
        /// <param name="message">Сообщение</param>
        private void state_callback(IntPtr ctx, uint message)
        {
            // The message is logged as its PalmMessage name and also in decimal and hex, so values
            // missing from the enum can still be traced.
            Trace.WriteLine(String.Format("palm scanner enroll message - {0} (DEC: {1}, HEX: {2:X4})",
                (PVSWrapper.PalmMessage)(Int32)message, message, message));

            PvscrUtils.InvokeSetLabelText(infoLabel, PvscrUtils.GetMessageInfo((Int32)message));
            // Each direction message picks one of three arrow bitmaps and, for some, a rotate or
            // flip. RotateFlip changes the bitmap in place, so it is applied to a clone and not to
            // the bitmap returned by the resource property. Any other message clears the arrow by
            // passing null.
            Bitmap directionImage;
            switch (message)
            {
                case (int)PVSWrapper.PalmMessage.PalmMoveRight:
                    directionImage = (Bitmap)Properties.Resources.ArrowBottom.Clone();
                    directionImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                    break;
                case (int)PVSWrapper.PalmMessage.PalmMoveLeft:
                    directionImage = (Bitmap)Properties.Resources.ArrowBottom.Clone();
                    directionImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    break;
                    
                case (int)PVSWrapper.PalmMessage.PalmMoveUp:
                    directionImage = (Bitmap)Properties.Resources.ArrowBottom.Clone();
                    break;
                    
                case (int)PVSWrapper.PalmMessage.PalmMoveDown:
                    directionImage = (Bitmap)Properties.Resources.ArrowBottom.Clone();
                    directionImage.RotateFlip(RotateFlipType.Rotate180FlipX);
                    break;
                    
                case (int)PVSWrapper.PalmMessage.PalmMoveFar:
                    directionImage = (Bitmap)Properties.Resources.ArrowUp.Clone();
                    break;
                    
                case (int)PVSWrapper.PalmMessage.PalmMoveNear:
                    directionImage = (Bitmap)Properties.Resources.ArrowDown.Clone();
                    break;
                    
                case (int)PVSWrapper.PalmMessage.PalmMoveUpRight:
                    directionImage = (Bitmap)Properties.Resources.ArrowLeftTop.Clone();
                    break;
                    
                case (int)PVSWrapper.PalmMessage.PalmMoveDownLeft:
                    directionImage = (Bitmap)Properties.Resources.ArrowLeftTop.Clone();
                    directionImage.RotateFlip(RotateFlipType.Rotate180FlipX);
                    break;
                    
                case (int)PVSWrapper.PalmMessage.PalmMoveDownRight:
                    directionImage = (Bitmap)Properties.Resources.ArrowLeftTop.Clone();
                    directionImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    break;
                    
                case (int)PVSWrapper.PalmMessage.PalmMoveUpLeft:
                    directionImage = (Bitmap)Properties.Resources.ArrowLeftTop.Clone();
                    directionImage.RotateFlip(RotateFlipType.Rotate270FlipX);
                    break;
                    
                default:
                    directionImage = null;
                    break;
            }
            PvscrUtils.InvokeSetPicture(directionPicture, directionImage);
        }

        /// <summary>
        /// Колбэк изображения
        /// </summary>
        /// <param name="ctx">Контекст</param>
        /// <param name="ptr">Указатель</param>
        /// <param name="length">Длина</param>
        private void image_callback(IntPtr ctx, IntPtr ptr, uint length)
        {
            // A null pointer or zero length is logged and skipped, so the previous picture stays
            // on screen.
            if (ptr == IntPtr.Zero || length == 0)
            {
                Trace.WriteLine("palm scanner image bad. ptr == IntPtr.Zero || length == 0");
                return;
            }
            Trace.WriteLine("palm scanner image callback");

            // The native buffer is copied into a managed array before the callback returns, and
            // the SDK's current image width and height size the bitmap.
            var image = new byte[length];
            Marshal.Copy(ptr, image, 0, image.Length);
            var palmImage = PvscrUtils.CreatePalmBitmap(image, PVSWrapper.pbpvssdk5_image_width(_sdkHandle), PVSWrapper.pbpvssdk5_image_height(_sdkHandle));
            PvscrUtils.InvokeSetPicture(fingerPicture, palmImage);
        }

        /// <summary>
        /// Закрытие формы
        /// </summary>
        /// <param name="e">Аргументы события</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Teardown order matters. The flag and pbpvssdk5_cancel let the capture thread leave
            // enroll, and the thread gets up to 1000 ms to finish before it is aborted. Only then
            // is the SDK uninitialised, so enroll does not run on a released handle.
            _extentionData.CoreConnector.OnCoreMessage -= (onCoreMessage);
            _captureAlive = false;
            if (_sdkHandle != IntPtr.Zero)
                PVSWrapper.pbpvssdk5_cancel(_sdkHandle);
            if (_captureThread != null && _captureThread.IsAlive && !_captureThread.Join(1000))
                _captureThread.Abort();
            _captureThread = null;
            if (_sdkHandle != IntPtr.Zero)
                PVSWrapper.pbpvssdk5_uninit(out _sdkHandle);
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Загрузка формы
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            PVSWrapper.Errors error;
            string errorStr;
            // On failure the error is shown and DialogResult is set to Cancel, which closes a
            // modal dialog. No subscription or thread is started, and OnFormClosing releases the
            // handle only if init_library had produced one.
            if (!initSDK(out errorStr, out error))
            {
                MessageBox.Show(errorStr,
                        Properties.Resources.SDK_INIT_FAILED_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                DialogResult = DialogResult.Cancel;
                return;
            }
            _extentionData.CoreConnector.OnCoreMessage += (onCoreMessage);
            PvscrUtils.InvokeSetLabelText(minQualityLabel, String.Format(Properties.Resources.MinQualityFrmt, _palmScannerQuality));

            //запук потока захвата слепка
            _captureAlive = true;
            // _captureAlive is set before Start so the loop's first check passes.
            _captureThread = new System.Threading.Thread(captureFingerprintProc);
            _captureThread.Start();

        }

        /// <summary>
        /// обработчик событий Core-а
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onCoreMessage(object sender, AM.Extension.Event.CoreMessageArgs e)
        {
            switch (e.Event.Action)
            {
                case "SESSION_PALM_DATA":
                    // A duplicate owner (non-blank and not PersonId) only changes the label and
                    // leaves OK disabled as set in InitializeComponent; any other reply enables
                    // OK.
                    string palmUserId = e.Event.GetParam("palm_user");
                    //если палец уже зарегистрирован для клиента, то предлагаем обратиться в отделение банка
                    if (!String.IsNullOrWhiteSpace(palmUserId) && palmUserId != _extentionData.PersonId)
                    {
                        PvscrUtils.InvokeSetLabelText(infoLabel, 
                                   String.Format(Properties.Resources.PALM_DUPLICATE_FMT, 
                                   e.Event.GetParam("palm_user_info")));
                    }
                    else
                    {
                        PvscrUtils.InvokeSetControlEnabled(okButton, true);
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Обработчик кнопки OK
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы</param>
        private void onOkButton(object sender, EventArgs e)
        {
            // OK is enabled only by a SESSION_PALM_DATA reply without a different owner; the
            // caller then reads GetPalmVeinData.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Обработчик кнопки Отмена
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Аргументы</param>
        private void onCancelButton(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// No shown code assigns components, so Dispose skips it while it stays null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Button cancelButton;
        private Label infoLabel;
        private Button okButton;
        private PictureBox fingerPicture;
        private PictureBox directionPicture;
        private Label qualityLabel;
        private Label minQualityLabel;

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PalmScannerForm));
            this.cancelButton = new Button();
            this.infoLabel = new Label();
            this.okButton = new Button();
            this.fingerPicture = new PictureBox();
            this.directionPicture = new PictureBox();
            this.qualityLabel = new Label();
            this.minQualityLabel = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.fingerPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.directionPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new Point(267, 498);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(110, 24);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = Properties.Resources.GUI_CANCEL;
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.onCancelButton);
            // 
            // infoLabel
            // 
            this.infoLabel.BorderStyle = BorderStyle.FixedSingle;
            this.infoLabel.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(204)));
            this.infoLabel.Location = new Point(-1, 0);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new Size(378, 50);
            this.infoLabel.TabIndex = 1;
            this.infoLabel.Text = Properties.Resources.GUI_FF_INIT_SESSION;
            this.infoLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // okButton
            // 
            this.okButton.Enabled = false;
            this.okButton.Location = new Point(267, 474);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(110, 24);
            this.okButton.TabIndex = 2;
            this.okButton.Text = Properties.Resources.GUI_OK;
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.onOkButton);
            // 
            // fingerPicture
            // 
            this.fingerPicture.Image = Properties.Resources.reader;
            this.fingerPicture.Location = new Point(-3, 53);
            this.fingerPicture.Name = "fingerPicture";
            this.fingerPicture.Size = new Size(380, 420);
            this.fingerPicture.SizeMode = PictureBoxSizeMode.Zoom;
            this.fingerPicture.TabIndex = 10;
            this.fingerPicture.TabStop = false;
            // 
            // directionPicture
            // 
            this.directionPicture.BackColor = Color.Transparent;
            this.directionPicture.Location = new Point(217, 474);
            this.directionPicture.Name = "directionPicture";
            this.directionPicture.Size = new Size(48, 48);
            this.directionPicture.SizeMode = PictureBoxSizeMode.Zoom;
            this.directionPicture.TabIndex = 11;
            this.directionPicture.TabStop = false;
            // 
            // qualityLabel
            // 
            this.qualityLabel.AutoSize = true;
            this.qualityLabel.Location = new Point(4, 480);
            this.qualityLabel.Name = "qualityLabel";
            this.qualityLabel.Size = new Size(0, 13);
            this.qualityLabel.TabIndex = 12;
            this.qualityLabel.Visible = false;
            // 
            // minQualityLabel
            // 
            this.minQualityLabel.AutoSize = true;
            this.minQualityLabel.Location = new Point(4, 504);
            this.minQualityLabel.Name = "minQualityLabel";
            this.minQualityLabel.Size = new Size(0, 13);
            this.minQualityLabel.TabIndex = 13;
            // 
            // PalmScannerForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.AliceBlue;
            this.ClientSize = new Size(377, 526);
            this.Controls.Add(this.qualityLabel);
            this.Controls.Add(this.minQualityLabel);
            this.Controls.Add(this.directionPicture);
            this.Controls.Add(this.fingerPicture);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.cancelButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)(resources.GetObject("$this.Icon"));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PalmScannerForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Properties.Resources.GUI_FF_CAPTION;
            ((System.ComponentModel.ISupportInitialize)(this.fingerPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.directionPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

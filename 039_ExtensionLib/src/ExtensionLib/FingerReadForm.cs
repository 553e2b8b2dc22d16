/*
 * Runs a step-by-step fingerprint capture dialog over the extension's core connector and keeps the
 * resulting template string. The constructor subscribes onCoreMessage to the connector, and
 * OnClosed removes it. While the form is open, the button handlers send START_CAPTURE and
 * GET_CAPTURE_RESULT requests, and incoming CAPTURE_DONE, CAPTURE_RESULT and CAPTURE_FAILED
 * messages update the four step rows. The shared _templatesBestQuality list records one quality
 * value per CAPTURE_DONE, and its length decides which row the next event fills, so OnLoad clears
 * it first. The user presses startButton, then accepts rows one by one, and OK becomes enabled
 * after the fourth row or after the automatic four-capture path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AM.Extension.Event;
using AM.Extension.Infrastructure;
using Newtonsoft.Json.Linq;
using Properties = ExtensionLib.RalsalioLite_ext_lib.Properties;

namespace ExtensionLib
{
    public class FingerReadForm : Form
    {
        /// <summary>
        /// Source of the CoreConnector used both to send requests and to receive core messages.
        /// </summary>
        private IExtensionData _extentionData;
        /// <summary>
        /// One quality string per CAPTURE_DONE event, in arrival order; its Count doubles as the
        /// current step number.
        /// </summary>
        private List<string> _templatesBestQuality;

        //captured template
        internal string FingersData { get; private set; }

        // UI
        private IContainer components = (IContainer) null;
        private Button cancelButton;
        private Label infoLabel;
        private Button okButton;
        private PictureBox firstOpPicture;
        private Label firstOpLabel;
        private PictureBox secondOpPicture;
        private Button firstTemplateOkButton;
        private Label secondOpLabel;
        private Button secondTemplateOkButton;
        private PictureBox fingerPicture;
        private Button thirdTemplateOkButton;
        private Label thirdOpLabel;
        private PictureBox thirdOpPicture;
        private PictureBox fourthOpPicture;
        private Button fourthTemplateOkButton;
        /// <summary>
        /// Index 0 makes every START_CAPTURE ask for 4 fingerprints and enables the automatic
        /// completion in onCoreMessage; any other index asks for 1.
        /// </summary>
        private ComboBox countComboBox;
        private Button startButton;
        private Label fourthOpLabel;
        private Label startOpLabel;
        /// <summary>
        /// The only finger box the user picks from; its index is copied into numberComboBox2 to
        /// numberComboBox4.
        /// </summary>
        private ComboBox numberComboBox1;
        private Label opFingerLabel1;
        private Label opFingerLabel2;
        private ComboBox numberComboBox2;
        private Label opFingerLabel3;
        private ComboBox numberComboBox3;
        private Label opFingerLabel4;
        private ComboBox numberComboBox4;

        //init
        public FingerReadForm(IExtensionData extentionData)
        {
            // Stays null until a CAPTURE_RESULT arrives whose template is not the empty string.
            FingersData = null;
            _extentionData = extentionData;
            _templatesBestQuality = new List<string>();

            // Paired with the removal in OnClosed, so the form reacts to core messages only while
            // it is open.
            _extentionData.CoreConnector.OnCoreMessage += onCoreMessage;
            InitializeComponent();
        }

        private void onCoreMessage(object sender, CoreMessageArgs e)
        {
            switch (e.Event.Action)
            {
                case "CAPTURE_DONE":
                {
                    // The number of qualities already recorded selects the row: 0 fills the first,
                    // 1 the second, 2 the third and 3 the fourth. Once four are recorded, further
                    // CAPTURE_DONE events match no case and are ignored.
                    switch (_templatesBestQuality.Count)
                    {
                        case 0:
                            Utils.InvokeSetControlVisibility(firstTemplateOkButton, true);

                            // The label below is formatted from the value just appended, so the
                            // order of these two steps matters.
                            _templatesBestQuality.Add(e.Event.GetParam("quality"));

                            Utils.InvokeSetLabelText(firstOpLabel,
                                string.Format(Properties.Resources.FIRST_FINGER_QUALITY,
                                    _templatesBestQuality[0]));
                            break;

                        case 1:
                            Utils.InvokeSetControlVisibility(secondTemplateOkButton, true);

                            _templatesBestQuality.Add(e.Event.GetParam("quality"));

                            Utils.InvokeSetLabelText(secondOpLabel,
                                string.Format(Properties.Resources.SECOND_FINGER_QUALITY,
                                    _templatesBestQuality[1]));
                            break;

                        case 2:
                            Utils.InvokeSetControlVisibility(thirdTemplateOkButton, true);

                            _templatesBestQuality.Add(e.Event.GetParam("quality"));

                            Utils.InvokeSetLabelText(thirdOpLabel,
                                string.Format(Properties.Resources.THIRD_FINGER_QUALITY,
                                    _templatesBestQuality[2]));
                            break;

                        case 3:
                            Utils.InvokeSetControlVisibility(fourthTemplateOkButton, true);

                            _templatesBestQuality.Add(e.Event.GetParam("quality"));

                            Utils.InvokeSetLabelText(fourthOpLabel,
                                string.Format(Properties.Resources.FOURTH_FINGER_QUALITY,
                                    _templatesBestQuality[3]));

                            // Control.Invoke runs the lambda on the thread that owns the combo box
                            // and returns its bool boxed as object, which Convert.ToBoolean
                            // unwraps.
                            if (Convert.ToBoolean(countComboBox.Invoke((Delegate)new Func<bool>(() =>
                                countComboBox.SelectedIndex == 0))))
                            {
                                // setOk always formats with the last recorded quality, so here all
                                // four rows show the fourth value. For example, qualities 70, 80,
                                // 65 and 90 put 90 on every row.
                                setOk(firstOpLabel, Properties.Resources.FIRST_FINGER_SUC_QUALITY_FORMAT,
                                    firstTemplateOkButton, firstOpPicture);
                                setOk(secondOpLabel, Properties.Resources.SECOND_FINGER_SUC_QUALITY_FORMAT,
                                    secondTemplateOkButton, secondOpPicture);
                                setOk(thirdOpLabel, Properties.Resources.THIRD_FINGER_SUC_QUALITY_FORMAT,
                                    thirdTemplateOkButton, thirdOpPicture);
                                setOk(fourthOpLabel, Properties.Resources.FOURTH_FINGER_SUC_QUALITY_FORMAT,
                                    fourthTemplateOkButton, fourthOpPicture);

                                Utils.InvokeSetFingerPicture(fingerPicture, Properties.Resources.reader);

                                nextControlsVisiblity(secondOpLabel, secondOpPicture);
                                nextControlsVisiblity(thirdOpLabel, thirdOpPicture);
                                nextControlsVisiblity(fourthOpLabel, fourthOpPicture);

                                Utils.InvokeSetControlEnabled(okButton, true);

                                // The result is requested only after all four rows are marked; the
                                // reply comes back as a CAPTURE_RESULT message.
                                _extentionData.CoreConnector.DoReact("GET_CAPTURE_RESULT");
                            }

                            break;
                    }
                }

                    break;

                case "CAPTURE_RESULT":
                {
                    // The template is read from the "second_template" parameter. Any value other
                    // than the empty string is stored in FingersData, and the description is shown
                    // as is.
                    var ftemplate = e.Event.GetParam("second_template");
                    var resultDescription = e.Event.GetParam("result_description");

                    if (ftemplate != string.Empty)
                    {
                        FingersData = ftemplate;

                        Utils.InvokeSetLabelText(infoLabel, resultDescription);

                        return;
                    }

                    // An empty template leaves FingersData unchanged and shows the description
                    // wrapped in ERROR_FORMAT.
                    Utils.InvokeSetLabelText(infoLabel, string.Format(Properties.Resources.ERROR_FORMAT, resultDescription));

                    return;
                }

                case "CAPTURE_FAILED":

                    // Only infoLabel changes; the recorded qualities and the row controls keep
                    // their state.
                    Utils.InvokeSetLabelText(infoLabel, Properties.Resources.CAPTURE_FAILED);
                    return;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Resetting the list makes the first CAPTURE_DONE of this session fill the first row.
            _templatesBestQuality.Clear();


            Utils.InvokeSetLabelText(opFingerLabel1, Properties.Resources.FINGER_READ_PROMPT);
            Utils.InvokeSetLabelText(opFingerLabel2, Properties.Resources.FINGER_READ_PROMPT);
            Utils.InvokeSetLabelText(opFingerLabel3, Properties.Resources.FINGER_READ_PROMPT);
            Utils.InvokeSetLabelText(opFingerLabel4, Properties.Resources.FINGER_READ_PROMPT);
            Utils.InvokeSetLabelText(startOpLabel, Properties.Resources.START_PROMPT);
            // Every finger box gets a Left entry at index 0 and a Right entry at index 1, which
            // onSelectedValueChanged relies on to keep all four boxes on the same hand.
            Utils.InvokeAddComboBoxItem(numberComboBox1, new[]
            {
                Properties.Resources.LeftLittle, Properties.Resources.RightIndex
            });
            Utils.InvokeAddComboBoxItem(numberComboBox2, new[]
            {
                Properties.Resources.LeftRing, Properties.Resources.RightMiddle
            });
            Utils.InvokeAddComboBoxItem(numberComboBox3, new[]
            {
                Properties.Resources.LeftMiddle, Properties.Resources.RightRing
            });
            Utils.InvokeAddComboBoxItem(numberComboBox4, new[]
            {
                Properties.Resources.LeftIndex, Properties.Resources.RightLittle
            });
            Utils.InvokeAddComboBoxItem(countComboBox, new[]
            {
                Properties.Resources.TYPE_COMPACT, Properties.Resources.TYPE_SIGMA
            });
            // countComboBox starts at index 0, which means 4 fingerprints. numberComboBox1 is the
            // box wired to onSelectedValueChanged.
            Utils.InvokeSelectComboBoxIndex(countComboBox, 0);
            Utils.InvokeSelectComboBoxIndex(numberComboBox1, 0);
            Utils.InvokeSetLabelText(infoLabel, Properties.Resources.INIT_SESSION);
        }

        /// <summary>
        /// The first accept starts the next capture for the finger chosen in numberComboBox2, marks
        /// row one as done and shows row two as waiting.
        /// </summary>
        private void onFirstTemplateOk(object sender, EventArgs e)
        {
            var numberFinger = Utils.GetNumberFinger(numberComboBox2);

            var parms = new Dictionary<string, object>();
            parms.Add("first_fingerprint", numberFinger);
            // This sends 4 when countComboBox is at index 0 and 1 otherwise; every START_CAPTURE
            // in this form uses the same rule.
            parms.Add("count_fingerprint", countComboBox.SelectedIndex == 0 ? 4 : 1);

            _extentionData.CoreConnector.DoReact("START_CAPTURE", parms);
            setOk(firstOpLabel, Properties.Resources.FIRST_FINGER_SUC_QUALITY_FORMAT,
                firstTemplateOkButton, firstOpPicture);
            Utils.InvokeSetFingerPicture(fingerPicture, Properties.Resources.reader);
            nextControlsVisiblity(secondOpLabel, secondOpPicture,
                Properties.Resources.SECOND_FINGER_WAITING);
        }

        /// <summary>
        /// Like the first accept, but it uses numberComboBox3 and also requests GET_CAPTURE_RESULT
        /// right after starting the next capture.
        /// </summary>
        private void onSecondTemplateOkButton(object sender, EventArgs e)
        {
            var numberFinger = Utils.GetNumberFinger(numberComboBox3);

            var parms = new Dictionary<string, object>();
            parms.Add("first_fingerprint", numberFinger);
            parms.Add("count_fingerprint", countComboBox.SelectedIndex == 0 ? 4 : 1);
            _extentionData.CoreConnector.DoReact("START_CAPTURE", parms);

            setOk(secondOpLabel, Properties.Resources.SECOND_FINGER_SUC_QUALITY_FORMAT,
                secondTemplateOkButton, secondOpPicture);

            _extentionData.CoreConnector.DoReact("GET_CAPTURE_RESULT");

            nextControlsVisiblity(thirdOpLabel, thirdOpPicture,
                Properties.Resources.THIRD_FINGER_WAITING);
        }

        /// <summary>
        /// It uses numberComboBox4 for the last START_CAPTURE, then requests a result and reveals
        /// row four.
        /// </summary>
        private void onThirdTemplateOkButton(object sender, EventArgs e)
        {
            var numberFinger = Utils.GetNumberFinger(numberComboBox4);

            var parms = new Dictionary<string, object>();
            parms.Add("first_fingerprint", numberFinger);
            parms.Add("count_fingerprint", countComboBox.SelectedIndex == 0 ? 4 : 1);

            _extentionData.CoreConnector.DoReact("START_CAPTURE", parms);

            setOk(thirdOpLabel, Properties.Resources.THIRD_FINGER_SUC_QUALITY_FORMAT,
                thirdTemplateOkButton, thirdOpPicture);
            _extentionData.CoreConnector.DoReact("GET_CAPTURE_RESULT");

            nextControlsVisiblity(fourthOpLabel, fourthOpPicture,
                Properties.Resources.FOURTH_FINGER_WAITING);
        }

        /// <summary>
        /// The fourth accept starts no further capture. It only marks row four, requests the result
        /// and enables OK.
        /// </summary>
        private void onfourthTemplateOkButton(object sender, EventArgs e)
        {
            setOk(fourthOpLabel, Properties.Resources.FOURTH_FINGER_SUC_QUALITY_FORMAT,
                fourthTemplateOkButton, fourthOpPicture);

            _extentionData.CoreConnector.DoReact("GET_CAPTURE_RESULT");

            Utils.InvokeSetControlEnabled(okButton, true);
        }

        //main setter control
        private void setOk(Label opLabel, string fingetQiality, Button templateOkButton,
            PictureBox opPicture)
        {
            // This requires at least one recorded quality; with an empty list the index Count - 1
            // is -1 and the indexer throws ArgumentOutOfRangeException.
            Utils.InvokeSetLabelText(opLabel,
                string.Format(fingetQiality,
                    _templatesBestQuality[_templatesBestQuality.Count - 1]));
            Utils.InvokeSetControlVisibility(templateOkButton, false);
            Utils.InvokeSetFingerPicture(opPicture,
                Properties.Resources.ok_picture);
        }

        /// <summary>
        /// This overload also replaces the row text with a waiting message and is used by the
        /// accept handlers.
        /// </summary>
        private void nextControlsVisiblity(Label opLabel, PictureBox opPicture,
            string fingerWaiting)
        {
            Utils.InvokeSetControlVisibility(opLabel, true);
            Utils.InvokeSetControlVisibility(opPicture, true);

            Utils.InvokeSetLabelText(opLabel, fingerWaiting);
        }

        /// <summary>
        /// This overload only reveals the row and is used on the automatic path, where setOk has
        /// already written the text.
        /// </summary>
        private void nextControlsVisiblity(Label opLabel, PictureBox opPicture)
        {
            Utils.InvokeSetControlVisibility(opLabel, true);
            Utils.InvokeSetControlVisibility(opPicture, true);
        }
        
        // click ok button
        private void onOkButton(object sender, EventArgs e)
        {
            // On closing with OK, FingersData holds whatever the last accepted CAPTURE_RESULT
            // stored, which may still be null.
            DialogResult = DialogResult.OK;
            Close();
        }

        //cancel button
        private void onCancelButton(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Detaching the handler drops the connector's reference to this form, so later
            // messages no longer reach its controls.
            _extentionData.CoreConnector.OnCoreMessage -= onCoreMessage;
            base.OnClosed(e);
        }

        private void onStartButton(object sender, EventArgs e)
        {
            // The first capture uses the finger chosen in numberComboBox1.
            var numberFinger = Utils.GetNumberFinger(numberComboBox1);

            var parms = new Dictionary<string, object>();
            parms.Add("first_fingerprint", numberFinger);
            parms.Add("count_fingerprint", countComboBox.SelectedIndex == 0 ? 4 : 1);

            _extentionData.CoreConnector.DoReact("START_CAPTURE", parms);

            //show
            Utils.InvokeSetControlVisibility(firstOpLabel, true);
            Utils.InvokeSetControlVisibility(firstOpPicture, true);
            Utils.InvokeSetLabelText(infoLabel, Properties.Resources.BRING_FINGER);

            //update label
            Utils.InvokeSetLabelText(firstOpLabel, Properties.Resources.FIRST_FINGER_WAITING);
            // This accept button is revealed only when the fourth CAPTURE_DONE arrives.
            Utils.InvokeSetControlVisibility(fourthTemplateOkButton, false);
            // Locking numberComboBox1 and startButton keeps the hand choice fixed and stops a
            // second session from starting mid-run.
            Utils.InvokeSetControlEnabled(numberComboBox1, false);
            Utils.InvokeSetControlEnabled(startButton, false);
        }

        //select control
        private void onSelectedValueChanged(object sender, EventArgs e)
        {
            // Only numberComboBox1 is wired to this handler. Index 0 sets the other three boxes to
            // 0, and any other index, including -1 for no selection, sets them to 1.
            if (sender is ComboBox comboBox)
            {
                if (comboBox.SelectedIndex == 0)
                {
                    Utils.InvokeSelectComboBoxIndex(numberComboBox2, 0);
                    Utils.InvokeSelectComboBoxIndex(numberComboBox3, 0);
                    Utils.InvokeSelectComboBoxIndex(numberComboBox4, 0);
                }
                else
                {
                    Utils.InvokeSelectComboBoxIndex(numberComboBox2, 1);
                    Utils.InvokeSelectComboBoxIndex(numberComboBox3, 1);
                    Utils.InvokeSelectComboBoxIndex(numberComboBox4, 1);
                }
            }
        }

        /// <summary>
        /// This follows the standard designer pattern: the container is disposed only on an
        /// explicit Dispose, not from the finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout. Step pictures, labels and accept buttons start hidden, okButton
        /// starts disabled, and numberComboBox2 to numberComboBox4 start disabled so they follow
        /// numberComboBox1. Several texts set here are replaced from resources in OnLoad.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(FingerReadForm));
            this.cancelButton = new Button();
            this.infoLabel = new Label();
            this.okButton = new Button();
            this.firstOpPicture = new PictureBox();
            this.firstOpLabel = new Label();
            this.secondOpPicture = new PictureBox();
            this.firstTemplateOkButton = new Button();
            this.secondOpLabel = new Label();
            this.secondTemplateOkButton = new Button();
            this.fingerPicture = new PictureBox();
            this.thirdTemplateOkButton = new Button();
            this.thirdOpLabel = new Label();
            this.thirdOpPicture = new PictureBox();
            this.fourthOpPicture = new PictureBox();
            this.fourthTemplateOkButton = new Button();
            this.countComboBox = new ComboBox();
            this.startButton = new Button();
            this.fourthOpLabel = new Label();
            this.startOpLabel = new Label();
            this.numberComboBox1 = new ComboBox();
            this.opFingerLabel1 = new Label();
            this.opFingerLabel2 = new Label();
            this.numberComboBox2 = new ComboBox();
            this.opFingerLabel3 = new Label();
            this.numberComboBox3 = new ComboBox();
            this.opFingerLabel4 = new Label();
            this.numberComboBox4 = new ComboBox();
            ((ISupportInitialize) (this.firstOpPicture)).BeginInit();
            ((ISupportInitialize) (this.secondOpPicture)).BeginInit();
            ((ISupportInitialize) (this.fingerPicture)).BeginInit();
            ((ISupportInitialize) (this.thirdOpPicture)).BeginInit();
            ((ISupportInitialize) (this.fourthOpPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(683, 403);
            this.cancelButton.Margin = new Padding(4);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(147, 30);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = Properties.Resources.GUI_CANCEL;
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.onCancelButton);
            // 
            // infoLabel
            // 
            this.infoLabel.BorderStyle = BorderStyle.FixedSingle;
            this.infoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F,
                System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
                ((byte) (204)));
            this.infoLabel.Location = new System.Drawing.Point(261, 0);
            this.infoLabel.Margin = new Padding(4, 0, 4, 0);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(569, 52);
            this.infoLabel.TabIndex = 1;
            this.infoLabel.Text = "Инициализация сессии...";
            this.infoLabel.TextAlign =
                System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // okButton
            // 
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(528, 403);
            this.okButton.Margin = new Padding(4);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(147, 30);
            this.okButton.TabIndex = 2;
            this.okButton.Text = Properties.Resources.GUI_OK;
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.onOkButton);
            // 
            // firstOpPicture
            // 
            this.firstOpPicture.Image = Properties.Resources.finger_picture; 
            this.firstOpPicture.Location = new System.Drawing.Point(261, 57);
            this.firstOpPicture.Margin = new Padding(4);
            this.firstOpPicture.Name = "firstOpPicture";
            this.firstOpPicture.Size = new System.Drawing.Size(85, 79);
            this.firstOpPicture.SizeMode = PictureBoxSizeMode.CenterImage;
            this.firstOpPicture.TabIndex = 3;
            this.firstOpPicture.TabStop = false;
            this.firstOpPicture.Visible = false;
            // 
            // firstOpLabel
            // 
            this.firstOpLabel.Location = new System.Drawing.Point(349, 92);
            this.firstOpLabel.Margin = new Padding(4, 0, 4, 0);
            this.firstOpLabel.Name = "firstOpLabel";
            this.firstOpLabel.Size = new System.Drawing.Size(327, 44);
            this.firstOpLabel.TabIndex = 4;
            this.firstOpLabel.Text = "Первый шаблон. Ожидание данных.";
            this.firstOpLabel.TextAlign =
                System.Drawing.ContentAlignment.MiddleCenter;
            this.firstOpLabel.Visible = false;
            // 
            // secondOpPicture
            // 
            this.secondOpPicture.Image = Properties.Resources.finger_picture; 
            this.secondOpPicture.Location = new System.Drawing.Point(261, 143);
            this.secondOpPicture.Margin = new Padding(4);
            this.secondOpPicture.Name = "secondOpPicture";
            this.secondOpPicture.Size = new System.Drawing.Size(85, 79);
            this.secondOpPicture.SizeMode = PictureBoxSizeMode.CenterImage;
            this.secondOpPicture.TabIndex = 5;
            this.secondOpPicture.TabStop = false;
            this.secondOpPicture.Visible = false;
            // 
            // firstTemplateOkButton
            // 
            this.firstTemplateOkButton.Location = new System.Drawing.Point(684, 100);
            this.firstTemplateOkButton.Margin = new Padding(4);
            this.firstTemplateOkButton.Name = "firstTemplateOkButton";
            this.firstTemplateOkButton.Size = new System.Drawing.Size(147, 28);
            this.firstTemplateOkButton.TabIndex = 7;
            this.firstTemplateOkButton.Text = Properties.Resources.GUI_FF_ACCEPT;
            this.firstTemplateOkButton.UseVisualStyleBackColor = true;
            this.firstTemplateOkButton.Visible = false;
            this.firstTemplateOkButton.Click += new EventHandler(this.onFirstTemplateOk);
            // 
            // secondOpLabel
            // 
            this.secondOpLabel.Location = new System.Drawing.Point(355, 186);
            this.secondOpLabel.Margin = new Padding(4, 0, 4, 0);
            this.secondOpLabel.Name = "secondOpLabel";
            this.secondOpLabel.Size = new System.Drawing.Size(327, 44);
            this.secondOpLabel.TabIndex = 8;
            this.secondOpLabel.Text = "Второй шаблон. Ожидание данных.";
            this.secondOpLabel.TextAlign =
                System.Drawing.ContentAlignment.MiddleCenter;
            this.secondOpLabel.Visible = false;
            // 
            // secondTemplateOkButton
            // 
            this.secondTemplateOkButton.Location = new System.Drawing.Point(684, 194);
            this.secondTemplateOkButton.Margin = new Padding(4);
            this.secondTemplateOkButton.Name = "secondTemplateOkButton";
            this.secondTemplateOkButton.Size = new System.Drawing.Size(147, 28);
            this.secondTemplateOkButton.TabIndex = 9;
            this.secondTemplateOkButton.Text = Properties.Resources.GUI_FF_ACCEPT;
            this.secondTemplateOkButton.UseVisualStyleBackColor = true;
            this.secondTemplateOkButton.Visible = false;
            this.secondTemplateOkButton.Click += new EventHandler(this.onSecondTemplateOkButton);
            // 
            // fingerPicture
            // 
            this.fingerPicture.Image = Properties.Resources.reader;
            this.fingerPicture.Location = new System.Drawing.Point(0, 0);
            this.fingerPicture.Margin = new Padding(4);
            this.fingerPicture.Name = "fingerPicture";
            this.fingerPicture.Size = new System.Drawing.Size(256, 354);
            this.fingerPicture.SizeMode = PictureBoxSizeMode.Zoom;
            this.fingerPicture.TabIndex = 10;
            this.fingerPicture.TabStop = false;
            // 
            // thirdTemplateOkButton
            // 
            this.thirdTemplateOkButton.Location = new System.Drawing.Point(684, 279);
            this.thirdTemplateOkButton.Margin = new Padding(4);
            this.thirdTemplateOkButton.Name = "thirdTemplateOkButton";
            this.thirdTemplateOkButton.Size = new System.Drawing.Size(147, 28);
            this.thirdTemplateOkButton.TabIndex = 13;
            this.thirdTemplateOkButton.Text = Properties.Resources.GUI_FF_ACCEPT;
            this.thirdTemplateOkButton.UseVisualStyleBackColor = true;
            this.thirdTemplateOkButton.Visible = false;
            this.thirdTemplateOkButton.Click += new EventHandler(this.onThirdTemplateOkButton);
            // 
            // thirdOpLabel
            // 
            this.thirdOpLabel.Location = new System.Drawing.Point(387, 271);
            this.thirdOpLabel.Margin = new Padding(4, 0, 4, 0);
            this.thirdOpLabel.Name = "thirdOpLabel";
            this.thirdOpLabel.Size = new System.Drawing.Size(258, 44);
            this.thirdOpLabel.TabIndex = 12;
            this.thirdOpLabel.Text = "Третий шаблон. Ожидание данных.";
            this.thirdOpLabel.TextAlign =
                System.Drawing.ContentAlignment.MiddleCenter;
            this.thirdOpLabel.Visible = false;
            // 
            // thirdOpPicture
            // 
            this.thirdOpPicture.Image = Properties.Resources.finger_picture; 
            this.thirdOpPicture.Location = new System.Drawing.Point(261, 228);
            this.thirdOpPicture.Margin = new Padding(4);
            this.thirdOpPicture.Name = "thirdOpPicture";
            this.thirdOpPicture.Size = new System.Drawing.Size(85, 79);
            this.thirdOpPicture.SizeMode = PictureBoxSizeMode.CenterImage;
            this.thirdOpPicture.TabIndex = 11;
            this.thirdOpPicture.TabStop = false;
            this.thirdOpPicture.Visible = false;
            // 
            // fourthOpPicture
            // 
            this.fourthOpPicture.Image = Properties.Resources.finger_picture; 
            this.fourthOpPicture.Location = new System.Drawing.Point(261, 315);
            this.fourthOpPicture.Margin = new Padding(4);
            this.fourthOpPicture.Name = "fourthOpPicture";
            this.fourthOpPicture.Size = new System.Drawing.Size(85, 79);
            this.fourthOpPicture.SizeMode = PictureBoxSizeMode.CenterImage;
            this.fourthOpPicture.TabIndex = 14;
            this.fourthOpPicture.TabStop = false;
            this.fourthOpPicture.Visible = false;
            // 
            // fourthTemplateOkButton
            // 
            this.fourthTemplateOkButton.Location = new System.Drawing.Point(684, 366);
            this.fourthTemplateOkButton.Margin = new Padding(4);
            this.fourthTemplateOkButton.Name = "fourthTemplateOkButton";
            this.fourthTemplateOkButton.Size = new System.Drawing.Size(147, 28);
            this.fourthTemplateOkButton.TabIndex = 15;
            this.fourthTemplateOkButton.Text = Properties.Resources.GUI_FF_ACCEPT;
            this.fourthTemplateOkButton.UseVisualStyleBackColor = true;
            this.fourthTemplateOkButton.Visible = false;
            this.fourthTemplateOkButton.Click += new EventHandler(this.onfourthTemplateOkButton);
            // 
            // countComboBox
            // 
            this.countComboBox.FormattingEnabled = true;
            this.countComboBox.Location = new System.Drawing.Point(12, 403);
            this.countComboBox.Name = "countComboBox";
            this.countComboBox.Size = new System.Drawing.Size(133, 24);
            this.countComboBox.TabIndex = 16;
            // 
            // startButton
            // 
            this.startButton.Location = new System.Drawing.Point(152, 399);
            this.startButton.Margin = new Padding(4);
            this.startButton.Name = "startButton";
            this.startButton.Size = new System.Drawing.Size(101, 30);
            this.startButton.TabIndex = 17;
            this.startButton.Text = Properties.Resources.GUI_OK;
            this.startButton.UseVisualStyleBackColor = true;
            this.startButton.Click += new EventHandler(this.onStartButton);
            // 
            // fourthOpLabel
            // 
            this.fourthOpLabel.Location = new System.Drawing.Point(351, 329);
            this.fourthOpLabel.Margin = new Padding(2, 0, 2, 0);
            this.fourthOpLabel.Name = "fourthOpLabel";
            this.fourthOpLabel.Size = new System.Drawing.Size(320, 73);
            this.fourthOpLabel.TabIndex = 18;
            this.fourthOpLabel.Text =
                "Четвертый шаблон. Ожидание данных. Не будет использован при записи на Ralsalio Sigma. Используется для совместимости с Ralsalio WAVE.";
            this.fourthOpLabel.TextAlign =
                System.Drawing.ContentAlignment.MiddleCenter;
            this.fourthOpLabel.Visible = false;
            // 
            // startOpLabel
            // 
            this.startOpLabel.Location = new System.Drawing.Point(9, 358);
            this.startOpLabel.Margin = new Padding(4, 0, 4, 0);
            this.startOpLabel.Name = "startOpLabel";
            this.startOpLabel.Size = new System.Drawing.Size(244, 35);
            this.startOpLabel.TabIndex = 19;
            this.startOpLabel.Text = "Количество считываемых отпечатков";
            this.startOpLabel.TextAlign =
                System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // numberComboBox1
            // 
            this.numberComboBox1.FormattingEnabled = true;
            this.numberComboBox1.Location = new System.Drawing.Point(661, 68);
            this.numberComboBox1.Name = "numberComboBox1";
            this.numberComboBox1.Size = new System.Drawing.Size(170, 24);
            this.numberComboBox1.TabIndex = 20;
            this.numberComboBox1.SelectedValueChanged += new EventHandler(this.onSelectedValueChanged);
            // 
            // opFingerLabel1
            // 
            this.opFingerLabel1.Location = new System.Drawing.Point(374, 57);
            this.opFingerLabel1.Margin = new Padding(4, 0, 4, 0);
            this.opFingerLabel1.Name = "opFingerLabel1";
            this.opFingerLabel1.Size = new System.Drawing.Size(280, 44);
            this.opFingerLabel1.TabIndex = 21;
            this.opFingerLabel1.Text = "Какой палец был считан?";
            this.opFingerLabel1.TextAlign =
                System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // opFingerLabel2
            // 
            this.opFingerLabel2.Location = new System.Drawing.Point(387, 132);
            this.opFingerLabel2.Margin = new Padding(4, 0, 4, 0);
            this.opFingerLabel2.Name = "opFingerLabel2";
            this.opFingerLabel2.Size = new System.Drawing.Size(250, 44);
            this.opFingerLabel2.TabIndex = 23;
            this.opFingerLabel2.Text = "Какой палец был считан?";
            this.opFingerLabel2.TextAlign =
                System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // numberComboBox2
            // 
            this.numberComboBox2.Enabled = false;
            this.numberComboBox2.FormattingEnabled = true;
            this.numberComboBox2.Location = new System.Drawing.Point(661, 152);
            this.numberComboBox2.Name = "numberComboBox2";
            this.numberComboBox2.Size = new System.Drawing.Size(170, 24);
            this.numberComboBox2.TabIndex = 22;
            // 
            // opFingerLabel3
            // 
            this.opFingerLabel3.Location = new System.Drawing.Point(374, 227);
            this.opFingerLabel3.Margin = new Padding(4, 0, 4, 0);
            this.opFingerLabel3.Name = "opFingerLabel3";
            this.opFingerLabel3.Size = new System.Drawing.Size(274, 44);
            this.opFingerLabel3.TabIndex = 25;
            this.opFingerLabel3.Text = "Какой палец был считан?";
            this.opFingerLabel3.TextAlign =
                System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // numberComboBox3
            // 
            this.numberComboBox3.Enabled = false;
            this.numberComboBox3.FormattingEnabled = true;
            this.numberComboBox3.Location = new System.Drawing.Point(661, 238);
            this.numberComboBox3.Name = "numberComboBox3";
            this.numberComboBox3.Size = new System.Drawing.Size(170, 24);
            this.numberComboBox3.TabIndex = 24;
            // 
            // opFingerLabel4
            // 
            this.opFingerLabel4.Location = new System.Drawing.Point(370, 311);
            this.opFingerLabel4.Margin = new Padding(4, 0, 4, 0);
            this.opFingerLabel4.Name = "opFingerLabel4";
            this.opFingerLabel4.Size = new System.Drawing.Size(267, 22);
            this.opFingerLabel4.TabIndex = 27;
            this.opFingerLabel4.Text = "Какой палец был считан?";
            this.opFingerLabel4.TextAlign =
                System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // numberComboBox4
            // 
            this.numberComboBox4.Enabled = false;
            this.numberComboBox4.FormattingEnabled = true;
            this.numberComboBox4.Location = new System.Drawing.Point(661, 311);
            this.numberComboBox4.Name = "numberComboBox4";
            this.numberComboBox4.Size = new System.Drawing.Size(170, 24);
            this.numberComboBox4.TabIndex = 26;
            // 
            // FingerReadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(843, 446);
            this.Controls.Add(this.opFingerLabel4);
            this.Controls.Add(this.numberComboBox4);
            this.Controls.Add(this.opFingerLabel3);
            this.Controls.Add(this.numberComboBox3);
            this.Controls.Add(this.opFingerLabel2);
            this.Controls.Add(this.numberComboBox2);
            this.Controls.Add(this.opFingerLabel1);
            this.Controls.Add(this.numberComboBox1);
            this.Controls.Add(this.startOpLabel);
            this.Controls.Add(this.fourthOpLabel);
            this.Controls.Add(this.startButton);
            this.Controls.Add(this.countComboBox);
            this.Controls.Add(this.fourthTemplateOkButton);
            this.Controls.Add(this.fourthOpPicture);
            this.Controls.Add(this.thirdTemplateOkButton);
            this.Controls.Add(this.thirdOpLabel);
            this.Controls.Add(this.thirdOpPicture);
            this.Controls.Add(this.fingerPicture);
            this.Controls.Add(this.secondTemplateOkButton);
            this.Controls.Add(this.secondOpLabel);
            this.Controls.Add(this.firstTemplateOkButton);
            this.Controls.Add(this.secondOpPicture);
            this.Controls.Add(this.firstOpLabel);
            this.Controls.Add(this.firstOpPicture);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.infoLabel);
            this.Controls.Add(this.cancelButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon) (resources.GetObject("$this.Icon")));
            this.Margin = new Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FingerReadForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Properties.Resources.GUI_FF_CAPTION;
            ((ISupportInitialize) (this.firstOpPicture)).EndInit();
            ((ISupportInitialize) (this.secondOpPicture)).EndInit();
            ((ISupportInitialize) (this.fingerPicture)).EndInit();
            ((ISupportInitialize) (this.thirdOpPicture)).EndInit();
            ((ISupportInitialize) (this.fourthOpPicture)).EndInit();
            this.ResumeLayout(false);
        }
    }
}

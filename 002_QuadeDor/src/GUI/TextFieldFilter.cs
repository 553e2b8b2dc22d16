/*
 * A user control that lets the user build one filter comparing a person's string field with typed
 * text, choosing the comparison, case sensitivity and inversion. Control handlers copy each edit
 * into private fields, and checkPerson evaluates against those fields. appendDataToXElement saves
 * the settings as XML attributes, and TryUnpack reads them back into a new control. The field's
 * descriptor is fixed at construction and reported to the field collector.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

#pragma warning disable 1591

// A filter (expression for extended DB selection) that compares a text field of a person with some given text
// Can do case-sensitive and case-insensitive comparisons
// Can do inverted comparisons
// The accepted types for fields to compare are string fields (Note: "simple text" descriptors are also string descriptors)

#pragma warning disable 108, 114 // we hide public Dispose implementation and Location property

namespace QuadeDor.GUI
{
    internal class TextFieldFilter : ExpressionControl, ITextExpression
    {
        private CustomFieldDescriptor _descriptor; // we set this in the c-tor only
        private int _compare;
        private bool _inversion;
        private bool _checkCase;
        private string _text;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox opCombo;
        private System.Windows.Forms.TextBox expressionText;
        private System.Windows.Forms.Label fieldDescriptionLabel;
        private System.Windows.Forms.CheckBox checkRegister;
        private System.Windows.Forms.CheckBox invertCheck;

        /// <summary>
        /// InitializeComponent must run first because it creates the controls used below. Each
        /// control gets its initial value before its handler is attached, and the field is set
        /// directly. compare must be a valid combo index (0 to 3), otherwise setting SelectedIndex
        /// throws.
        /// </summary>
        private void init(CustomFieldDescriptor descriptor, string text, int compare, bool invert, bool checkCase)
        {
            InitializeComponent();

            _descriptor = descriptor;
            fieldDescriptionLabel.Text = descriptor.Title;

            _text = text;
            expressionText.Text = _text;
            expressionText.TextChanged += (s, e) => _text = expressionText.Text;

            _inversion = invert;
            invertCheck.Checked = _inversion;
            invertCheck.CheckedChanged += (s, e) => _inversion = invertCheck.Checked;

            _checkCase = checkCase;
            checkRegister.Checked = _checkCase;
            checkRegister.CheckedChanged += (s, e) => _checkCase = checkRegister.Checked;

            _compare = compare;
            opCombo.SelectedIndex = compare;
            opCombo.SelectedIndexChanged += (s, e) => _compare = opCombo.SelectedIndex;
        }

        /// <summary>
        /// Defaults: empty text, combo index 1 (the second item, "contains"), not inverted,
        /// case-insensitive.
        /// </summary>
        public TextFieldFilter(CustomFieldDescriptor descriptor)
            => init(descriptor, string.Empty, 1, false, false);

        public TextFieldFilter(CustomFieldDescriptor descriptor, string text, int compare, bool invert, bool checkCase)
            => init(descriptor, text, compare, invert, checkCase);
        
        // fields collector
        internal override void AppendDescriptorIfActual(List<CustomFieldDescriptor> list)
        {
            // The descriptor is added even when the text is empty.
            list.Add(_descriptor);
        }
        
        // xml representation
        protected override void appendDataToXElement(XElement root)
        {
            // Values are read from the controls, which the handlers keep equal to the private
            // fields. Booleans are written as "True"/"False", which bool.TryParse in TryUnpack
            // accepts.
            root.Add
            (
                new XAttribute("invert", invertCheck.Checked),
                new XAttribute("compare", opCombo.SelectedIndex),
                new XAttribute("check_case", checkRegister.Checked),
                new XAttribute("text", expressionText.Text),
                new XAttribute("field", _descriptor.DBName)
            );
        }

        /// <summary>
        /// Returns false with a null filter if any attribute is missing, the field name is blank,
        /// the numbers or booleans don't parse, or no string-typed descriptor has that DBName. The
        /// parsed compare is not range-checked here.
        /// </summary>
        internal static bool TryUnpack(XElement data, out ExpressionControl filter)
        {
            XAttribute 
                invertAttr = data.Attribute("invert"),
                compareAttr = data.Attribute("compare"),
                checkAttr = data.Attribute("check_case"),
                textAttr = data.Attribute("text"),
                fieldAttr = data.Attribute("field");

            if (invertAttr == null || fieldAttr == null ||
                compareAttr == null || checkAttr == null || textAttr == null ||
                string.IsNullOrWhiteSpace(fieldAttr.Value) || !int.TryParse(compareAttr.Value, out int compare) ||
                !bool.TryParse(checkAttr.Value, out bool check) || !bool.TryParse(invertAttr.Value, out bool invert))
            {
                filter = null;
                return false;
            }

            // extracting the descriptor: order of search - std descriptors, custom person descriptors
            CustomFieldDescriptor descriptor = CoreUtils.GetStdPersonFieldDescriptors()
                .FirstOrDefault(d => d.DBType == FieldDBTypes.String && d.DBName == fieldAttr.Value);
            
            // A standard descriptor wins over a custom one with the same DBName because it is
            // searched first.
            if (descriptor == null)
            {
                descriptor = CoreSingleton.Get().Storage.CustomPersonFieldDescriptors
                    .FirstOrDefault(d => d.DBType == FieldDBTypes.String && d.DBName == fieldAttr.Value);
                
                if (descriptor == null)
                {
                    filter = null;
                    return false;
                }
            }

            filter = new TextFieldFilter(descriptor, textAttr.Value, compare, invert, check);
            return true;
        }

         // set the keyboard focus on the expression text control
        public void SetFocusOnText() => expressionText.Focus();

        // react to Enter key press
        private void onExpressionTextKeyPress(object sender, KeyPressEventArgs e)
        {
            // Only Enter completes the expression; other keys are typed normally.
            if (e.KeyChar == (char)Keys.Return)
                onExpressionCompleted(this, new EventArgs()); // raise event
        }
        
        // expression method
        protected override bool checkPerson(Person person)
        {
            // The field is matched by DBName, not by descriptor reference. A person without the
            // field fails the check, even when inversion is on.
            PersonField field = person.Fields.Find(f => f.Descriptor.DBName == _descriptor.DBName);
            
            if (field == null)
                return false;
            
            // _compare is the combo index cast straight to the mode, so the combo item order must
            // match the mode order.
            bool checkResult = Utils.CheckTwoStrings((Utils.CheckModes) _compare, field.Value.ToString(), _text, _checkCase);
            // Inequality acts as XOR: a true match with inversion on gives false, and a false
            // match with inversion on gives true.
            return _inversion != checkResult;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The order of the combo items sets the index saved in _compare and in the "compare"
        /// attribute, so reordering them changes the meaning of saved filters.
        /// </summary>
        private void InitializeComponent()
        {
            this.opCombo = new System.Windows.Forms.ComboBox();
            this.expressionText = new System.Windows.Forms.TextBox();
            this.fieldDescriptionLabel = new System.Windows.Forms.Label();
            this.checkRegister = new System.Windows.Forms.CheckBox();
            this.invertCheck = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // opCombo
            // 
            this.opCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.opCombo.FormattingEnabled = true;
            this.opCombo.Items.AddRange(new object[] {
            Resources.GUIExpressionOperationEqual,
            Resources.GUIExpressionOperationContains,
            Resources.GUIExpressionOperationStartsWith,
            Resources.GUIExpressionOperationEndsWith});
            this.opCombo.Location = new System.Drawing.Point(3, 25);
            this.opCombo.Name = "opCombo";
            this.opCombo.Size = new System.Drawing.Size(157, 21);
            this.opCombo.TabIndex = 0;
            // 
            // expressionText
            // 
            this.expressionText.Location = new System.Drawing.Point(3, 50);
            this.expressionText.Name = "expressionText";
            this.expressionText.Size = new System.Drawing.Size(294, 20);
            this.expressionText.TabIndex = 1;
            this.expressionText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.expressionText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.onExpressionTextKeyPress);
            // 
            // fieldDescriptionLabel
            // 
            this.fieldDescriptionLabel.Location = new System.Drawing.Point(3, 2);
            this.fieldDescriptionLabel.Name = "fieldDescriptionLabel";
            this.fieldDescriptionLabel.Size = new System.Drawing.Size(157, 18);
            this.fieldDescriptionLabel.TabIndex = 2;
            this.fieldDescriptionLabel.Text = Resources.GUIExpressionTextFieldName;
            this.fieldDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // checkRegister
            // 
            this.checkRegister.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkRegister.Location = new System.Drawing.Point(173, 6);
            this.checkRegister.Name = "checkRegister";
            this.checkRegister.Size = new System.Drawing.Size(124, 17);
            this.checkRegister.TabIndex = 3;
            this.checkRegister.Text = Resources.GUIExpressionCheckCase;
            this.checkRegister.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkRegister.UseVisualStyleBackColor = true;
            // 
            // invertCheck
            // 
            this.invertCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.invertCheck.Location = new System.Drawing.Point(173, 27);
            this.invertCheck.Name = "invertCheck";
            this.invertCheck.Size = new System.Drawing.Size(124, 17);
            this.invertCheck.TabIndex = 4;
            this.invertCheck.Text = Resources.GUIExpressionInvert;
            this.invertCheck.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.invertCheck.UseVisualStyleBackColor = true;
            // 
            // SimpleIntFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.invertCheck);
            this.Controls.Add(this.checkRegister);
            this.Controls.Add(this.fieldDescriptionLabel);
            this.Controls.Add(this.expressionText);
            this.Controls.Add(this.opCombo);
            this.Name = "SimpleIntFilter";
            this.Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
#pragma warning restore 108, 114 // we hide public Dispose implementation and Location property

#pragma warning restore 1591

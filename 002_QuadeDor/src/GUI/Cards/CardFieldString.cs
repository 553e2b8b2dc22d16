/*
 * Shows one string or hexadecimal field of an active visitor's card as a label, a TextBox and an
 * error label. In fixed-character mode OnLoad replaces the stored text with the configured pattern
 * and locks the control. Otherwise each text change goes through the field settings' validator
 * into the base class's processValidationResult. GetFieldValue returns the text, with padding
 * trimmed for HEX fields.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuadeDor.account_manager_run.Properties;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI.Cards
{
	/// <summary>
	/// редактируемое поле карты активного посетителя для строковых и шестнадцатиричных типов
	/// </summary>
	internal class CardFieldString: CardFieldControlBase
	{
		internal CardFieldString(CardFields field, string initialValue, CardFieldSettings fieldSettings)
		: base(field, initialValue, fieldSettings)
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			fieldValueText.SuspendLayout();
			// The comparison is exact and case-sensitive, so a stored "ab" against pattern "AB"
			// shows the warning before the pattern replaces it. The disabled field is reported
			// valid without calling the validator.
			if (_fieldSettings.Mode == CardFieldModes.FixedChar)
			{
				// если введённое в карту значение ранее отличалось от заданного в конфигурации как фиксированное - то сообщаем
				if (!String.IsNullOrWhiteSpace(_initialValue) && (_initialValue != _fieldSettings.Pattern))
					MessageBox.Show(String.Format(Resources.GUICardsFmtStringResetByMismatchFmt, fieldNameLabel.Text),
									Resources.GUILogicSystemWarning, MessageBoxButtons.OK, MessageBoxIcon.Information);
				fieldValueText.Text = _fieldSettings.Pattern;
				fieldValueText.TextAlign = HorizontalAlignment.Center;
				Enabled = false;
				processValidationResult(true, String.Empty);
			}
			else
			{
				// Subscribing before setting Text makes a non-empty stored value go through the
				// same validation as typed input.
				fieldValueText.TextChanged += onValueTextChanged;
				fieldValueText.Text = _initialValue;
			}
			fieldValueText.ResumeLayout();
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);

			// если получили фокус - сделаем выделение значения в поле
			int textLength = fieldValueText.Text.Length;
			// Selecting all the text on focus lets the user's typing replace it at once.
			fieldValueText.Select(0, textLength);
		}

		/// <summary>
		/// когда пользователь меняет значение в текстовом поле - проверяем его на согласованность с настройками поля
		/// </summary>
		private void onValueTextChanged(object sender, EventArgs e)
		{
			string validatorComment;
			bool isValueValid				= _fieldSettings.ValidateValue(fieldValueText.Text, out validatorComment);
			processValidationResult(isValueValid, validatorComment);
		}

		protected override Label getErrorInfoLabel
		{
			get { return fieldErrorLabel; }
		}

		protected override Label getFieldNameLabel
		{
			get { return fieldNameLabel; }
		}

		internal override string GetFieldValue()
		{
			// HEX values lose leading zeros and spaces and trailing spaces, e.g. " 00A1F " becomes
			// "A1F" and "000" becomes an empty string. The text box itself keeps the typed text.
			if (_fieldSettings.Mode == CardFieldModes.HEX)
				return fieldValueText.Text.TrimStart('0', ' ').TrimEnd(' ');
			return fieldValueText.Text;
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			fieldNameLabel					= new Label();
			fieldErrorLabel					= new Label();
			fieldValueText					= new TextBox();
			SuspendLayout();
			// 
			// fieldNameLabel
			// 
			fieldNameLabel.Location			= new System.Drawing.Point(0, 2);
			fieldNameLabel.Margin			= new Padding(0);
			fieldNameLabel.Name				= "fieldNameLabel";
			fieldNameLabel.Size				= new System.Drawing.Size(124, 20);
			fieldNameLabel.TabIndex			= 1;
			fieldNameLabel.TextAlign		= System.Drawing.ContentAlignment.MiddleRight;
			// 
			// fieldErrorLabel
			// 
			fieldErrorLabel.ForeColor		= System.Drawing.Color.IndianRed;
			fieldErrorLabel.Location		= new System.Drawing.Point(0, 24);
			fieldErrorLabel.Margin			= new Padding(0);
			fieldErrorLabel.Name			= "fieldErrorLabel";
			fieldErrorLabel.Size			= new System.Drawing.Size(280, 20);
			fieldErrorLabel.TabIndex		= 2;
			fieldErrorLabel.TextAlign		= System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// fieldValueText
			// 
			fieldValueText.Location			= new System.Drawing.Point(124, 2);
			fieldValueText.Name				= "fieldValueText";
			fieldValueText.Size				= new System.Drawing.Size(154, 20);
			fieldValueText.TabIndex			= 3;
			// 
			// CardFieldString
			// 
			AutoScaleDimensions				= new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode					= System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(fieldValueText);
			Controls.Add(fieldErrorLabel);
			Controls.Add(fieldNameLabel);
			Name							= "CardFieldString";
			Size							= new System.Drawing.Size(280, 46);
			ResumeLayout(false);
			PerformLayout();
		}

		private IContainer components = null;
		private Label fieldNameLabel;
		private Label fieldErrorLabel;
		private TextBox fieldValueText;
	}
}

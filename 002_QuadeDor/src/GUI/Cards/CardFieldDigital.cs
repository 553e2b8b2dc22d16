/*
 * Shows one numeric field of an active visitor's card as a label, a NumericUpDown limited to
 * 0..UInt64.MaxValue and an error label. OnLoad turns the stored text into a starting number, or
 * forces the configured minimum in fixed mode. In editable mode every later value change goes
 * through the field settings' validator into the base class's processValidationResult.
 * GetFieldValue returns the current number as the same text the validator saw.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using QuadeDor.account_manager_run.Properties;
using QuadeDor.StorageObjects;

namespace QuadeDor.GUI.Cards
{
	/// <summary>
	/// редактируемое поле карты активного посетителя для цифрового типа
	/// </summary>
	internal class CardFieldDigital: CardFieldControlBase
	{
		#region Properties

		protected override Label getErrorInfoLabel				{ get { return fieldErrorLabel; } }
		protected override Label getFieldNameLabel				{ get { return fieldNameLabel; } }

		#endregion

		#region Constructor

		internal CardFieldDigital(CardFields field, string initialValue, CardFieldSettings fieldSettings)
		: base(field, initialValue, fieldSettings)
		{
			InitializeComponent();
		}

		#endregion

		#region Events and event handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// BeginInit lets a starting value outside Minimum and Maximum be assigned without an
			// exception until EndInit at the end of this method.
			fieldValueUpDown.BeginInit();
			decimal initialDecimalValue;
			// Parsing uses the current culture. A failed parse leaves initialDecimalValue at zero,
			// which the editable branch replaces with the minimum.
			bool isInitialValueValid		= Decimal.TryParse(_initialValue, out initialDecimalValue);
			// Fixed mode example: with Min 3, a stored "5" or "abc" warns the user. The control is
			// then set to 3, disabled and reported valid without calling the validator.
			if (_fieldSettings.Mode == CardFieldModes.FixedDigital)
			{
				// если введённое в карту значение ранее отличалось от заданного в конфигурации как фиксированное - то сообщаем
				if (!String.IsNullOrWhiteSpace(_initialValue) && (!isInitialValueValid || initialDecimalValue != _fieldSettings.Min))
					MessageBox.Show(String.Format(Resources.GUICardsFmtDigitResetByMismatchFmt, fieldNameLabel.Text),
									Resources.GUILogicSystemWarning, MessageBoxButtons.OK, MessageBoxIcon.Information);
				fieldValueUpDown.Value = _fieldSettings.Min;
				Enabled = false;
				processValidationResult(true, String.Empty);
			}
			else
			{
				// если невозможно разобрать значение - в связи с тем, что данные карты были загружены с ручной корректировкой, то:
				if (String.IsNullOrWhiteSpace(_initialValue))
					initialDecimalValue	= _fieldSettings.Min;
				else if (!isInitialValueValid)
				{
					MessageBox.Show(String.Format(Resources.GUICardsFmtDigitResetAsWrongFmt, fieldNameLabel.Text),
									Resources.GUILogicSystemWarning, MessageBoxButtons.OK, MessageBoxIcon.Information);
					initialDecimalValue	= _fieldSettings.Min;
				}
				// The handler is attached only in editable mode, after the starting value is
				// chosen. Example: a stored "" with Min 0 finds Value already 0, so assigning it
				// would raise no ValueChanged, and the direct call is what produces the first
				// validation. A stored "42" changes the value, and the event validates it.
				fieldValueUpDown.ValueChanged	+= onValueUpDownChanged;
				// дополнительное условие нужно для инициализации валидации - даже при первоначальном значении
				if (fieldValueUpDown.Value == initialDecimalValue)
					onValueUpDownChanged(fieldValueUpDown, new EventArgs());
				else
					fieldValueUpDown.Value		= initialDecimalValue;
			}
			fieldValueUpDown.EndInit();
		}

		/// <summary>
		/// On focus the whole number is selected; 255 exceeds the 20 digits of UInt64.MaxValue, so
		/// any shown value is covered.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);

			// если получили фокус - сделаем выделение значения в поле
			fieldValueUpDown.Select(0, 255);
		}

		/// <summary>
		/// когда пользователь меняет значение в text-box чиселки - проверяем его на согласованность с настройками поля
		/// </summary>
		private void onValueUpDownChanged(object sender, EventArgs e)
		{
			string validatorComment;
			// The decimal is turned back into text because ValidateValue takes a string;
			// GetFieldValue returns the same form.
			bool isValueValid				= _fieldSettings.ValidateValue(fieldValueUpDown.Value.ToString(), out validatorComment);
			processValidationResult(isValueValid, validatorComment);
		}

		#endregion

		#region Public methods

		internal override string GetFieldValue()					{ return fieldValueUpDown.Value.ToString(); }

		#endregion

		#region IDispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			fieldValueUpDown					= new System.Windows.Forms.NumericUpDown();
			fieldNameLabel						= new System.Windows.Forms.Label();
			fieldErrorLabel						= new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(fieldValueUpDown)).BeginInit();
			SuspendLayout();
			// 
			// fieldValueUpDown
			// 
			fieldValueUpDown.Location			= new System.Drawing.Point(124, 2);
			fieldValueUpDown.Margin				= new System.Windows.Forms.Padding(0);
			fieldValueUpDown.Minimum			= decimal.Zero;
			fieldValueUpDown.Maximum			= UInt64.MaxValue;
			fieldValueUpDown.Name				= "fieldValueUpDown";
			fieldValueUpDown.Size				= new System.Drawing.Size(154, 20);
			fieldValueUpDown.TabIndex			= 0;
			fieldValueUpDown.TextAlign			= System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// fieldNameLabel
			// 
			fieldNameLabel.Location				= new System.Drawing.Point(0, 2);
			fieldNameLabel.Margin				= new System.Windows.Forms.Padding(0);
			fieldNameLabel.Name					= "fieldNameLabel";
			fieldNameLabel.Size					= new System.Drawing.Size(124, 20);
			fieldNameLabel.TabIndex				= 1;
			fieldNameLabel.TextAlign			= System.Drawing.ContentAlignment.MiddleRight;
			// 
			// fieldErrorLabel
			// 
			fieldErrorLabel.ForeColor			= System.Drawing.Color.IndianRed;
			fieldErrorLabel.Location			= new System.Drawing.Point(0, 24);
			fieldErrorLabel.Margin				= new System.Windows.Forms.Padding(0);
			fieldErrorLabel.Name				= "fieldErrorLabel";
			fieldErrorLabel.Size				= new System.Drawing.Size(280, 20);
			fieldErrorLabel.TabIndex			= 2;
			fieldErrorLabel.TextAlign			= System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// CardFieldDigital
			// 
			AutoScaleDimensions					= new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode						= System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(fieldErrorLabel);
			Controls.Add(fieldNameLabel);
			Controls.Add(fieldValueUpDown);
			Name								= "CardFieldDigital";
			Size								= new System.Drawing.Size(280, 46);
			((System.ComponentModel.ISupportInitialize)(fieldValueUpDown)).EndInit();
			ResumeLayout(false);
		}

		/// <summary>
		/// Filled by InitializeComponent; components is only ever null in this class, so Dispose
		/// just forwards to the base.
		/// </summary>
		private IContainer components = null;
		private NumericUpDown fieldValueUpDown;
		private Label fieldNameLabel;
		private Label fieldErrorLabel;

		#endregion
	}
}

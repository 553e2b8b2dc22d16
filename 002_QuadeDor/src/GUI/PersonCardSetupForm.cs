/*
 * Edits or creates a card made of a facility value and a code value in a small dialog. The
 * constructor picks a digital or string input control for each field from its mode in the cards
 * settings, stacks them above the buttons and subscribes to their validation results, which enable
 * saving only while both fields are valid. Saving, or Enter when the registry option allows it,
 * builds a fresh Card from the two field values and closes with OK; Escape or the cancel button
 * closes with Cancel. Callers read the result from Card.
 */
using System;
using System.Windows.Forms;
using AM.Extension.Model;
using AM.GUI.Theme;
using QuadeDor.account_manager_run.Properties;
using QuadeDor.GUI.Cards;
using QuadeDor.StorageObjects;
using static QuadeDor.StorageObjects.Person;

namespace QuadeDor.GUI
{
	internal class PersonCardSetupForm : ColorizedForm
	{
		private CardFieldControlBase _facilityControl;
		private CardFieldControlBase _codeControl;
		private CardsSettings _cardsSettings;
		private readonly bool _modifyMode;

		System.ComponentModel.IContainer components;
		Button cancelButton;
		Button saveButton;

		internal Card Card { get; private set; }

		internal PersonCardSetupForm(Card initial, CardsSettings cardsSettings)
		{
			InitializeComponent();
			// A non-null card switches to modify mode, which later tags the saved card as Updated
			// instead of Added.
			_modifyMode = initial != null;
			_cardsSettings = cardsSettings;
			// The initial card is cloned so the caller's object is not the one read by the field
			// controls; a new card starts with empty facility and code.
			Card = _modifyMode ? initial.Clone() as Card : new Card(String.Empty, String.Empty, CardState.Added);
			// Digital modes get a digital field control and the text-like modes a string one; any
			// other mode throws ArgumentException, so a new mode must be handled in both switches.
			switch (_cardsSettings.FacilitySettings.Mode) {
				case CardFieldModes.Digital:
				case CardFieldModes.FixedDigital:
					_facilityControl = new CardFieldDigital(CardFields.Facility, Card.Facility, _cardsSettings.FacilitySettings);
					break;
				case CardFieldModes.String:
				case CardFieldModes.HEX:
				case CardFieldModes.FixedChar:
				case CardFieldModes.RegexPattern:
					_facilityControl = new CardFieldString(CardFields.Facility, Card.Facility, _cardsSettings.FacilitySettings);
					break;
				default:
					throw new ArgumentException("Unexpected card field mode (facility)!");
			}
			switch (_cardsSettings.CodeSettings.Mode) {
				case CardFieldModes.Digital:
				case CardFieldModes.FixedDigital:
					_codeControl = new CardFieldDigital(CardFields.Code, Card.CardCode, _cardsSettings.CodeSettings);
					break;
				case CardFieldModes.String:
				case CardFieldModes.HEX:
				case CardFieldModes.FixedChar:
				case CardFieldModes.RegexPattern:
					_codeControl = new CardFieldString(CardFields.Code, Card.CardCode, _cardsSettings.CodeSettings);
					break;
				default:
					throw new ArgumentException("Unexpected card field mode! (code)");
			}
			// Each field control is 46 pixels high, stacked at y 0 and 46, which leaves the
			// buttons at y 95 just below them.
			SuspendLayout();
			_facilityControl.TabIndex = 1;
			_facilityControl.Location = new System.Drawing.Point(0, 0);
			_facilityControl.Size = new System.Drawing.Size(280, 46);
			_codeControl.TabIndex = 2;
			_codeControl.Location = new System.Drawing.Point(0, 46);
			_codeControl.Size = new System.Drawing.Size(280, 46);
			Controls.Add(_facilityControl);
			Controls.Add(_codeControl);
			ResumeLayout();
			// setup events
			_facilityControl.OnValidationResult += onValidationResult;
			_codeControl.OnValidationResult += onValidationResult;
		}

		private void onValidationResult(object sender, ValidationResult e)
		{
			// Both fields are checked on every result, so a valid facility alone never enables
			// saving.
			if (_facilityControl.IsValueValid && _codeControl.IsValueValid) {
				saveButton.Enabled = true;
			}
			else {
				saveButton.Enabled = false;
			}
		}

		/// <summary>
		/// Перегрузка метода обработки клавиш.
		/// </summary>
		/// <param name="msg">A Message, passed by reference, that represents the window message to process.</param>
		/// <param name="keyData">One of the Keys values that represents the key to process.</param>
		/// <returns>true if the character was processed by the control; otherwise, false.</returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Escape cancels and closes whatever control has focus.
			if (keyData == Keys.Escape) {
				DialogResult = DialogResult.Cancel;
				Close();
				return true;
			}
			if (keyData == Keys.Enter) {
				// Enter commits only when the registry option is on and both fields are valid;
				// otherwise the key falls through to default handling.
				if (RegistryGUIHelper.Get().GetApplyOnEnterOption() && _facilityControl.IsValueValid && _codeControl.IsValueValid) {
					Card = new Card(
						_facilityControl.GetFieldValue(),
						_codeControl.GetFieldValue(),
						_modifyMode ? CardState.Updated : CardState.Added
					);
					DialogResult = DialogResult.OK;
					Close();
					return true;
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		#region Event handlers
		private void onSave(object sender, System.EventArgs e)
		{
			// A new Card is built instead of editing the clone, so the result carries only the two
			// field values and the state for this mode.
			Card = new Card(
				_facilityControl.GetFieldValue(),
				_codeControl.GetFieldValue(),
				_modifyMode ? CardState.Updated : CardState.Added
			);
			DialogResult = DialogResult.OK;
			Close();
		}

		private void onCancel(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
		#endregion Event handlers

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			cancelButton = new ColorizedButton();
			saveButton = new ColorizedButton();
			SuspendLayout();
			// 
			// cancelButton
			// 
			cancelButton.Location = new System.Drawing.Point(204, 95);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new System.Drawing.Size(75, 23);
			cancelButton.TabIndex = 4;
			cancelButton.Text = Resources.GUICommonCancel;
			cancelButton.UseVisualStyleBackColor = true;
			cancelButton.Click += onCancel;
			// 
			// saveButton
			// 
			saveButton.Enabled = false;
			saveButton.Location = new System.Drawing.Point(124, 95);
			saveButton.Name = "saveButton";
			saveButton.Size = new System.Drawing.Size(75, 23);
			saveButton.TabIndex = 3;
			saveButton.Text = Resources.GUICommonOK;
			saveButton.UseVisualStyleBackColor = true;
			saveButton.Click += onSave;
			// 
			// PersonCardSetupForm
			// 
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new System.Drawing.Size(280, 120);
			Controls.Add(saveButton);
			Controls.Add(cancelButton);
			DoubleBuffered = true;
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PersonCardSetupForm";
			StartPosition = FormStartPosition.CenterParent;
			Text = Resources.GUIPersonCardModFormCaption;
			ResumeLayout(false);
		}

		#endregion Component Designer generated code
	}
}

/*
 * Edits a PIN code in a small panel. Each text change runs the configured validators, colours the
 * offending characters, shows a stop or ok icon and stores the accepted PIN in Result, or an empty
 * string when it is rejected. When a request delegate is given, the generate button calls it,
 * keeps the returned Guid and disables itself. The shared Root.OnPinResult event then delivers the
 * matching PIN, which is written into the text box on the UI thread and validated like typed
 * input.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
	internal partial class DroppedPinCodeControl : UserControl
	{
		#region Сonstructors
		internal DroppedPinCodeControl()
		{
			InitializeComponent();
			_pinRequestGuid = null;
			_maskMode = false;
		}

		internal DroppedPinCodeControl(string value, Func<Guid> pinGenerateRequestAction) : this()
		{
			_pinGenerateRequestAction = pinGenerateRequestAction;
			_settings = CoreSingleton.Get().PINCodeSettings;
			_validators = Utils.CreatePINValidators(_settings);
			_maskMode = CoreSingleton.Get().PINMaskSettings.MaskMode == MaskModes.MaskAlways;
			pinText.Text = value;
			// Overwrites whatever the TextChanged handler stored, so Result holds the initial
			// value unvalidated and unpadded until the text changes.
			Result = value;

			if (pinGenerateRequestAction != null)
			{
				generatePinButton.Enabled = true;
				// The event is shared through CoreSingleton; Dispose removes this handler under
				// the same null check.
				CoreSingleton.Get().Root.OnPinResult += onPinResult;
			}

			if (_settings.PinGenerator.GeneratorOnly)
				pinText.Enabled = false;

			// The clean button stays only when input is generator-only and clearing is allowed;
			// otherwise its column shrinks to zero width.
			if (!_settings.PinGenerator.GeneratorOnly || !_settings.PinGenerator.AllowClean)
			{
				pinLayout.Controls.Remove(cleanButton);
				pinLayout.ColumnStyles[4].Width = 0;
			}

			if (_maskMode)
				pinText.PasswordChar = Utils.PASSWORD_CHAR;
		}
		#endregion

		#region Internal Properties
		internal string Result { get; private set; }
		#endregion

		#region Override Parent Methods
		protected override void Dispose(bool disposing)
		{
			if (_pinGenerateRequestAction != null)
				CoreSingleton.Get().Root.OnPinResult -= onPinResult;

			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}
		#endregion

		#region Private Methods
		private void onPinTextTextChanged(object sender, EventArgs e)
		{
			var pin = pinText.Text;

			// Typed text is unmasked unless mask mode is on, which a ForceShow generated result
			// switches off.
			if (!_maskMode)
				pinText.PasswordChar = '\0';

			var minMax = _settings.GetMinMaxLength(out bool isFixed);
			bool needLeadingZeros = false;

			// Example: a fixed length of 4 with Auto leading zeros turns "12" into "0012" for
			// validation and for Result.
			if (isFixed && _settings.LeadingZeros == PINLeadingZerosModes.Auto && pin.Length < minMax.Item2)
			{
				pin = new string('0', minMax.Item2 - pin.Length) + pin;
				needLeadingZeros = true;
			}

			// The first failing validator wins, and its dictionary value is the message shown.
			foreach (var item in _validators)
			{
				if (!item.Key.Vaidate(pin, out var errors))
				{
					infoLabel.Text = item.Value;

					errorRichText.Text = string.Empty;
					errorRichText.SuspendLayout();
					foreach (var error in errors)
					{
						// Characters are appended one at a time so each can take its own colour;
						// in mask mode the password character replaces each one.
						errorRichText.AppendText(new string(_maskMode ? Utils.PASSWORD_CHAR : error.Item1, 1));
						errorRichText.Select(errorRichText.TextLength - 1, 1);
						errorRichText.SelectionColor = error.Item2;
					}
					errorRichText.SelectAll();
					errorRichText.SelectionAlignment = HorizontalAlignment.Center;
					errorRichText.ResumeLayout();
					resultPicture.BackgroundImage = Resources.misc_stop;
					Result = string.Empty;
					return;
				}
			}

			Result = pin;
			infoLabel.Text = string.Empty;
			// When zeros were added, the padded PIN (or its mask) is shown so the user sees the
			// stored value.
			errorRichText.Text = needLeadingZeros ? _maskMode ? new string(Utils.PASSWORD_CHAR, pin.Length) : pin : string.Empty;
			errorRichText.SelectAll();
			errorRichText.SelectionColor = Color.Black;
			errorRichText.Select(0, 0);
			resultPicture.BackgroundImage = Resources.misc_ok;
		}

		private void onGeneratePin(object sender, EventArgs e)
		{
			if (_pinGenerateRequestAction == null)
				return;

			// The Guid is kept so that only the matching OnPinResult is accepted, and the button
			// stays disabled until then.
			_pinRequestGuid = _pinGenerateRequestAction();
			generatePinButton.Enabled = false;

			errorRichText.SelectAll();
			errorRichText.SelectionColor = Color.Black;
			errorRichText.Select(0, 0);
			errorRichText.Text = Resources.GUIPinGeneration;
		}

		private void onPinResult(object sender, PinResultArgs e)
		{
			if (!_pinRequestGuid.HasValue || _pinRequestGuid.Value != e.RequestGuid)
				return;

			_pinRequestGuid = null;

			if (CoreSingleton.Get().PINCodeSettings.PinGenerator.ForceShow)
				_maskMode = false;

			// Invoke runs the update on the control's thread; setting Text there triggers
			// onPinTextTextChanged, which validates the generated PIN.
			Invoke(new Action(() =>
			{
				pinText.Text = e.Pin;
				pinText.SelectionStart = 0;
				pinText.SelectionLength = e.Pin.Length;
				generatePinButton.Enabled = true;
			}));
		}

		private void onCleanButton(object sender, EventArgs e)
		{
			pinText.Text = string.Empty;
		}
		#endregion

		#region Private Members
		private readonly PINCodeSettings _settings;
		private IReadOnlyDictionary<PinValidatorBase, string> _validators;
		private readonly Func<Guid> _pinGenerateRequestAction;
		private Guid? _pinRequestGuid;
		private bool _maskMode;
		#endregion
	}
}

/*
 * Modal dialog that edits one string and accepts it only when it is empty or matches a given
 * regular expression. Each text change runs onTextValueChanged, which updates the info label,
 * toggles the OK button and copies accepted text into _result. The buttons, Enter and Escape close
 * it with a DialogResult, and the caller then reads GetResult.
 */
using AM.GUI.Theme;
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using QuadeDor.account_manager_run.Properties;
using System.ComponentModel;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Диалог для создания текста соответствующего регулярному выражению
	/// </summary>
	class UniqueTextPatternForm : ColorizedForm
	{
		/// <summary>
		/// Результирующая строка
		/// </summary>
		private string _result;

		/// <summary>
		/// Регулярное выражение для текста
		/// </summary>
		private Regex _valueRegex;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="caption">Заголовок</param>
		/// <param name="initialValue">Начальное значение</param>
		/// <param name="isMasked">Маскировать текст</param>
		internal UniqueTextPatternForm(string caption, string initialValue, Regex valueRegex, bool isMasked)
		{
			_valueRegex = valueRegex;

			InitializeComponent();

			this.Text = caption;

			if (isMasked)
				_valueText.PasswordChar = Utils.PASSWORD_CHAR;

			// Assigning the text box raises TextChanged when the value differs from the empty
			// default, so the initial value is checked against the pattern before the dialog
			// shows; the regex must already be stored for that.
			_result = initialValue;
			_valueText.Text = _result;
		}
		/// <summary>
		/// Возвращает результат
		/// </summary>
		internal string GetResult()
		{
			return _result;
		}
		/// <summary>
		/// Изменение значения в поле
		/// </summary>
		private void onTextValueChanged(object sender, EventArgs e)
		{
			// Without a pattern no value can be accepted, so OK stays disabled and the label
			// reports the pattern as wrong.
			if (_valueRegex == null)
			{
				_infoLabel.Text = Resources.GUIUniqueFieldPatternWrong;
				_okButton.Enabled = false;
				return;
			}

			// Match searches anywhere in the text, so an unanchored pattern such as \d accepts
			// "ab1"; empty text is accepted whatever the pattern.
			var m = _valueRegex.Match(_valueText.Text);
			if (string.IsNullOrEmpty(_valueText.Text) || m.Success)
			{
				_infoLabel.Text = Resources.GUIUniqueFieldPatternSuccess;
				// _result is only overwritten with accepted text, so a later invalid edit leaves
				// the last accepted value for GetResult.
				_result = _valueText.Text;
				_okButton.Enabled = true;
			}
			else
			{
				_infoLabel.Text = Resources.GUIUniqueFieldFailed;
				_okButton.Enabled = false;
			}
		}
		/// <summary>
		/// Обработка нажатия на кнопку
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.Escape)
			{
				DialogResult = DialogResult.Cancel;
				Close();

				return true;
			}
			else
			if (keyData == Keys.Enter)
			{
				// Enter closes with OK only while the current text passes validation; otherwise
				// the key falls through to the base handling.
				if (_okButton.Enabled)
				{
					_result = _valueText.Text;
					DialogResult = DialogResult.OK;
					Close();

					return true;
				}
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}
		/// <summary>
		/// Ок
		/// </summary>
		private void onOkButtonClick(object sender, EventArgs e)
		{
			// The accepted text is already in _result from onTextValueChanged.
			DialogResult = DialogResult.OK;
			Close();
		}
		/// <summary>
		/// Отмена
		/// </summary>
		private void onCancelButtonClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}
		/// <summary>
		/// Очистка ресурсов
		/// </summary>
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
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._valueText = new System.Windows.Forms.TextBox();
			this._valueLabel = new System.Windows.Forms.Label();
			this._infoLabel = new System.Windows.Forms.Label();
			this._okButton = new AM.GUI.Theme.ColorizedButton();
			this._cancelButton = new AM.GUI.Theme.ColorizedButton();
			this.SuspendLayout();
			this._valueText.Location = new System.Drawing.Point(70, 9);
			this._valueText.Name = "_valueText";
			this._valueText.Size = new System.Drawing.Size(239, 20);
			this._valueText.TabIndex = 0;
			this._valueText.TextChanged += new System.EventHandler(this.onTextValueChanged);
			this._valueLabel.Location = new System.Drawing.Point(8, 7);
			this._valueLabel.Name = "_valueLabel";
			this._valueLabel.Size = new System.Drawing.Size(58, 20);
			this._valueLabel.TabIndex = 1;
			this._valueLabel.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIUniqueFieldValue;
			this._valueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this._infoLabel.Location = new System.Drawing.Point(9, 35);
			this._infoLabel.Name = "_infoLabel";
			this._infoLabel.Size = new System.Drawing.Size(300, 23);
			this._infoLabel.TabIndex = 2;
			this._infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this._okButton.Location = new System.Drawing.Point(153, 64);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(75, 23);
			this._okButton.TabIndex = 3;
			this._okButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonOK;
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new System.EventHandler(this.onOkButtonClick);
			this._cancelButton.Location = new System.Drawing.Point(234, 64);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(75, 23);
			this._cancelButton.TabIndex = 4;
			this._cancelButton.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonCancel;
			this._cancelButton.UseVisualStyleBackColor = true;
			this._cancelButton.Click += new System.EventHandler(this.onCancelButtonClick);
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(317, 92);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._infoLabel);
			this.Controls.Add(this._valueLabel);
			this.Controls.Add(this._valueText);
			this.Icon = global::QuadeDor.account_manager_run.Properties.Resources.person_small_icon;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UniqueTextPatternForm";
			this.Text = "UniqueTextPatternForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private TextBox _valueText;
		private Label _valueLabel;
		private Label _infoLabel;
		private Button _okButton;
		private Button _cancelButton;
	}
}

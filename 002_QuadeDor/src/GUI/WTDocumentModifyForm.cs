/*
 * Edits a working-time document in a dialog that works on the object returned by Clone(). The
 * constructor chooses the caption, icon and checkbox text from the document type, then copies its
 * fields into the controls. The name handler disables saving while the name is blank. The save
 * handler writes every control back before calling the base save, and GetResult returns that
 * object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Форма редактирования рабочего документа.
	/// </summary>
	internal partial class WTDocumentModifyForm : ModifyFormBase
	{
		#region Константы

		protected override Guid formGuid => Utils.WT_DOCUMENT_MODIFY_GUID;

		protected override Size defaultFormClienSize => new Size(332, 318);

		#endregion

		#region Поля

		/// <summary>
		/// Документ.
		/// </summary>
		private readonly WTDocument _document;

		/// <summary>
		/// Инструментальная подсказка.
		/// </summary>
		private readonly ToolTip _toolTip;

		#endregion

		#region Конструкторы

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		/// <param name="document">Редактируемый документ.</param>
		internal WTDocumentModifyForm(WTDocument document)
		{
			InitializeComponent();
			_toolTip = new ToolTip();
			// Every later handler reads and writes this clone, not the passed-in document.
			_document = document.Clone() as WTDocument;
			// Any type other than Exculpatory gets the overtime texts and icon.
			var isExcuplatory = (_document.DocType == WTDocumentTypes.Exculpatory);
			timeCheck.Text = isExcuplatory ? Resources.WTDocExcTimeFlag : Resources.WTDocOvrTimeFlag;
			Icon = isExcuplatory ? Resources.wt_doc_exc_small_icon : Resources.wt_doc_ovr_small_icon;
			Text = isExcuplatory ? Resources.WTModifyExcCaption : Resources.WTModifyOvrCaption;
			nameEdit.Text = _document.Name;
			codeText.Text = _document.Code;
			codeNumSpin.Value = _document.DigitCode;
			timeCheck.Checked = _document.AddToWorktime;
			descriptionRich.Text = _document.Description;
			// Handlers are attached after filling the controls, so the name assignment above does
			// not run the empty-name check.
			nameEdit.TextChanged += onNameChanged;
			saveButton.Click += onSaveButton;
			cancelButton.Click += OnCancel;
		}

		#endregion

		#region Обработчики событий

		/// <summary>
		/// Нажатие кнопки Сохранить.
		/// </summary>
		private void onSaveButton(Object sender, EventArgs e)
		{
			_document.Name = nameEdit.Text;
			_document.Code = codeText.Text;
			// The designer caps the spin at int.MaxValue, so the cast fits.
			_document.DigitCode = (int)codeNumSpin.Value;
			_document.AddToWorktime = timeCheck.Checked;
			_document.Description = descriptionRich.Text;
			// Runs last so that OnSave sees a fully updated clone.
			OnSave(sender, e);
		}

		/// <summary>
		/// Изменение названия документа. Обнавляет представление.
		/// </summary>
		private void onNameChanged(Object sender, EventArgs e)
		{
			_document.Name = nameEdit.Text;
			var isEmpty = string.IsNullOrWhiteSpace(_document.Name);
			if (isEmpty)
			{
				// Shows the warning 20 px below the box for 2000 ms.
				_toolTip.Show(Resources.WTDocNameEmptyWarning, nameEdit, 0, 20, 2000);
			}
			nameEdit.BackColor = isEmpty ? Color.MistyRose : Color.White;
			saveButton.Enabled = !isEmpty;
		}

		#endregion

		#region Методы

		/// <summary>
		/// Результат формы. Используется в обертке RWrap.
		/// </summary>
		internal override StorageObject GetResult()
		{
			return _document;
		}
		#endregion
	}
}

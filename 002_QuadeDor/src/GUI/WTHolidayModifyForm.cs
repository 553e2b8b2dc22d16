using System;
using System.Drawing;
using System.Windows.Forms;
using AM.GUI.Theme;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
	/// <summary>
	/// Форма редактирования нерабочего дня.
	/// </summary>
	internal partial class WTHolidayModifyForm : ModifyFormBase
	{
		#region Константы
		protected override Guid formGuid => Utils.WT_HOLIDAY_MODIFY_GUID;

		protected override Size defaultFormClienSize => new Size(332, 318);
		#endregion
		#region Поля

		/// <summary>
		/// Нерабочий день.
		/// </summary>
		private readonly WTHoliday _holiday;

		/// <summary>
		/// Инструментальная подсказка.
		/// </summary>
		private readonly ToolTip _toolTip;

		/// <summary>
		/// Флаг предотвращения рекурсивного обновления датапикера, чтобы не было бесконечного перебрасывания
		/// событий.
		/// </summary>
		private bool _preventTrackChanges;

		#endregion

		#region Конструкторы
		private void postInitializeComponent()
		{
			saveButton.Click += OnSave;
			cancelButton.Click += OnCancel;
		}

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		/// <param name="holiday">Нерабочий день.</param>
		internal WTHolidayModifyForm(WTHoliday holiday)
		{
			InitializeComponent();
			postInitializeComponent();
			_preventTrackChanges = false;
			_toolTip = new ToolTip();
			// Every edit goes to the clone; the holiday passed in is never written by this form.
			_holiday = holiday.Clone() as WTHoliday;
		}
		#endregion

		#region Обработчики событий
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Values are loaded before the handlers are attached. Otherwise setting datePicker
			// here would rename the holiday to its long date string.
			nameEdit.Text = _holiday.Name;
			datePicker.Value = _holiday.Date.Date;
			dateCalendar.BoldedDates = new[] { _holiday.Date.Date };
			dateCalendar.SetDate(_holiday.Date.Date);
			// MinDate is 1900-01-01 00:00, so a Duration of 08:30 shows as 1900-01-01 08:30. Whole
			// days are dropped.
			timePicker.Value = timePicker.MinDate + _holiday.Duration.TimeOfDay;
			typeCombo.Items.Add(Resources.WTHolidayTypeHol);
			typeCombo.Items.Add(Resources.WTHolidayTypePre);
			// HolidayTypes starts at 1, so item order must match it. Hol is index 0 and Pre is
			// index 1. A value of 0 clears the selection, and a value above 2 throws.
			typeCombo.SelectedIndex = (int)(_holiday.HolidayType) - 1;
			nameEdit.TextChanged += onNameChanged;
			dateCalendar.DateChanged += onCalendarDateChanged;
			datePicker.ValueChanged += onDatePickerValueChanged;
			typeCombo.SelectedIndexChanged += onTypeComboChanged;
			timePicker.ValueChanged += onTimePickerChanged;
		}

		/// <summary>
		/// Изменение времени нерабочего дня. 
		/// </summary>
		private void onTimePickerChanged(Object sender, EventArgs e)
		{
			_holiday.Duration = timePicker.MinDate.Date + timePicker.Value.TimeOfDay;
		}

		/// <summary>
		/// Изменение типа нерабочего дня. 
		/// </summary>
		private void onTypeComboChanged(Object sender, EventArgs e)
		{
			_holiday.HolidayType = (HolidayTypes)(typeCombo.SelectedIndex + 1);
		}

		/// <summary>
		/// Изменение даты выходного дня. В датапикере. 
		/// </summary>
		private void onDatePickerValueChanged(Object sender, EventArgs e)
		{
			if (!_preventTrackChanges)
			{
				// The flag blocks the echo between the two handlers. SetDate and the picker's
				// Value setter each raise the other's change event.
				_preventTrackChanges = true;
				dateCalendar.RemoveAllBoldedDates();
				dateCalendar.BoldedDates =new []{ datePicker.Value };
				dateCalendar.SetDate(datePicker.Value);
				_holiday.Date = datePicker.Value.Date;
				// Only picker edits rename the holiday. A calendar pick sets the picker while the
				// flag is up, so this block is skipped and the name stays.
				_holiday.Name = _holiday.Date.ToLongDateString();
				nameEdit.Text = _holiday.Name;
				_preventTrackChanges = false;
			}
		}

		/// <summary>
		/// Изменение даты выходного дня. В календаре.
		/// </summary>
		private void onCalendarDateChanged(Object sender, DateRangeEventArgs e)
		{
			if (!_preventTrackChanges)
			{
				_preventTrackChanges = true;
				datePicker.Value = e.Start;
				_holiday.Date = e.Start.Date;
				_preventTrackChanges = false;
			}
		}

		/// <summary>
		/// Изменение названия дня. 
		/// </summary>
		private void onNameChanged(Object sender, EventArgs e)
		{
			_holiday.Name = nameEdit.Text;
			var isEmpty = string.IsNullOrWhiteSpace(_holiday.Name);
			if (isEmpty)
			{
				_toolTip.Show(Resources.WTHolidayNameEmptyWarning, nameEdit, 0, 20, 2000);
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
			return _holiday;
		}
		#endregion
	}
}

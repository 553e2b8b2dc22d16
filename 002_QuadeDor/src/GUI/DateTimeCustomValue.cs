using System.Windows.Forms.Design;
using QuadeDor.account_manager_run.Properties;
using System;

namespace QuadeDor.GUI
{
    // дата и время
    internal class DateTimeCustomValue : CustomUIEditorValue
    {
        // признак даты окончаний (сброс времени)
        private bool _endDateFlag;

        /// <summary>
        /// An end date that is empty opens in the picker as the last second of today, e.g.
        /// 23:59:59, so picking only a day keeps an end-of-day time.
        /// </summary>
        internal DateTimeCustomValue(PersonField personField, bool endDateFlag)
            : base(personField) 
        {
            // The flag only matters while the field holds DateTime.MinValue; a stored date is
            // never changed by it.
            _endDateFlag = endDateFlag;
        }

        /// <summary>
        /// Обработчик редактирования значений поля с помощью объекта UI
        /// </summary>
        /// <param name="service">интерфейс управления визуальными компонентами редактирования свойств</param>
        internal override void EditValue(IWindowsFormsEditorService service)
        {
            // текущее значение
            DateTime startDate = (DateTime)PersonFieldInstance.Value;

            // Если флаг окончания (сброса времени) Был передан при создании  объекта "True"
            // И значение даты пустое, тогда вставляется время текущей даты + 1 сутки - 1 секунда
            // Необходимо для того чтобы когда пользователь в календаре выбрал просто дату - автоматически вставлялось время конца дня
            if ((_endDateFlag) && (startDate == DateTime.MinValue))
                startDate = DateTime.Now.Date.AddDays(1d).AddSeconds(-1d);

            // создание UI и преобразование из него значения
            DroppedDateTimeControlEx ddtp_control = new DroppedDateTimeControlEx(startDate);
            // DropDownControl blocks until the drop-down closes, so Result is read only after the
            // user is done.
            service.DropDownControl(ddtp_control);

            // выполнение преобразования
            PersonFieldInstance.Value = ddtp_control.Result;
        }

        public override string ToString()
        {
            // DateTime.MinValue stands for an unset date and is shown as the resource text rather
            // than as year one.
            if ((DateTime)PersonFieldInstance.Value == DateTime.MinValue)
                return Resources.GUICustomDateValueNoSet;

            // The cast throws if the field holds anything other than a DateTime.
            return ((DateTime)PersonFieldInstance.Value).ToString();
            
        }
    }
}

using System.Linq;
using System.Text;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Состояние считывателя
    /// </summary>
    internal class AbcReaderStatus
    {
        /// <summary>
        /// Есть связь 
        /// </summary>
        internal bool Connect { get; set; }

        /// <summary>
        /// DC trouble
        /// </summary>
        internal bool DcTrouble { get; set; }

        /// <summary>
        /// AC trouble
        /// </summary>
        internal bool AcTrouble { get; set; }

        /// <summary>
        /// Tamper alarm
        /// </summary>
        internal bool TamperAlarm { get; set; }

        /// <summary>
        /// Нарушение доступа
        /// </summary>
        internal bool AccessAlarm { get; set; }

        /// <summary>
        /// Ошибка прохода
        /// </summary>
        internal bool ErrorPassage { get; set; }

        /// <summary>
        /// Режим работы
        /// </summary>
        internal AbcReaderMode Mode { get; set; }

        /// <summary>
        /// Режим управления РАП
        /// </summary>
        internal bool RarControl { get; set; }

        /// <summary>
        /// Создание объекта
        /// </summary>
        public AbcReaderStatus()
        {
            // A fresh status reports no connection and Mode Unknown, so it passes no real reader
            // state until it is filled from the controller.
            Connect = false;
            DcTrouble = false;
            AcTrouble = false;
            TamperAlarm = false;
            AccessAlarm = false;
            ErrorPassage = false;
            Mode = AbcReaderMode.Unknown;
            RarControl = false;
        }

        /// <summary>
        /// Получение строкового представления
        /// </summary>
        public override string ToString()
        {
            // Log form of the status. Every field is followed by a space, including the last one
            // before the closing brace.
            StringBuilder result = new StringBuilder();

            result.Append("{");
            result.AppendFormat("Connect:{0} ", Connect);
            result.AppendFormat("DcTrouble:{0} ", DcTrouble);
            result.AppendFormat("AcTrouble:{0} ", AcTrouble);
            result.AppendFormat("Tamper:{0} ", TamperAlarm);
            result.AppendFormat("AccessAlarm:{0} ", AccessAlarm);
            result.AppendFormat("ErrorPassage:{0} ", ErrorPassage);
            result.AppendFormat("Mode:{0} ", Mode);
            result.AppendFormat("RarControl:{0} ", RarControl);
            result.Append("}");

            return result.ToString();
        }
    }
}

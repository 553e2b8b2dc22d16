using System;
using System.Linq;
using System.Text;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Описание интервала
    /// </summary>
    internal class AbcInterval
    {
        /// <summary>
        /// Дата и время начала интервала
        /// </summary>
        internal DateTime StartTime { get; set; }

        /// <summary>
        /// Дата и время окончания интервала
        /// </summary>
        internal DateTime StopTime { get; set; }

        /// <summary>
        /// Создание объекта
        /// </summary>
        public AbcInterval()
        {
            // Both ends start at DateTime.MinValue, so an interval whose times are never set reads
            // as empty, with start equal to stop.
            StartTime = DateTime.MinValue;
            StopTime = DateTime.MinValue;
        }

        /// <summary>
        /// Получение строкового представления
        /// </summary>
        public override string ToString()
        {
            // Produces one line for logs, e.g. "{StartTime:... StopTime:...}", formatted with the
            // current culture.
            StringBuilder result = new StringBuilder();

            result.Append("{");
            result.AppendFormat("StartTime:{0} ", StartTime);
            result.AppendFormat("StopTime:{0}", StopTime);
            result.Append("}");

            return result.ToString();
        }
    }
}

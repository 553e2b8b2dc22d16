using System;
using System.Text;

namespace abc_2_run.Communication
{
    /// <summary>
    /// Данные события
    /// </summary>
    internal class AbcEventData
    {
        /// <summary>
        /// Номер события
        /// </summary>
        internal ushort Number { get; set; }

        /// <summary>
        /// Тип события
        /// </summary>
        internal byte EventType { get; set; }

        /// <summary>
        /// Тип источника
        /// </summary>
        internal byte SourceType { get; set; }

        /// <summary>
        /// Адрес источника
        /// </summary>
        internal byte SourceAddress { get; set; }

        /// <summary>
        /// Время события
        /// </summary>
        internal DateTime Time { get; set; }

        /// <summary>
        /// Событие содержит карту
        /// </summary>
        internal bool HasCard { get; set; }

        /// <summary>
        /// Facility карты
        /// </summary>
        internal byte CardFacility { get; set; }

        /// <summary>
        /// Код карты
        /// </summary>
        internal ushort CardCode { get; set; }

        /// <summary>
        /// Создание объекта
        /// </summary>
        public AbcEventData()
        {
            // Zero values with MinValue time mark an event that has not been filled from a packet.
            Number = 0;
            EventType = 0;
            SourceType = 0;
            SourceAddress = 0;
            Time = DateTime.MinValue;
            HasCard = false;
            CardFacility = 0;
            CardCode = 0;
        }

        /// <summary>
        /// Получение строкового представления
        /// </summary>
        public override string ToString()
        {
            // Types and facility print in hex, e.g. EventType 5 as "0x05" and CardCode 300 as
            // "0x012C".
            StringBuilder result = new StringBuilder();

            result.Append("{");
            result.AppendFormat("Code:{0} ", Number);
            result.AppendFormat("EventType:0x{0:X2} ", EventType);
            result.AppendFormat("SourceType:0x{0:X2} ", SourceType);
            result.AppendFormat("SourceAddress:{0} ", SourceAddress);
            // The fixed pattern keeps log times sortable whatever the culture. Time and card
            // fields are printed even when HasCard is false.
            result.AppendFormat("Time:\"{0:yyyy-MM-dd HH:mm:ss}\" ", Time);
            result.AppendFormat("HasCard:{0} ", HasCard);
            result.AppendFormat("CardFacility:0x{0:X2} ", CardFacility);
            result.AppendFormat("CardCode:0x{0:X4} ", CardCode);
            result.Append("}");

            return result.ToString();
        }
    }
}

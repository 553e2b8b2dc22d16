using System;
namespace QuadeDor
{
    /// <summary>
    /// Ответ транспортного средства на запрос
    /// </summary>
    class TransportReact
    {
        /// <summary>
        /// Tags what a request carried, so the reply handler can tell multi-step operations apart.
        /// </summary>
        internal enum SpecialTypes { None, WriteUserPack, BeginUsersFullWrite, RemoveUserDynamic, ChangeUserDynamic, ChangeUserDynamicTray, ConfigTimesInPart, ConfigTimesOutPart, ConfigApbPart, ConfigFreeLogicPart, ConfigLimitsPart, ParkingLimitSet, EndUsersFullWrite, ConfigRelayTimeout }
        /// <summary>
        /// Специальные данные
        /// </summary>
        internal SpecialData ExData { get; set; }
        /// <summary>
        /// Компонент-инициатор
        /// </summary>
        internal GateTreeBase Initiator { get; private set; }
        /// <summary>
        /// Строка ответа
        /// </summary>
        internal string CoreEcho { get; set; }
        /// <summary>
        /// Пакет данных
        /// </summary>
        internal GatePacket Packet { get; private set; }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="initiator">Компонент-инициатор</param>
        /// <param name="packet">Пакет данных</param>
        internal TransportReact(GateTreeBase initiator, GatePacket packet)
        {
            Initiator = initiator;
            Packet = packet;
            CoreEcho = string.Empty;
            // ExData and Data are never null, so consumers need no null checks.
            ExData = new SpecialData();
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="initiator">Компонент-инициатор</param>
        /// <param name="packet">Пакет данных</param>
        /// <param name="echo">Строка ответа</param>
        internal TransportReact(GateTreeBase initiator, GatePacket packet, string echo)
        {
            Initiator = initiator;
            Packet = packet;
            CoreEcho = echo;
            ExData = new SpecialData();
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="initiator">Компонент-инициатор</param>
        /// <param name="packet">Пакет данных</param>
        /// <param name="exData">Специальные данные</param>
        /// <param name="echo">Строка ответа</param>
        internal TransportReact(GateTreeBase initiator, GatePacket packet, SpecialData exData, string echo = "")
        {
            Initiator = initiator;
            Packet = packet;
            CoreEcho = echo;
            // A null exData is replaced with an empty None entry.
            ExData = exData == null ? new SpecialData() : exData;
        }
        /// <summary>
        /// Специальные данные транспорта
        /// </summary>
        internal class SpecialData
        {
            /// <summary>
            /// Данные
            /// </summary>
            internal object Data { get; private set; }
            /// <summary>
            /// Тип
            /// </summary>
            internal SpecialTypes Type { get; private set; }
            /// <summary>
            /// Конструктор
            /// </summary>
            internal SpecialData()
            {
                Type = SpecialTypes.None;
                Data = new object();
            }
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="type">Тип</param>
            internal SpecialData(SpecialTypes type)
            {
                Type = type;
                Data = new object();
            }
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="type">Тип</param>
            /// <param name="data">Данные</param>
            internal SpecialData(SpecialTypes type, object data)
            {
                Type = type;
                // A null payload is replaced with a placeholder object so Data is never null.
                Data = data == null ? new object() : data;
            }
        }
    }
}

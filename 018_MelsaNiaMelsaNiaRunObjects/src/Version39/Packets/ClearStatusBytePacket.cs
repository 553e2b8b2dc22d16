namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using System;
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// Пакет сброса значения состояния по его SEQ.
    /// </summary>
    internal class ClearStatusBytePacket : Packet
    {
        /// <summary>
        /// Создаёт новый экземпляр пакета сброса значения состояния по его SEQ.
        /// </summary>
        /// <param name="address">Адрес контроллера.</param>
        /// <param name="SEQ">Номер пакета статусов, значение которого требуется сбросить.</param>
        internal ClearStatusBytePacket(byte address, byte[] SEQ)
        {
            // SEQ must hold exactly two bytes, and any other length throws. Command 37, which is
            // 0x25, is followed by both bytes in the given order.
            if (SEQ.Length != 2) throw new ArgumentException("SEQ");

            Address = address;
            Command = new byte[] { 37, SEQ[0], SEQ[1] };
        }
    }
}

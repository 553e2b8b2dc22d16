namespace MelsaNia.MelsaNiaRun.Objects.Version39.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// Пакет за запрос состояний контроллеров родственной группы.
    /// </summary>
    internal class GetEvriDorsStatesPacket : Packet
    {
        /// <summary>
        /// A single-byte query, 0x2B, that carries no further data at all.
        /// </summary>
        internal GetEvriDorsStatesPacket(byte address)
        {
            Address = address;
            Command = new byte[] { 0x2B };
        }
    }
}

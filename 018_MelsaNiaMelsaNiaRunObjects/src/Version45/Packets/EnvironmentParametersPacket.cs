using MelsaNia.MelsaNiaRun.Objects.Version1_12;
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Packets;

    /// <summary>
    /// B9 GEN_INF
    /// Этот запрос используется для получения информации о типе КДЛ, а также
    /// версии, дате, времени и тактовой частоте программного обеспечения. Кроме того,
    /// запрос возвращает информацию о типах подключенных устройств, с которыми КДЛ
    /// осуществляет коммуникацию.
    /// </summary>
    internal class EnvironmentParametersPacket : Packet
    {
        internal EnvironmentParametersPacket(byte address)
        {
            this.Address = address;
            // A bare command byte, 40. The controller type, firmware details and attached device
            // types come back in the reply.
            this.Command = new byte[1]
            {
                40
            };
        }
    }
}

/*
 * Builds three output commands that share code 35 and differ in the second byte: 1 sets an output
 * for a time and repeat count, 2 inverts it, 255 requests the state of the outputs.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version45.Packets
{
    using MelsaNia.MelsaNiaRun.Interfaces;
    using MelsaNia.MelsaNiaRun.Objects.Version1_12;
    using MelsaNia.MelsaNiaRun.Packets;
    using MelsaNia.MelsaNiaRun.Socket;
    using MelsaNia.Objects;
    using MelsaNia.Objects.Messages;
    using MelsaNia.Parameters;
    

    /// <summary>
    /// Выставление выхода
    /// </summary>
    internal class SetOutputState : Packet
    {
        /// <summary>
        /// count defaults to 1 and is cast to one byte.
        /// </summary>
        internal SetOutputState(byte address, int number, int time, int count = 1)
        {            
            this.Address = address;
            // The casts keep the low 8 bits, so number 300 is sent as 44; time goes as two bytes
            // from ByteUtils, second byte before first.
            this.Command = new byte[6]
            {
                35,
                (byte)1,
                (byte)number,
                ByteUtils.GetSecondByte(time),
                ByteUtils.GetFirstByte(time),
                (byte)count
            };
        }
    }

    /// <summary>
    /// Выставление выхода
    /// </summary>
    internal class InverseOutputState : Packet
    {
        internal InverseOutputState(byte address, int number)
        {            
            this.Address = address;
            this.Command = new byte[3]
            {
                35,
                (byte)2,
                (byte)number,
            };
        }
    }

    /// <summary>
    /// Запрос состояния выходов
    /// </summary>
    internal class ReadOutputsStatus : Packet
    {
        internal ReadOutputsStatus(byte address)
        {            
            this.Address = address;
            this.Command = new byte[2]
            {
                35,
                (byte)255,
            };
        }
    }
}

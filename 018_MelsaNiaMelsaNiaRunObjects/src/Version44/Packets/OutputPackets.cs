/*
 * Builds the command 35 output packets. Subcode 1 sets an output's state with a two-byte time and
 * a count, subcode 2 inverts an output, and subcode 255 reads output states.
 */
using MelsaNia.MelsaNiaRun.Packets;

namespace MelsaNia.MelsaNiaRun.Objects.Version44.Packets
{
    // Команда установки  состояния  для выходов № 1 или  выхода № 2
    class SetOutputState : Packet
    {
        internal SetOutputState(byte address, int number, int time, int count)        
        {
            Address = address;
            // The casts keep only the low byte of number and count. ByteUtils splits time into two
            // bytes, and the second byte is sent first.
            Command = new byte[] { 35, 1 , (byte)number, ByteUtils.GetSecondByte(time) ,ByteUtils.GetFirstByte(time), (byte)count};            
        }
    }

    // Команда  инверсии  выходов
    class InverseOutputState : Packet 
    {
        internal InverseOutputState(byte address, int number)
        {
            Address = address;
            Command = new byte[] { 35, 2, (byte)number };            
        }
    }

    // Команда чтения состояния выходов
    class ReadOutputsStatus : Packet
    {
        internal ReadOutputsStatus(byte address)
        {
            Address = address;
            Command = new byte[] { 35, 255 };            
        }
    }
}

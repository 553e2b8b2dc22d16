/*
 * Holds one protocol packet as command, source, destination and user data, and turns it into a
 * wire frame. The factories fix this side's address to 0xFE: as the destination of incoming
 * packets and as the source of outgoing ones. isValidFrame lets the scanner in IntrepidUtils find
 * a frame start at any offset. GetPackedBytes builds a frame whose checksum IntrepidUtils appends.
 */
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor {
    internal class IntrepidPacket {

        /// <summary>
        /// Only the first five header bytes are compared, so the destination and source bytes at
        /// offsets 5 and 6 may hold any value. The length check keeps the comparison inside the
        /// array.
        /// </summary>
        internal static bool isValidFrame(ref byte[] frame, int beginIndex) {
            if (frame.Length - beginIndex < IntrepidUtils.MinimalFrameLength) {
                return false;
            }

            for (int i = beginIndex; i < 5 + beginIndex; i++) {
                if (frame[i] != FrameBeginBytes[i - beginIndex]) {
                    return false;
                }
            }

            return true;
        }
    
        internal static IntrepidPacket CreateInPacket(ushort command, byte source) {
            return new IntrepidPacket(command, (byte)0xfe, source);
        }

        internal static IntrepidPacket CreateInPacket(ushort command, byte source, ref byte[] dataArray) {
            return new IntrepidPacket(command, (byte)0xfe, source, ref dataArray);
        }

        internal static IntrepidPacket CreateOutPacket(ushort command, byte destination) {
            return new IntrepidPacket(command, destination, (byte)0xfe);
        }

        internal static IntrepidPacket CreateOutPacket(ushort command, byte destination,
                                                       ref byte[] dataArray) {
            return new IntrepidPacket(command, destination, (byte)0xfe, ref dataArray);
        }

        internal static IntrepidPacket CreateOutPacket(ushort command, byte destination,
                                                       ref List<byte> dataArray) {
            // The list is copied to an array because the constructor takes a ref array.
            byte[] temp = dataArray.ToArray();
            return new IntrepidPacket(command, destination, (byte)0xfe, ref temp);
        }
        
        private IntrepidPacket(ushort command, byte destination, byte source) {
            PacketCommand = command;
            PacketSource = source;
            PacketDest = destination;

            PacketUserData = new List<byte>();
        }

        private IntrepidPacket(ushort command, byte destination, byte source, ref byte[] dataArray) {
            PacketCommand = command;
            PacketSource = source;
            PacketDest = destination;

            // The user data is copied, so later changes to dataArray do not reach the packet.
            PacketUserData = new List<byte>(dataArray);
        }

        internal byte[] GetPackedBytes() {
            // Frame layout: five preamble bytes, destination at 5, source 0xFE at 6, big-endian
            // length, command, data, checksum. The length counts bytes from offset 5 to the end,
            // so 3 data bytes give length 11 and a 16-byte frame.
            var output = new List<byte>(FrameBeginBytes);
            output[5] = PacketDest; //dest

            IntrepidUtils.AppendUShort(output, (ushort) (PacketUserData.Count + 8));
            IntrepidUtils.AppendUShort(output, PacketCommand);
            output.AddRange(PacketUserData);
            IntrepidUtils.AppendCrc(output);

            return output.ToArray();
        }

        internal ushort PacketCommand { get; private set; }
        internal List<byte> PacketUserData { get; private set; }
        internal byte PacketDest { get; private set; }
        internal byte PacketSource { get; private set; }

        private static readonly byte[] FrameBeginBytes = new byte[] {
                                                                    0xFF, 0xFF, 0xFF, 0xFF, 0xFE, 0x00, 0xFE
                                                                    };
    }
}

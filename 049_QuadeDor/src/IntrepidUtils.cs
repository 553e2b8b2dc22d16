/*
 * Parses and builds the Intrepid wire frame: five preamble bytes, destination, source, big-endian
 * length and command, user data and a two-byte checksum. ParsePacket decodes one frame that fills
 * the whole array, and ParsePackets scans a buffer that may hold several frames mixed with other
 * bytes. AppendCrc and AppendUShort finish the frames built by IntrepidPacket. The checksum is the
 * low 16 bits of the complemented byte sum from the destination byte to the end of the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor {
    internal static class IntrepidUtils {
        internal static void log(IntrepidBaseObj obj, string action) {
        }

        /// <summary>
        /// Smallest frame: 7 header bytes, 2 length bytes, 2 command bytes and 2 checksum bytes,
        /// with no data.
        /// </summary>
        internal static int MinimalFrameLength = 13;

        #region inner classes
        internal class BadParseData : Exception {
            public BadParseData(string text) : base(text) {
            }
        }
        #endregion

        /// <summary>
        /// The frame must start at index 0 and end with its checksum, because the checksum is read
        /// from the last two bytes of the array; any trailing byte makes the check fail. The length
        /// counts from offset 5, so data runs from offset 11 for length minus 8 bytes.
        /// </summary>
        internal static IntrepidPacket ParsePacket(ref byte[] frame) {
            if (frame.Length < MinimalFrameLength) {
                throw new BadParseData(QuadeDor.intrepid3_run.Properties.Resources.CrcInvalOutLength);
            }

            int packetLength = BytePairToShort(frame[7], frame[8]);
            // Rejects a length under 8, or one whose data would run past the array.
            if (packetLength < 8 || packetLength - 8 > frame.Length - 11) {
                throw new BadParseData(QuadeDor.intrepid3_run.Properties.Resources.CrcInvalOutLength);
            }

            var data = new byte[packetLength - 8];
            for (int i = 11; i < data.Length + 11; ++i) {
                data[i - 11] = frame[i];
            }

            if (!isValidCrc(ref frame)) {
                throw new BadParseData(QuadeDor.intrepid3_run.Properties.Resources.BadCrc);
            }
            
            return IntrepidPacket.CreateInPacket(BytePairToShort(frame[9], frame[10]), frame[6], ref data);
        }

        /// <summary>
        /// Scans byte by byte. Outside a packet it looks for a preamble; on a match ix jumps so
        /// that the loop's increment lands on the source byte, and length, command, data and
        /// checksum are read relative to ix. A bad length or checksum resumes the search at the
        /// next byte, and an incomplete packet at the end stops the scan and is dropped.
        /// </summary>
        internal static List<IntrepidPacket> ParsePackets(ref byte[] frame) {
            var packets = new List<IntrepidPacket>();
            bool hasPacket = false;

            for (int ix = 0; ix < frame.Length; ix++) {
                if (!hasPacket) {
                    if (IntrepidPacket.isValidFrame(ref frame, ix)) {
                        hasPacket = true;
                        ix = ix + 5;
                    }

                    //skip non valid frame begin bytes
                }
                else {
                    if (ix + 4 >= frame.Length) {
                        break;
                    }

                    var packetLength = BytePairToShort(frame[ix + 1], frame[ix + 2]) ;
                    if (packetLength < 8) {
                        //skip frame with invalid length
                        hasPacket = false;
                        continue;
                    }
                    
                    int dataLength = packetLength - 8;
                    if (ix + 6 + dataLength >= frame.Length) {
                        break;
                    }

                    // The sum starts at the destination byte just before ix, matching AppendCrc's
                    // start at offset 5.
                    uint crc = frame[ix - 1];
                    for (int i = ix; i < ix + 5 + dataLength; i++) {
                        crc += frame[i];
                    }
                    if (BytePairToShort(frame[ix + 5 + dataLength], frame[ix + 6 + dataLength]) != (ushort)~crc) {
                        //skip frame with invalid crc
                        hasPacket = false;
                        continue;
                    }

                    var data = new byte[packetLength - 8];
                    for (int i = 0; i < data.Length; i++) {
                        if (ix + 5 + i < frame.Length) {
                            data[i] = frame[ix + 5 + i];
                        } 
                    }
                    
                    packets.Add(IntrepidPacket.CreateInPacket(BytePairToShort(frame[ix + 3], frame[ix + 4]),
                                                                  frame[ix], ref data));

                    // Moves ix onto the second checksum byte, so the loop increment starts the
                    // next search right after it. With the source at 6 and 3 data bytes, ix
                    // becomes 15, the last byte of a 16-byte frame.
                    ix = ix + data.Length + 6;
                    hasPacket = false;
                }
            } //for
            
            return packets;
        }

        /// <summary>
        /// Needs at least the 11 header, length and command bytes. Sums the bytes from offset 5 on,
        /// complements the sum, and appends its low 16 bits high byte first; a sum of 0x0123
        /// appends 0xFE, 0xDC.
        /// </summary>
        internal static void AppendCrc(List<byte> frame) {
            if (frame.Count < MinimalFrameLength - 2) {
                throw new BadParseData(QuadeDor.intrepid3_run.Properties.Resources.CrcInvalInLength);
            }

            uint crc = frame[5];
            for (int ix = 6; ix < frame.Count; ix++) {
                crc += (byte)frame[ix];
            }
            AppendUShort(frame, (ushort)((~crc) & 0xFFFF));
        }
       
        /// <summary>
        /// Big-endian: high byte first.
        /// </summary>
        internal static void AppendUShort(List<byte> dst, ushort src) {
            dst.Add((byte)(src >> 8));
            dst.Add((byte)(src & 0xFF));
        }
        
        /// <summary>
        /// High byte first; a high byte of 0x80 or more gives a negative int.
        /// </summary>
        internal static int BytesToInt(byte high, byte byte2, byte byte3, byte low) {
            return ((high << 24) + (byte2 << 16) + (byte3 << 8) + low);
        }

        internal static ushort BytePairToShort(byte high, byte low) {
            return (ushort)((high << 8) + low);
        }

        /// <summary>
        /// Uses the same sum as AppendCrc, over offset 5 to the third-last byte, and compares it
        /// with the last two bytes.
        /// </summary>
        private static bool isValidCrc(ref byte[] frame) {
            uint crc = frame[5];
            for (int ix = 6; ix < frame.Length - 2; ix++) {
                crc += frame[ix];
            }

            return BytePairToShort(frame[frame.Length - 2], frame[frame.Length - 1]) == (ushort)~crc;
        }
    }
}

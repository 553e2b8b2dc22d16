using System;
using System.Collections.Generic;
using System.Linq;

namespace CyrovexEw2.CyrovexEw2Run.Packets {
    /// <summary>
    /// One frame of the controller bus: 0xE1, address, sequence number, command code, the command
    /// bytes, an 8-bit sum of the bytes from the address on, then 0xE2. Between the two frame
    /// bytes every 0xE1..0xE4 goes as 0xE3 followed by its value minus 0xE0. A reply repeats the
    /// address, sequence number and command code of its request; Command holds its data.
    /// </summary>
    internal class Packet {
        internal enum Codes : byte {
            OK = 0x00,
            NO_NEW_EVENTS = 0x01,
        }

        internal const byte START = 0xE1;
        internal const byte END = 0xE2;
        internal const byte ESCAPE = 0xE3;

        internal byte Address { get; set; }
        internal byte Seq { get; set; }
        internal byte Code { get; private set; }
        internal byte[] Command { get; private set; }

        internal Packet(byte address, byte code, byte[] command) {
            Address = address;
            Code = code;
            Command = command;
        }

        internal byte[] GetBytes() {
            List<byte> body = new List<byte> { Address, Seq, Code };
            body.AddRange(Command);
            body.Add(checksum(body));
            List<byte> result = new List<byte> { START };
            foreach (byte b in body) {
                if (b >= START && b <= 0xE4) {
                    result.Add(ESCAPE);
                    result.Add((byte)(b - 0xE0));
                } else {
                    result.Add(b);
                }
            }
            result.Add(END);
            return result.ToArray();
        }

        internal string GetBytesAsString() {
            return BitConverter.ToString(GetBytes());
        }

        /// <summary>
        /// Reads one whole frame (0xE1 .. 0xE2). False when the frame is too short, an escape is
        /// broken or the sum doesn't match.
        /// </summary>
        internal static bool TryParse(byte[] frame, out Packet packet) {
            packet = null;
            if (frame.Length < 2 || frame[0] != START || frame[frame.Length - 1] != END) {
                return false;
            }
            List<byte> body = new List<byte>();
            for (int i = 1; i < frame.Length - 1; ++i) {
                if (frame[i] == ESCAPE) {
                    if (++i >= frame.Length - 1 || frame[i] < 1 || frame[i] > 4) {
                        return false;
                    }
                    body.Add((byte)(frame[i] + 0xE0));
                } else {
                    body.Add(frame[i]);
                }
            }
            if (body.Count < 4 || checksum(body.Take(body.Count - 1)) != body[body.Count - 1]) {
                return false;
            }
            packet = new Packet(body[0], body[2], body.Skip(3).Take(body.Count - 4).ToArray()) { Seq = body[1] };
            return true;
        }

        private static byte checksum(IEnumerable<byte> bytes) {
            int sum = 0;
            foreach (byte b in bytes) {
                sum += b;
            }
            return (byte)(sum & 0xFF);
        }

        public override string ToString() {
            return string.Format("{0} address {1} seq {2} code 0x{3:X2} [{4}]", GetType().Name, Address, Seq, Code, BitConverter.ToString(Command));
        }
    }
}

/*
 * Wraps payloads in encrypted frames for the panel. Encrypt adds a 6-byte header: two random
 * bytes, the counter high byte then low byte, id_s and id_r. It pads frames shorter than 16 bytes
 * with random bytes, encrypts them and adds a length byte in front. Decrypt reverses these steps
 * and returns the ids and the payload. fillFrameHeader advances the caller's counter, so each
 * Encrypt uses the next value.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Satel2Run
{
    internal class SatelEncryption
    {
        private static readonly RandomNumberGenerator random = RandomNumberGenerator.Create();
        private const int HEADER_SIZE = 6;
        // The native satel_encrypt.dll can't be had: its two calls go to the managed stand-in
        // stubs/SatelCipher.
        public static void satel_encrypt(byte[] output, byte[] input, byte count_g, byte[] key)
        {
            SatelCipher.SatelEncrypt.satel_encrypt(output, input, count_g, key);
        }
        public static void satel_decrypt(byte[] output, byte[] input, byte count_g, byte[] key)
        {
            SatelCipher.SatelEncrypt.satel_decrypt(output, input, count_g, key);
        }

        private static byte nextRandomByte(int maxExclusive)
        {
            byte[] buffer = new byte[4];
            random.GetBytes(buffer);
            // The value is a random uint modulo maxExclusive. An argument of 256 gives 0–255, and
            // 255 gives 0–254.
            return (byte)(BitConverter.ToUInt32(buffer, 0) % (uint)maxExclusive);
        }

        public static byte[] Encrypt(byte[] data, byte[] key, byte id_s, byte id_r, ref ushort counter)
        {
            byte[] frame = new byte[data.Length + HEADER_SIZE];

            fillFrameHeader(frame, id_s, id_r, ref counter);
            Array.Copy(data, 0, frame, HEADER_SIZE, data.Length);

            // A 5-byte payload makes an 11-byte frame, which gets 5 random bytes to reach 16.
            // Frames of 16 bytes or more keep their length.
            if (frame.Length < 16)
            {
                byte[] data16 = new byte[16];
                Array.Copy(frame, data16, frame.Length);

                for (int i = frame.Length; i < data16.Length; i++)
                    data16[i] = nextRandomByte(255);

                frame = data16;
            }

            byte[] encrypted = new byte[frame.Length];
            satel_encrypt(encrypted, frame, (byte)frame.Length, key);

            byte[] header = new byte[encrypted.Length + 1];
            // The result is a length byte followed by the ciphertext. A 16-byte ciphertext gives
            // 17 bytes whose first byte is 16.
            header[0] = (byte)encrypted.Length;

            Array.Copy(encrypted, 0, header, 1, encrypted.Length);

            return header;
        }
        
        public static byte[] Decrypt(byte[] encryptedData, byte[] key, out byte id_s, out byte id_r)
        {
            // The leading length byte is dropped without being checked.
            byte[] encData = new byte[encryptedData.Length - 1];
            Array.Copy(encryptedData, 1, encData, 0, encryptedData.Length - 1);

            byte[] decData = new byte[encData.Length];
            satel_decrypt(decData, encData, (byte)encData.Length, key);

            id_s = decData[4];
            id_r = decData[5];

            int dataSize = decData.Length;
            if(dataSize == 16)
            {
                // Only a 16-byte frame can carry padding. The loop scans from the end down to
                // index 2 for 0xFE followed by 0x0D. It keeps the lowest match and cuts the frame
                // just after the 0x0D. A pair at indexes 9 and 10 gives dataSize 11 and a 5-byte
                // payload.
                for (int i = decData.Length - 1; i != 1; i--)
                {
                    if(decData[i] == 0x0d && decData[i - 1] == 0xfe)
                    {
                        dataSize = i + 1;
                    }
                }
            }

            byte[] data = new byte[dataSize - HEADER_SIZE];
            Array.Copy(decData, HEADER_SIZE, data, 0, data.Length);

            return data;
        }

        public static bool TryConvertKey(string key, out byte[] keyBytes)
        {
            // "abc" is padded with 9 spaces to 12 characters and then doubled to 24. A
            // 12-character key is doubled as it is. A longer key returns false with a zeroed
            // 24-byte array, and ASCII encoding turns non-ASCII characters into '?'.
            int lenght = 12;
            int keyLenght = key.Length;
            string encryptionKey = string.Empty;

            if (keyLenght < lenght)
            {
                key = key.PadRight(lenght, ' ');

                // Double encryption key
                encryptionKey = key + key;
            }
            else if(keyLenght == lenght)
            {
                encryptionKey = key + key;
            }
            else
            {
                keyBytes = new byte[lenght * 2];
                return false;
            }

            keyBytes = Encoding.ASCII.GetBytes(encryptionKey);
            return true;
        }

        public static void fillFrameHeader(byte[] frame, byte id_s, byte id_r, ref ushort counter)
        {
            frame[0] = nextRandomByte(256);
            frame[1] = nextRandomByte(256);
            // The counter is written high byte first, so 0x1234 becomes 0x12, 0x34. After 0xFFFF
            // it wraps to 0.
            frame[2] = (byte)(counter >> 8);
            frame[3] = (byte)(counter & 0xff);
            frame[4] = id_s;
            frame[5] = id_r;

            if (counter == 0xFFFF)
            {
                counter = 0;
            }
            else
            {
                counter++;
            }
        }
    }
}

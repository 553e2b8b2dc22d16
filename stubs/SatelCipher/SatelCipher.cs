// Stands in for the native satel_encrypt.dll (its two calls satel_encrypt and satel_decrypt) that
// part 021 uses for the network module's encrypted frames, and for the same cipher on the panel's
// side (stubs/SatelPanel). What the callers fix: a 24-byte key (12 characters doubled), frames of
// 16 bytes or more encrypted in place of the same length. So: AES-192 in CBC mode with a zero IV,
// the last partial block handled by ciphertext stealing (the final two blocks swapped, the short
// one last), which keeps the length for any count from 16 up.
using System;
using System.Security.Cryptography;

namespace SatelCipher
{
    public static class SatelEncrypt
    {
        private const int Block = 16;

        public static void satel_encrypt(byte[] output, byte[] input, byte count_g, byte[] key)
        {
            run(output, input, count_g, key, true);
        }

        public static void satel_decrypt(byte[] output, byte[] input, byte count_g, byte[] key)
        {
            run(output, input, count_g, key, false);
        }

        private static void run(byte[] output, byte[] input, int count, byte[] key, bool encrypt)
        {
            if (count < Block)
                throw new ArgumentException("a frame is at least 16 bytes", "count_g");
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                aes.Key = key;
                using (var enc = aes.CreateEncryptor())
                using (var dec = aes.CreateDecryptor())
                {
                    if (encrypt)
                        encryptCts(enc, input, output, count);
                    else
                        decryptCts(dec, input, output, count);
                }
            }
        }

        private static byte[] one(ICryptoTransform t, byte[] block)
        {
            var r = new byte[Block];
            t.TransformBlock(block, 0, Block, r, 0);
            return r;
        }

        private static byte[] xor(byte[] a, byte[] b)
        {
            var r = new byte[Block];
            for (int i = 0; i < Block; i++)
                r[i] = (byte)(a[i] ^ b[i]);
            return r;
        }

        private static byte[] slice(byte[] data, int offset, int length)
        {
            var r = new byte[Block];
            Array.Copy(data, offset, r, 0, length);
            return r;
        }

        private static void encryptCts(ICryptoTransform enc, byte[] input, byte[] output, int count)
        {
            int full = count / Block, rest = count % Block;
            var prev = new byte[Block];
            for (int i = 0; i < full; i++)
            {
                prev = one(enc, xor(slice(input, i * Block, Block), prev));
                Array.Copy(prev, 0, output, i * Block, Block);
            }
            if (rest == 0)
                return;
            // The last full cipher block gives its head to the short tail; the padded tail, chained
            // on it, takes its place.
            var last = one(enc, xor(slice(input, full * Block, rest), prev));
            Array.Copy(prev, 0, output, full * Block, rest);
            Array.Copy(last, 0, output, (full - 1) * Block, Block);
        }

        private static void decryptCts(ICryptoTransform dec, byte[] input, byte[] output, int count)
        {
            int full = count / Block, rest = count % Block;
            int plainFull = rest == 0 ? full : full - 1;
            var prev = new byte[Block];
            for (int i = 0; i < plainFull; i++)
            {
                var c = slice(input, i * Block, Block);
                Array.Copy(xor(one(dec, c), prev), 0, output, i * Block, Block);
                prev = c;
            }
            if (rest == 0)
                return;
            // d = padded tail xor the stolen block: its head with the short tail gives the tail,
            // its end completes the stolen block.
            var d = one(dec, slice(input, (full - 1) * Block, Block));
            var stolen = slice(input, full * Block, rest);
            Array.Copy(d, rest, stolen, rest, Block - rest);
            for (int i = 0; i < rest; i++)
                output[full * Block + i] = (byte)(d[i] ^ stolen[i]);
            Array.Copy(xor(one(dec, stolen), prev), 0, output, (full - 1) * Block, Block);
        }
    }
}

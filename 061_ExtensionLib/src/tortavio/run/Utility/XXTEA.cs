/*
 * Encrypts and decrypts hex strings with XXTEA. The text is cut into 8-character chunks, each
 * chunk is parsed as a 32-bit word, and EncryptCai or DecryptCai transforms the word array in
 * place with a four-word key. The words are then written back as zero-padded uppercase hex. The
 * key array needs at least four elements, because the index (p & 3) ^ e is always 0 to 3.
 */
using System;
using System.Collections.Generic;

namespace tortavio.run.Utility
{
    class XXTEA
    {
        /// <summary>
        /// The output always has 8 × ceil(length / 8) digits. A short final chunk such as "4D2"
        /// parses to 0x4D2 and comes back padded, so 45 input digits give 48. Any non-hex character
        /// makes Convert.ToUInt32 throw FormatException.
        /// </summary>
        internal static string Encrypt(string strToXxtea, uint[] keyword)
        {
            int n, j = 0;
            int strToXxTeaLength = strToXxtea.Length;

            int keywordsCount = strToXxTeaLength / 8;

            if (strToXxTeaLength % 8 != 0)
                keywordsCount++;

            string[] stringBlocks = splitByLen(strToXxtea, 8);

            uint[] v = new uint[stringBlocks.Length];

            foreach (string s in stringBlocks)
            {
                v[j++] = Convert.ToUInt32(s, 16);
            }

            EncryptCai(v, keyword, keywordsCount);

            string strFromXxtea = string.Empty;

            for (n = 0; n < keywordsCount; n++)
            {
                strFromXxtea += ((long)v[n]).ToString("X").PadLeft(8, '0');
            }

            return strFromXxtea;
        }

        internal static string Decrypt(string strFromXxtea, uint[] keyword)
        {
            int n;
            // Uses length / 8 rounded down, so it expects the whole-block output of Encrypt. Any
            // extra trailing chunk is converted but left out of the transform and the result.
            int keywordsCount = strFromXxtea.Length / 8;

            string[] stringBlocks = splitByLen(strFromXxtea, 8);

            uint[] v = new uint[stringBlocks.Length];

            int j = 0;
            foreach (string s in stringBlocks)
            {
                v[j++] = Convert.ToUInt32(s, 16);
            }

            DecryptCai(v, keyword, keywordsCount);

            string strToXxtea = string.Empty;

            for (n = 0; n < keywordsCount; n++)
            {
                strToXxtea += ((long)v[n]).ToString("X").PadLeft(8, '0');
            }

            return strToXxtea;
        }

        private static string[] splitByLen(string str, int separatorCharNum)
        {
            if (string.IsNullOrEmpty(str))
            {
                return new[] { str };
            }
            else
            {
                if (str.Length <= separatorCharNum)
                    return new[] { str };
            }

            string strString = str;
            List<string> result = new List<string>();
            // The chunk count is rounded up; for example, 20 characters give chunks of 8, 8 and 4.
            // Strings of 8 or fewer characters, and null or empty strings, come back as a single
            // element.
            int num = Convert.ToInt32(Math.Ceiling(str.Length / (separatorCharNum * 1.0)));

            for (int i = 1; i <= num; i++)
            {
                string substrString = strString.Substring(0, (strString.Length > separatorCharNum) ? separatorCharNum : strString.Length);
                result.Add(substrString);

                if (strString.Length > separatorCharNum)
                    strString = strString.Substring(separatorCharNum, strString.Length - separatorCharNum);
            }

            return result.ToArray();
        }

        private static void EncryptCai(uint[] v, uint[] k, int n)
        {
            uint y, z, sum;

            const uint delta = 0x9e3779b9;
            uint e;

            // XXTEA needs at least two words, so a single block passes through unchanged.
            if (n == 1)
                return;

            z = v[n - 1];
            sum = 0;
            // The round count shrinks as the block count grows: 2 words give 32 rounds, 6 words
            // give 14.
            int M = 6 + 52 / n;

            while (M-- > 0)
            {
                sum += delta;
                e = (sum >> 2) & 3;
                int p;
                for (p = 0; p < n - 1; p++)
                {
                    y = v[p + 1];
                    z = v[p] += ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (k[(p & 3 ^ e)] ^ z));
                }

                y = v[0];
                z = v[n - 1] += ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (k[(p & 3 ^ e)] ^ z));
            }
        }

        private static void DecryptCai(uint[] v, uint[] k, int n)
        {
            uint y, z, sum;

            const uint delta = 0x9e3779b9;

            if (n == 1)
                return;

            y = v[0];
            uint e;
            // Starts from the final encryption sum (rounds × delta, wrapping in uint) and
            // subtracts delta each round until it reaches zero. Decryption therefore runs the same
            // rounds backward, updating words from last to first.
            sum = (uint)(6 + 52 / n) * delta;

            while (sum != 0)
            {
                e = (sum >> 2) & 3;
                int p;

                for (p = n - 1; p > 0; p--)
                {
                    z = v[p - 1];
                    y = v[p] -= ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (k[(p & 3 ^ e)] ^ z));
                }

                z = v[n - 1];
                y = v[0] -= ((z >> 5 ^ y << 2) + (y >> 3 ^ z << 4)) ^ ((sum ^ y) + (k[(p & 3 ^ e)] ^ z));
                sum -= delta;
            }
        }
    }
}

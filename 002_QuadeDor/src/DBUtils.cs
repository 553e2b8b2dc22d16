using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using System.Security.Cryptography;

namespace QuadeDor
{
    internal static class DBUtils
    {
        internal static Boolean TryDecryptString(Guid dsGuid, Guid amGuid, String encrypted, out String decrypted)
        {
            // return value and default out value
            decrypted = null;
            if (String.IsNullOrEmpty(encrypted))
                return false;

            try
            {
                // init algorithm
                AesManaged aesAgo = new AesManaged()
                {
                    Mode = CipherMode.CBC,
                    Key = Enumerable.Repeat(dsGuid, 2).SelectMany(g => g.ToByteArray()).ToArray(),
                    IV = amGuid.ToByteArray(),
                    Padding = PaddingMode.Zeros
                };
                // encrypted string to array
                Byte[] encryptedBlock = Convert.FromBase64String(encrypted);
                if (encryptedBlock.Length == 0)
                    return false;
                // init decryption
                ICryptoTransform decryptor = aesAgo.CreateDecryptor(aesAgo.Key, aesAgo.IV);
                Byte[] outputBlock = new Byte[encryptedBlock.Length];
                Int32 pos = 0, outPos = 0;
                // parts decryption
                while (true)
                {
                    Int32 toProcess = Math.Min(encryptedBlock.Length - pos, decryptor.InputBlockSize);
                    if (toProcess < decryptor.InputBlockSize)
                    {
                        Byte[] final = decryptor.TransformFinalBlock(encryptedBlock, pos, toProcess);
                        Array.Copy(final, 0, outputBlock, outPos, final.Length);
                        decrypted = Encoding.Default.GetString(outputBlock).TrimEnd('\0');
                        return true;
                    }
                    outPos += decryptor.TransformBlock(encryptedBlock, pos, toProcess, outputBlock, outPos);
                    pos += toProcess;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        internal static String EncryptString(String decrypted, Guid dsGuid, Guid amGuid)
        {
            // default value. so we do not encrypt empty strings
            if (String.IsNullOrEmpty(decrypted))
                return String.Empty;

            // init algorithm
            AesManaged aesAgo = new AesManaged()
            {
                Mode = CipherMode.CBC,
                Key = Enumerable.Repeat(dsGuid, 2).SelectMany(g => g.ToByteArray()).ToArray(),
                IV = amGuid.ToByteArray(),
                Padding = PaddingMode.Zeros
            };
            // decrypted string to array
            Byte[] decryptedBlock = Encoding.UTF8.GetBytes(decrypted);
            if (decryptedBlock.Length == 0)
                return String.Empty;
            // init encryption
            ICryptoTransform encryptor = aesAgo.CreateEncryptor(aesAgo.Key, aesAgo.IV);
            Byte[] cache = new Byte[aesAgo.BlockSize >> 3];
            List<Byte> encrypted = new List<Byte>();
            Int32 pos = 0;
            // parts encryption
            while (true)
            {
                Int32 toProcess = Math.Min(decryptedBlock.Length - pos, encryptor.InputBlockSize);
                if (toProcess < encryptor.InputBlockSize)
                {
                    Byte[] final = encryptor.TransformFinalBlock(decryptedBlock, pos, toProcess);
                    encrypted.AddRange(final);
                    return Convert.ToBase64String(encrypted.ToArray());
                }
                encryptor.TransformBlock(decryptedBlock, pos, toProcess, cache, 0);
                encrypted.AddRange(cache);
                pos += toProcess;
            }
        }
    }
}

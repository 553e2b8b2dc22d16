/*
 * Derives SNMPv3 user-based security keys from passwords and uses them to authenticate messages
 * and to encrypt or decrypt payloads. GetMagicKey turns a password into a key localized to one
 * engine ID. ComputeHash and CheckHash feed that key into the HMAC held in CryptOptions. The AES
 * and DES paths build a key and IV from the privacy password, the engine's boot count and time,
 * and the 8-byte privacy parameters, then run the symmetric provider. The hash and HMAC objects
 * come from options and are reinitialized and rekeyed on each call, so every caller using the same
 * options shares their state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Security.Cryptography;
using System.Text;

namespace QuadeDor
{
    internal static class HashHelper
    {
        private static readonly int MAGIC_BUFFER_SIZE = 64; //in bytes
        private static readonly int MAGIC_MEGA_COUNT = 1048576; /*2^20*/ //"One Megabyte" - 1048576 (2^20) octets

        /// <summary>
        /// Expands a password into a key. It hashes the password, repeated cyclically to fill
        /// 1048576 bytes, in 16384 blocks of 64 bytes. It then hashes that digest, the engine ID
        /// bytes and the digest again, which ties the key to one engine.
        /// </summary>
        private static byte[] GetMagicKey(HashAlgorithm hashAlgorithm, byte[] passBytes, string engineId)
        {
            hashAlgorithm.Initialize();
            byte[] buf = new byte[MAGIC_BUFFER_SIZE];

            //Get user key
            for (int j = 0; j < MAGIC_MEGA_COUNT; j += MAGIC_BUFFER_SIZE) //Repeat N times
            {
                // The index keeps running across blocks, so the password wraps without restarting;
                // with a 3-byte password, block j=64 starts at byte 64 % 3 = 1. An empty password
                // would divide by zero here, so callers reject blank passwords first.
                for (int k = 0; k < MAGIC_BUFFER_SIZE; k++) //expand pass to MAGIC_BUFFER_SIZE bytes
                    buf[k] = passBytes[(j + k) % passBytes.Length];

                hashAlgorithm.TransformBlock(buf, 0, MAGIC_BUFFER_SIZE, null, 0); //update hash
            }
            // The zero-length final block only closes the hash, so Hash holds the digest of all
            // streamed blocks.
            hashAlgorithm.TransformFinalBlock(buf, 0, 0); //end
            byte[] magic = hashAlgorithm.Hash;

            //Loc key
            hashAlgorithm.Initialize();
            // HashSize is in bits, and shifting by 3 gives bytes, e.g. 160 >> 3 = 20 for SHA-1.
            int size = hashAlgorithm.HashSize >> 3;
            hashAlgorithm.TransformBlock(magic, 0, size, null, 0);
            byte[] id = Utils.EngineIdEncoding.GetBytes(engineId);
            hashAlgorithm.TransformBlock(id, 0, id.Length, null, 0);
            // The final block appends the digest a second time, giving hash(digest + engine ID +
            // digest).
            hashAlgorithm.TransformFinalBlock(magic, 0, size);

            return hashAlgorithm.Hash;
        }

        /// <summary>
        /// Copies the whole encoded message and cuts out the AuthParamsLength bytes at hashIndex.
        /// It puts zeros in their place, recomputes the MAC over that and compares byte by byte. A
        /// blank auth password always fails.
        /// </summary>
        internal static bool CheckHash(CryptOptions options, string engineId, ReadOnlyCollection<byte> fullMsgData, int hashIndex)
        {
            if (string.IsNullOrWhiteSpace(options.AuthPassword))
                return false;

            List<byte> fmd = new List<byte>(fullMsgData);
            List<byte> hash = fmd.GetRange(hashIndex, options.AuthParamsLength);
            fmd.RemoveRange(hashIndex, options.AuthParamsLength);
            fmd.InsertRange(hashIndex, Enumerable.Repeat<byte>(0, options.AuthParamsLength));

            return ComputeHash(options, engineId, fmd).SequenceEqual(hash);
        }

        /// <summary>
        /// Keys the HMAC with the key localized from the auth password and engine ID, then keeps
        /// only the first AuthParamsLength bytes of the MAC.
        /// </summary>
        internal static List<byte> ComputeHash(CryptOptions options, string engineId, List<byte> fullData)
        {
            options.HMACProvider.Key = GetMagicKey(options.HashProvider, Encoding.ASCII.GetBytes(options.AuthPassword), engineId);
            options.HMACProvider.Initialize();
            return options.HMACProvider.ComputeHash(fullData.ToArray()).Take(options.AuthParamsLength).ToList();
        }

        #region Decryption
        internal static bool TryDecryptAES(CryptOptions options, ReadOnlyCollection<byte> encryptedData, SNMPAuthenticationData aData, out List<byte> decryptedData)
        {
            decryptedData = null;
            // The key is cut to the cipher key size in bytes, KeySize >> 3, because the extended
            // key may be longer.
            return tryCreateAESParams(options, aData, out List<byte> magickKey, out List<byte> iv) &&
                tryProcessAES(options.SymmetricProvider.CreateDecryptor(magickKey.Take(options.SymmetricProvider.KeySize >> 3).ToArray(), iv.ToArray()), encryptedData.ToList(), out decryptedData);
        }
        internal static bool TryEncryptAES(CryptOptions options, List<byte> decryptedData, SNMPAuthenticationData aData, out List<byte> encryptedData)
        {
            encryptedData = null;
            // A fresh random 8-byte salt must be stored in the privacy parameters before the
            // parameters are built, because tryCreateAESParams requires exactly 8 bytes and copies
            // them into the IV.
            aData.MsgPrivacyParameters = Aes.Create().IV.Take(8).ToList(); //Salt for AES
            return tryCreateAESParams(options, aData, out List<byte> magickKey, out List<byte> iv) &&
                tryProcessAES(options.SymmetricProvider.CreateEncryptor(magickKey.Take(options.SymmetricProvider.KeySize >> 3).ToArray(), iv.ToArray()), decryptedData, out encryptedData);
        }
        /// <summary>
        /// Returns false when the privacy parameters are not exactly 8 bytes or no privacy password
        /// is set.
        /// </summary>
        private static bool tryCreateAESParams(CryptOptions options, SNMPAuthenticationData aData, out List<byte> magicKey, out List<byte> iv)
        {
            if (aData.MsgPrivacyParameters.Count != 8 || string.IsNullOrWhiteSpace(options.PrivPassword))
            {
                magicKey = iv = null;
                return false;
            }

            magicKey = GetMagicKey(options.HashProvider, Encoding.ASCII.GetBytes(options.PrivPassword), aData.MsgAutoritativeEngineID).ToList();
            // A key shorter than the cipher needs is extended by appending a key localized from
            // the current key. E.g. a 20-byte SHA-1 key for a 32-byte AES key becomes 40 bytes
            // after one round, and the caller cuts it to 32.
            while (magicKey.Count < options.SymmetricProvider.KeySize >> 3)
                magicKey.AddRange(GetMagicKey(options.HashProvider, magicKey.ToArray(), aData.MsgAutoritativeEngineID));

            var engBoots = BitConverter.GetBytes(aData.MsgAutoritativeEngineBoots).ToList();
            // Reversed so the most significant byte comes first, since on a little-endian host
            // BitConverter puts it last.
            engBoots.Reverse(); //BE!
            var engTime = BitConverter.GetBytes(aData.MsgAutoritativeEngineTime).ToList();
            engTime.Reverse();
            iv = new List<byte>(engBoots);
            iv.AddRange(engTime);

            // The IV is engine boots, then engine time, then the 8-byte salt.
            iv.AddRange(aData.MsgPrivacyParameters);
            return true;
        }
        private static bool tryProcessAES(ICryptoTransform cryptoTransform, List<byte> data, out List<byte> result)
        {
            try
            {
                // Pads the input with zeros up to the transform's block size and later removes as
                // many bytes from the end of the output. E.g. 20 bytes with a 16-byte block gives
                // missCount 16 - 4 = 12, so 12 zeros are added and 12 bytes are removed.
                int missCount = cryptoTransform.InputBlockSize - (data.Count % cryptoTransform.InputBlockSize);
                if (missCount != 0)
                {
                    var add = new List<byte>(data);
                    add.AddRange(Enumerable.Repeat<byte>(0, missCount));

                    result = cryptoTransform.TransformFinalBlock(add.ToArray(), 0, add.Count).ToList();
                    result.RemoveRange(result.Count - missCount, missCount);
                }
                else
                    result = cryptoTransform.TransformFinalBlock(data.ToArray(), 0, data.Count).ToList();

                return true;
            }
            catch
            {
                // Any exception from the transform, such as from a wrong key or malformed input,
                // becomes a false return with a null result.
                result = null;
                return false;
            }
        }

        internal static bool TryDecryptDES(CryptOptions options, ReadOnlyCollection<byte> encryptedData, SNMPAuthenticationData aData, out List<byte> decryptedData)
        {
            List<byte> iv;
            decryptedData = null;
            if (tryCreateDESParams(options, aData, out List<byte> magickKey, out iv))
            {
                // The DES IV is the pre-IV from the localized key XORed byte by byte with the
                // received 8-byte salt.
                iv = aData.MsgPrivacyParameters.Select((b, i) => (byte)(b ^ iv[i])).ToList();
                return tryProcessDES(options.SymmetricProvider.CreateDecryptor(magickKey.ToArray(), iv.ToArray()), encryptedData.ToList(), out decryptedData);
            }
            return false;
        }
        internal static bool TryEncryptDES(CryptOptions options, List<byte> decryptedData, SNMPAuthenticationData aData, out List<byte> encryptedData)
        {
            List<byte> preIV;
            encryptedData = null;
            if (tryCreateDESParams(options, aData, out List<byte> magickKey, out preIV))
            {
                byte[] iv = DES.Create().IV;
                // Encryption picks a random IV and publishes IV XOR pre-IV as the salt. The
                // receiver's XOR with the same pre-IV then restores the IV.
                aData.MsgPrivacyParameters = iv.Select((b, i) => (byte)(b ^ preIV[i])).ToList();
                return tryProcessDES(options.SymmetricProvider.CreateEncryptor(magickKey.ToArray(), iv), decryptedData, out encryptedData);
            }
            return false;
        }
        /// <summary>
        /// Splits the localized key: the first 8 bytes are the DES key and the bytes after them are
        /// the pre-IV. Only the first 8 bytes of the pre-IV are used in the XOR with the salt.
        /// </summary>
        private static bool tryCreateDESParams(CryptOptions options, SNMPAuthenticationData aData, out List<byte> magicKey, out List<byte> iv)
        {
            if (aData.MsgPrivacyParameters.Count != 8 || string.IsNullOrWhiteSpace(options.PrivPassword))
            {
                magicKey = iv = null;
                return false;
            }

            magicKey = GetMagicKey(options.HashProvider, Encoding.ASCII.GetBytes(options.PrivPassword), aData.MsgAutoritativeEngineID).ToList();
            iv = magicKey.Skip(8).ToList();
            magicKey = magicKey.Take(8).ToList();
            return true;
        }
        private static bool tryProcessDES(ICryptoTransform cryptoTransform, List<byte> data, out List<byte> result)
        {
            try
            {
                result = cryptoTransform.TransformFinalBlock(data.ToArray(), 0, data.Count).ToList();
                return true;
            }
            catch
            {
                result = null;
                return false;
            }
        }
        #endregion
    }
}

// Decryption of the "password" parameter (declared nowhere; written from its one caller,
// ConnectionParameters): AES-256 keyed by the root's "guid" parameter. The key is the SHA-256
// of the guid's bytes, the first 16 bytes of the Base64 value are the IV, the rest the cipher
// text (CBC, PKCS7). A value that does not decrypt gives an empty password.
using System;
using System.Security.Cryptography;
using System.Text;

namespace QuadeDor
{
    static class CryptoUtils
    {
        internal static string DecryptAES256(string encrypted, Guid key)
        {
            if (string.IsNullOrEmpty(encrypted))
                return string.Empty;
            try
            {
                var data = Convert.FromBase64String(encrypted);
                if (data.Length <= 16)
                    return string.Empty;
                using (var sha = SHA256.Create())
                using (var aes = Aes.Create())
                {
                    aes.KeySize = 256;
                    aes.Key = sha.ComputeHash(key.ToByteArray());
                    var iv = new byte[16];
                    Array.Copy(data, iv, 16);
                    aes.IV = iv;
                    using (var decryptor = aes.CreateDecryptor())
                        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
                }
            }
            catch (FormatException) { return string.Empty; }
            catch (CryptographicException) { return string.Empty; }
        }
    }
}

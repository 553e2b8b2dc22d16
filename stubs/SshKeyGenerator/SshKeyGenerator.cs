// Replacement for the SshKeyGenerator package (not served by any registry here), with the members 018
// calls: a new RSA key pair of the given size, the private key as PEM (PKCS#1, which SSH.NET's
// PrivateKeyFile reads) and the public key as an OpenSSH "ssh-rsa" line (RFC 4253).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class SshKeyGenerator
{
    private readonly RSAParameters _key;

    public SshKeyGenerator(int keySize)
    {
        using (var rsa = new RSACryptoServiceProvider(keySize))
        {
            rsa.PersistKeyInCsp = false;
            _key = rsa.ExportParameters(true);
        }
    }

    public string ToPrivateKey()
    {
        var body = new List<byte>();
        foreach (var part in new[] { new byte[] { 0 }, _key.Modulus, _key.Exponent, _key.D, _key.P, _key.Q, _key.DP, _key.DQ, _key.InverseQ })
            body.AddRange(derInteger(part));
        byte[] der = derTag(0x30, body.ToArray());
        string b64 = Convert.ToBase64String(der);
        var sb = new StringBuilder("-----BEGIN RSA PRIVATE KEY-----\n");
        for (int i = 0; i < b64.Length; i += 64)
            sb.Append(b64.Substring(i, Math.Min(64, b64.Length - i))).Append('\n');
        return sb.Append("-----END RSA PRIVATE KEY-----\n").ToString();
    }

    public string ToRfcPublicKey()
    {
        return ToRfcPublicKey("generated-key");
    }

    public string ToRfcPublicKey(string comment)
    {
        using (var ms = new MemoryStream())
        {
            sshString(ms, Encoding.ASCII.GetBytes("ssh-rsa"));
            sshString(ms, positive(_key.Exponent));
            sshString(ms, positive(_key.Modulus));
            return "ssh-rsa " + Convert.ToBase64String(ms.ToArray()) + " " + comment;
        }
    }

    /// <summary>The number with a leading zero byte where its top bit is set (a positive two's-complement integer).</summary>
    private static byte[] positive(byte[] value)
    {
        int start = 0;
        while (start < value.Length - 1 && value[start] == 0) start++;
        bool pad = (value[start] & 0x80) != 0;
        var result = new byte[value.Length - start + (pad ? 1 : 0)];
        Array.Copy(value, start, result, pad ? 1 : 0, value.Length - start);
        return result;
    }

    private static void sshString(Stream s, byte[] data)
    {
        s.WriteByte((byte)(data.Length >> 24)); s.WriteByte((byte)(data.Length >> 16));
        s.WriteByte((byte)(data.Length >> 8)); s.WriteByte((byte)data.Length);
        s.Write(data, 0, data.Length);
    }

    private static byte[] derInteger(byte[] value)
    {
        return derTag(0x02, positive(value));
    }

    private static byte[] derTag(byte tag, byte[] content)
    {
        var result = new List<byte> { tag };
        int len = content.Length;
        if (len < 0x80) result.Add((byte)len);
        else
        {
            var lenBytes = new List<byte>();
            for (int l = len; l > 0; l >>= 8) lenBytes.Insert(0, (byte)l);
            result.Add((byte)(0x80 | lenBytes.Count));
            result.AddRange(lenBytes);
        }
        result.AddRange(content);
        return result.ToArray();
    }
}

/*
 * Derives a stored password string by hashing the upper-cased username joined with the password
 * under SHA-512, then Base64-encoding the 64-byte digest into 88 characters.
 */
using System;
using System.Xml.XPath;

using System.Text;
using System.Security.Cryptography;


using System.Windows.Forms;

namespace Rennovio.Cams.Core
{
    public class Ciphers
    {
       public static string GetCipheredPassword(string plainUsername, string plainPassword)
       {
           try
           {
               SHA512 hasher = new SHA512Managed();
               Byte[] bytes = Encoding.UTF8.GetBytes(plainUsername.ToUpper() + plainPassword);
               Byte[] hash = hasher.ComputeHash(bytes);
               string cipheredString = Convert.ToBase64String(hash);
               return cipheredString;
           }

           catch (Exception)
           {
               // Any failure, such as a null username, yields an empty string.
               return "";
           }
       }
    }
}

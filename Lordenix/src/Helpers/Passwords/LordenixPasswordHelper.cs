/*
 * Encrypts and decrypts strings with RijndaelManaged, using a key derived by Rfc2898DeriveBytes
 * from a shared secret and an ASCII salt. Either value falls back to a built-in default when blank
 * or whitespace. The output is Base64 of a 4-byte IV length, the random IV, then the cipher bytes,
 * so decryption needs the same salt and secret used to encrypt.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Lordenix.Helpers.Passwords
{
  public static class LordenixPasswordHelper
  {
    private static string defaultSalt = "SALT_PLACEHOLDER";
    private static string defaultSharedSecret = "SHARED_SECRET_PLACEHOLDER";

    [SuppressMessage("Microsoft.Reliability", "CA2000", Justification = "Encryption algorithm needs to be cleared")]
    public static string EncryptStringAES(this string plainText, string salt = "", string sharedSecret = "")
    {
      if (string.IsNullOrEmpty(plainText))
      {
        throw new ArgumentNullException("plainText");
      }

      salt = string.IsNullOrWhiteSpace(salt) ? defaultSalt : salt;
      sharedSecret = string.IsNullOrWhiteSpace(sharedSecret) ? defaultSharedSecret : sharedSecret;
      string result;
      RijndaelManaged objRijndaelManaged = null;
      // Non-ASCII characters become '?' bytes, and Rfc2898DeriveBytes throws for a salt shorter
      // than 8 bytes.
      byte[] saltBytes = Encoding.ASCII.GetBytes(salt);

      try
      {
        var key = new Rfc2898DeriveBytes(sharedSecret, saltBytes);
        objRijndaelManaged = new RijndaelManaged();
        // KeySize defaults to 256 bits, so 32 derived bytes form the key; the IV is the random one
        // RijndaelManaged generates.
        objRijndaelManaged.Key = key.GetBytes(objRijndaelManaged.KeySize / 8);

        ICryptoTransform encryptor = objRijndaelManaged.CreateEncryptor(objRijndaelManaged.Key, objRijndaelManaged.IV);

        using (var msEncrypt = new MemoryStream())
        {
          // The 4-byte length, e.g. 16 for the 128-bit block, is in machine byte order, matching
          // how ReadByteArray reads it back.
          msEncrypt.Write(BitConverter.GetBytes(objRijndaelManaged.IV.Length), 0, 4);
          msEncrypt.Write(objRijndaelManaged.IV, 0, objRijndaelManaged.IV.Length);

          using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
          {
            // Disposing the writer and CryptoStream flushes the final padded block before ToArray;
            // ToArray still works on the now closed MemoryStream.
            using (var swEncrypt = new StreamWriter(csEncrypt))
            {
              swEncrypt.Write(plainText);
            }
          }

          result = Convert.ToBase64String(msEncrypt.ToArray());
        }
      }
      finally
      {
        // Clear the RijndaelManaged object.
        if (objRijndaelManaged != null)
        {
          objRijndaelManaged.Clear();
        }
      }

      return result;
    }

    [SuppressMessage("Microsoft.Reliability", "CA2000", Justification = "Decryption algorithm needs to be cleared")]
    public static string DecryptStringAES(this string cipherText, string salt = "", string sharedSecret = "")
    {
      if (string.IsNullOrEmpty(cipherText))
      {
        throw new ArgumentNullException("cipherText");
      }

      salt = string.IsNullOrWhiteSpace(salt) ? defaultSalt : salt;
      sharedSecret = string.IsNullOrWhiteSpace(sharedSecret) ? defaultSharedSecret : sharedSecret;
      RijndaelManaged objRijndaelManaged = null;
      string result;
      byte[] saltBytes = Encoding.ASCII.GetBytes(salt);

      try
      {
        var key = new Rfc2898DeriveBytes(sharedSecret, saltBytes);
        using (var msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
        {
          objRijndaelManaged = new RijndaelManaged();
          // The key is derived exactly as in encryption; any other salt or secret gives a
          // different key, and decryption then fails or yields wrong text.
          objRijndaelManaged.Key = key.GetBytes(objRijndaelManaged.KeySize / 8);
          // Reading the IV header leaves the stream positioned at the cipher bytes the
          // CryptoStream consumes next.
          objRijndaelManaged.IV = ReadByteArray(msDecrypt);
          ICryptoTransform decryptor = objRijndaelManaged.CreateDecryptor(objRijndaelManaged.Key, objRijndaelManaged.IV);
          using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
          {
            using (var srDecrypt = new StreamReader(csDecrypt))
            {
              result = srDecrypt.ReadToEnd();
            }
          }
        }
      }
      finally
      {
        // Clear the RijndaelManaged object.
        if (objRijndaelManaged != null)
        {
          objRijndaelManaged.Clear();
        }
      }

      return result;
    }

    /// <summary>
    /// Reads a 4-byte length and then that many bytes, throwing SystemException if either single
    /// Read returns fewer bytes than asked.
    /// </summary>
    [ExcludeFromCodeCoverage]
    private static byte[] ReadByteArray(Stream s)
    {
      var rawLength = new byte[4];
      if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
      {
        throw new SystemException("Stream did not contain properly formatted byte array");
      }

      var buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
      if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
      {
        throw new SystemException("Did not read byte array properly");
      }

      return buffer;
    }
  }
}

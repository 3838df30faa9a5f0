using System;
using System.Security.Cryptography;

namespace Lordenix.Helpers.Extentions
{
  /// <summary>
  /// Extension method for bytearrays
  /// </summary>
  public static class ByteArrayExtensions
  {
    /// <summary>
    /// Checks to see whether the bytearray starts with the given bytearray.
    /// </summary>
    /// <param name="bytes">The bytearray being tested</param>
    /// <param name="value">The bytearray which is being tested if bytes starts with those bytes</param>
    /// <returns>True if match found otherwise false</returns>
    public static bool StartsWith(this byte[] bytes, Byte[] value)
    {
      // Quick check
      if (bytes.Length < value.Length)
      {
        // A shorter array cannot start with value; an empty value always matches.
        return false;
      }

      // Do the checking
      for (int i = 0; i < value.Length; i++)
      {
        if (bytes[i] != value[i])
        {
          return false;
        }
      }

      // All values match - starts with
      return true;
    }

    public static string GetMd5Checksum(this byte[] buffer, int nrOfBytes = -1)
    {
      // -1 hashes the whole buffer; any other count hashes from index 0.
      if (nrOfBytes == -1) nrOfBytes = buffer.Length;
      using (var md5 = System.Security.Cryptography.MD5.Create())
      {
        var hash = md5.ComputeHash(buffer, 0, nrOfBytes);
        // Gives 32 lowercase hex characters with no separators.
        return BitConverter.ToString(hash).Replace("-", "").ToLower();
      }
    }
  }
}

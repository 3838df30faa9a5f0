/*
 * Shared helpers for JSON conversion of packets and other objects, for looking up the machine's
 * public IP address through an optional proxy described by the packet, and for two separate
 * encryption schemes. EncryptStringAES uses fixed key and IV constants. Decrypt derives its key
 * and IV from NetworkSettings.EncryptionKey with the shared salt and iteration count, so it cannot
 * read EncryptStringAES output but can read Encrypt output. The serializers swallow errors and
 * return an empty string, while deserialization and Encrypt let exceptions through.
 */
using LicenseV2Models.Models;
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace LicenseV2Models.Helpers
{
    public static class Utils
    {
        /// <summary>
        /// Encrypt and Decrypt both derive their key and IV from salt and iterations, so changing
        /// either makes earlier ciphertext unreadable.
        /// </summary>
        private static readonly byte[] salt = new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0a, 0x0b, 0x0c, 0x0d, 0x0e, 0x0f };
        private static readonly int iterations = 3894;
        /// <summary>
        /// aesKey and aesIv are used only by EncryptStringAES, which takes their UTF-8 bytes.
        /// </summary>
        private static readonly string aesKey = "AES_KEY_16_BYTES";
        private static readonly string aesIv = "AES_IV_16_BYTES_";

        /// <summary>
        /// Blank input gives a new Packet with empty Modules and DatabaseInformations rather than
        /// null. Malformed JSON throws, since nothing here catches it.
        /// </summary>
        public static Packet GetPacketFromString(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return new Packet();
            var v = JsonConvert.DeserializeObject<Packet>(s);
            return v;
        }

        /// <summary>
        /// An empty string marks a failure, since successful JSON output is never empty.
        /// </summary>
        public static string GetStringFromPacket(Packet p)
        {
            try
            {
                return JsonConvert.SerializeObject(p);
            }
            catch
            {
                return string.Empty;
            }
        }

        public static string GetStringFromObject(object obj)
        {
            try
            {
                return JsonConvert.SerializeObject(obj);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Tries downloadUrl first. On any exception it tries requestUrl and parses the reply, and
        /// if that also fails it returns 127.0.0.1. Tabs, line feeds and carriage returns are
        /// stripped from whichever result is kept.
        /// </summary>
        public static string GetIPAddress(IPacket p, string downloadUrl = "http://icanhazip.com/", string requestUrl = "http://checkip.dyndns.org/")
        {
            string externalIp = string.Empty;

            try
            {
                using (var wc = GetWebClient(p))
                {
                    externalIp = wc.DownloadString(downloadUrl).Trim();
                }
            }
            catch (Exception)
            {
                try
                {
                    using (WebResponse response = GetWebRequest(p, requestUrl).GetResponse())
                    using (StreamReader stream = new StreamReader(response.GetResponseStream()))
                    {
                        externalIp = stream.ReadToEnd().Trim().Split(':')[1].Substring(1).Split('<')[0];
                    }
                }
                catch
                {
                    externalIp = "127.0.0.1";
                }
            }
            return Regex.Replace(externalIp, @"\t|\n|\r", "");
        }

        private static WebRequest GetWebRequest(IPacket p, string requestUrl)
        {
            var result = WebRequest.Create(requestUrl);
            // The proxy is applied only when the packet exists with a non-blank ProxyIp and a
            // positive ProxyPort. GetWebClient uses the same rule, and UsesProxy is not read.
            if (p != null && !string.IsNullOrWhiteSpace(p.ProxyIp) && p.ProxyPort > 0)
            {
                result.Proxy = GetProxy(p);
            }
            return result;
        }

        private static WebClient GetWebClient(IPacket p)
        {
            var result = new WebClient();
            if (p != null && !string.IsNullOrWhiteSpace(p.ProxyIp) && p.ProxyPort > 0)
            {
                result.Proxy = GetProxy(p);
            }
            return result;
        }

        private static WebProxy GetProxy(IPacket p)
        {
            var proxy = new WebProxy(p.ProxyIp + ":" + p.ProxyPort);
            if (!string.IsNullOrWhiteSpace(p.ProxyUsername) && !string.IsNullOrWhiteSpace(p.ProxyPassword))
            {
                // Credentials are attached only when the username and password are both non-blank.
                proxy.Credentials = new NetworkCredential(p.ProxyUsername, p.ProxyPassword);
                proxy.UseDefaultCredentials = false;
            }
            return proxy;
        }

        /// <summary>
        /// Returns encrypted string.
        /// </summary>
        /// <param name="password">The string to be encrypted</param>
        /// <returns>Encrypted string</returns>
        public static string EncryptStringAES(string password)
        {
            // Any failure, including null or empty input rejected by encryptStringToBytes, is
            // returned as an empty string.
            var key = Encoding.UTF8.GetBytes(aesKey);
            var IV = Encoding.UTF8.GetBytes(aesIv);
            var result = string.Empty;
            try
            {
                result = Convert.ToBase64String(encryptStringToBytes(password, key, IV));
            }
            catch
            {
                return string.Empty;
            }
            return result;
        }

        private static byte[] encryptStringToBytes(string plainText, byte[] key, byte[] iv)
        {
            if (plainText == null || plainText.Length <= 0)
                throw new ArgumentNullException("plainText");
            if (key == null || key.Length == 0)
                throw new ArgumentNullException("key");
            if (iv == null || iv.Length == 0)
                throw new ArgumentNullException("iv");
            byte[] encrypted;

            using (var rijAlg = new RijndaelManaged())
            {
                rijAlg.Mode = CipherMode.CBC;
                rijAlg.Padding = PaddingMode.PKCS7;
                rijAlg.FeedbackSize = 128;

                rijAlg.Key = key;
                rijAlg.IV = iv;

                var encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

                using (var msEncrypt = new MemoryStream())
                {
                    using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    using (var swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(plainText);
                    }
                    // ToArray runs after the writer and CryptoStream are disposed, which writes
                    // the final padded block. Reading earlier would cut the ciphertext short.
                    encrypted = msEncrypt.ToArray();
                }
            }
            return encrypted;
        }

        /// <summary>
        /// Encrypts the plain text.
        /// </summary>
        /// <param name="Text">The Text to encrypt.</param>
        /// <returns></returns>
        public static string Encrypt(string Text)
        {
            var Password = Models.Settings.NetworkSettings.EncryptionKey;
            var clearBytes = Encoding.UTF8.GetBytes(Text);
            using (var encryptor = Aes.Create())
            {
                // The derived bytes are read in sequence: the first 32 become the key and the next
                // 16 the IV. Decrypt must read them in the same order with the same password, salt
                // and iterations.
                var pdb = new Rfc2898DeriveBytes(Password, salt, iterations);
                encryptor.Key = pdb.GetBytes(32);
                encryptor.IV = pdb.GetBytes(16);
                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, encryptor.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(clearBytes, 0, clearBytes.Length);
                    }
                    Text = Convert.ToBase64String(ms.ToArray());
                }
            }
            return Text;
        }

        /// <summary>
        /// Reverses Encrypt: it Base64-decodes the input, derives the same key and IV, and decodes
        /// the plaintext as UTF-8. Any failure, such as bad Base64 or a padding error from a wrong
        /// key, becomes an ArgumentException carrying only the original message.
        /// </summary>
        public static string Decrypt(string cipherText)
        {
            var password = Models.Settings.NetworkSettings.EncryptionKey;
            try
            {
                var cipherBytes = Convert.FromBase64String(cipherText);
                using (var encryptor = Aes.Create())
                {
                    var pdb = new Rfc2898DeriveBytes(password, salt, iterations);
                    encryptor.Key = pdb.GetBytes(32);
                    encryptor.IV = pdb.GetBytes(16);
                    using (var ms = new MemoryStream())
                    {
                        using (var cs = new CryptoStream(ms, encryptor.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            cs.Write(cipherBytes, 0, cipherBytes.Length);
                        }
                        cipherText = Encoding.UTF8.GetString(ms.ToArray());
                    }
                }
                return cipherText;
            }
            catch (Exception ex)
            {
                throw new ArgumentException("failed to decrypt data: " + ex.Message);
            }
        }
    }
}

/*
 * Checks CsvJsonConverter, the ignoring contract resolver, the AES string helpers and ISO
 * detection in FileUtils.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Lordenix.Data.Serialization;
using Lordenix.Helpers;
using Lordenix.Helpers.Passwords;
using Newtonsoft.Json;
using Xunit;

namespace Program.Tests.Lordenix
{
    public class SerializationAndPasswordTests
    {
        private class Tagged
        {
            [JsonConverter(typeof(CsvJsonConverter))]
            public string Tags { get; set; }

            public long CustomerID { get; set; }

            public string Password { get; set; }
        }

        [Theory]
        [InlineData("a,,b c", "[\"a\",\"b c\"]")]
        [InlineData(null, "null")]
        public void CsvStringIsWrittenAsArray(string tags, string expectedJson)
        {
            // The empty entry between the two commas is dropped and the space inside "b c" is
            // kept; a null string is written as null.
            string json = JsonConvert.SerializeObject(new Tagged { Tags = tags });

            Assert.Contains("\"Tags\":" + expectedJson, json);
        }

        [Fact]
        public void ContractResolverCamelCasesIdNamesAndHidesIgnoredProperties()
        {
            var resolver = new IgnorableSerializerContractResolver();
            // The name password must match the Password property despite the different case.
            resolver.Ignore(typeof(Tagged), "password");

            string json = JsonConvert.SerializeObject(new Tagged { Tags = "a", CustomerID = 4, Password = "secret" },
                new JsonSerializerSettings { ContractResolver = resolver });

            // CustomerID must come out as customerId, and Password must be left out.
            Assert.Equal("{\"tags\":[\"a\"],\"customerId\":4}", json);
        }

        [Fact]
        public void EncryptedPasswordDecryptsOnlyWithTheSameSecret()
        {
            string first = "p@ss word".EncryptStringAES("salty-salt", "secret");
            string second = "p@ss word".EncryptStringAES("salty-salt", "secret");

            // Two encryptions of the same text differ, yet each one decrypts with the same salt
            // and secret.
            Assert.NotEqual(first, second);
            Assert.Equal("p@ss word", first.DecryptStringAES("salty-salt", "secret"));
            // The overloads without a salt and secret must round-trip as well.
            Assert.Equal("p@ss word", "p@ss word".EncryptStringAES().DecryptStringAES());

            string wrong = null;
            // A wrong secret may throw CryptographicException or return other text; either outcome
            // passes.
            try
            {
                wrong = first.DecryptStringAES("salty-salt", "other");
            }
            catch (CryptographicException)
            {
            }
            Assert.NotEqual("p@ss word", wrong);
        }

        [Fact]
        public void EmptyPasswordIsRejected()
        {
            Assert.Throws<ArgumentNullException>(() => "".EncryptStringAES());
            Assert.Throws<ArgumentNullException>(() => ((string)null).DecryptStringAES());
        }

        [Fact]
        public void IsoImageIsKnownByItsVolumeDescriptor()
        {
            var image = new byte[40960];
            // An ISO 9660 image keeps its primary volume descriptor at byte 32768, which is sector
            // 16 of 2048 bytes: type byte 1, then the identifier CD001.
            image[32768] = 1;
            Encoding.ASCII.GetBytes("CD001").CopyTo(image, 32769);

            Assert.True(FileUtils.IsAllowedFile(".iso", image));
        }
    }
}

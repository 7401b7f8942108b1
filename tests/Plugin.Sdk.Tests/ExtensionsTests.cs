/*
 * Tests the SDK's extension methods. It covers JSON and XML round trips, decryption of Base64 text
 * that carries its IV in front, number parsing that accepts either decimal mark, fallbacks for
 * input that does not parse, Guid and date parsing, index checks, case-insensitive contains and
 * percent arithmetic. The number tests run under both the invariant and the Russian culture to
 * show the culture's own decimal mark does not limit what parses.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Plugin.Sdk.Extensions;
using Xunit;

namespace Plugin.Sdk.Tests
{
    public class ExtensionsTests
    {
        public class Sample
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public decimal Price { get; set; }
        }

        /// <summary>
        /// This culture's decimal mark is a comma, which makes it the contrast to the invariant
        /// culture's point.
        /// </summary>
        private static readonly CultureInfo Russian = CultureInfo.GetCultureInfo("ru-RU");

        [Fact]
        public void ObjectSurvivesJsonAndXmlRoundTrip()
        {
            // A Cyrillic name and a fractional price check that text encoding and number
            // formatting survive both formats.
            var sample = new Sample { Name = "Борщ", Count = 3, Price = 12.5m };

            var fromJson = sample.ToJson().GetObjectFromJson<Sample>();
            var fromXml = sample.ToXml().GetObjectFromXml<Sample>();

            foreach (var copy in new[] { fromJson, fromXml })
            {
                Assert.Equal(sample.Name, copy.Name);
                Assert.Equal(sample.Count, copy.Count);
                Assert.Equal(sample.Price, copy.Price);
            }
            // The test expects null to serialize to an empty string, not to the JSON null literal.
            Assert.Equal(string.Empty, ((object)null).ToJson());
        }

        [Theory]
        [InlineData("short")]
        [InlineData("a secret of well over sixteen bytes, to span several AES blocks")]
        public void DecryptGivesThePlainText(string secret)
        {
            var keyGuid = Guid.NewGuid();
            string cipherText;
            using (var aes = Aes.Create())
            {
                // The key is the UTF-8 bytes of the Guid's 32 hex digits in upper case, which
                // gives a 32-byte key, so AES-256.
                aes.Key = Encoding.UTF8.GetBytes(keyGuid.ToString("N").ToUpper());
                using (var output = new MemoryStream())
                {
                    // The random IV goes first and unencrypted, so Decrypt can take the first 16
                    // bytes as the IV before decrypting the rest.
                    output.Write(aes.IV, 0, aes.IV.Length);
                    // Disposing the CryptoStream writes the final padded block, so output holds
                    // the full ciphertext only after this block ends.
                    using (var crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        var plain = Encoding.UTF8.GetBytes(secret);
                        crypto.Write(plain, 0, plain.Length);
                    }
                    cipherText = Convert.ToBase64String(output.ToArray());
                }
            }

            Assert.Equal(secret, cipherText.Decrypt(keyGuid));
        }

        [Fact]
        public void NumbersAcceptEitherDecimalMark()
        {
            foreach (var culture in new[] { CultureInfo.InvariantCulture, Russian })
            {
                // Either mark parses in either culture, so "12,5" reads as 12.5 even under the
                // invariant culture. Surrounding spaces are trimmed and group spaces are skipped,
                // so "1 234 567" gives 1234567, and ToLong also takes a long directly.
                Assert.Equal(12.5m, "12.5".ToDecimal(culture));
                Assert.Equal(12.5m, " 12,5 ".ToDecimal(culture));
                Assert.Equal(-0.25, "-0,25".ToDouble(culture));
                Assert.Equal(1234567, "1 234 567".ToInt(culture));
                Assert.Equal(9876543210L, 9876543210L.ToLong(culture));
            }
        }

        [Fact]
        public void InputThatDoesNotParseGivesTheFallback()
        {
            // Input that does not parse, including null, gives zero for numbers, Guid.Empty for
            // Guids and one fixed fallback date for dates.
            Assert.Equal(0, "abc".ToInt(Russian));
            Assert.Equal(0, ((object)null).ToLong(Russian));
            Assert.Equal(0m, "12a".ToDecimal(Russian));
            Assert.Equal(0, "".ToDouble(Russian));
            Assert.Equal(Guid.Empty, "not a guid".ToGuid());
            Assert.Equal(new DateTime(1990, 1, 1), "soon".ToDateTime());
            Assert.Equal(new DateTime(1990, 1, 1), ((object)null).ToDateTime());
        }

        [Fact]
        public void OtherConversionsFollowTheirRules()
        {
            var guid = Guid.NewGuid();
            Assert.Equal(guid, guid.ToString().ToGuid());
            // A trailing semicolon after a day.month.year time is tolerated, and the next case
            // expects a date earlier than the fallback to come back as the fallback.
            Assert.Equal(new DateTime(2024, 3, 15, 10, 30, 0), "15.03.2024 10:30;".ToDateTime());
            Assert.Equal(new DateTime(1990, 1, 1), "01.01.1985".ToDateTime());
            // Two items accept index 1 and reject index 2, and the test expects false for a string
            // even at index 0.
            Assert.True(new[] { 1, 2 }.IndexValid(1));
            Assert.False(new[] { 1, 2 }.IndexValid(2));
            Assert.False("12".IndexValid(0));
            // ToContains ignores case, Cyrillic letters included, and treats two nulls as a match.
            Assert.True("Ресторан Main".ToContains("рестоРАН"));
            Assert.True(((string)null).ToContains(null));
        }

        [Fact]
        public void PercentArithmetic()
        {
            // 100 plus 10% gives 110, 200 minus 10% gives 180, and 10% of 50 gives 5. Either
            // operand may be a string, and one that does not parse makes the result 0.
            Assert.Equal(110m, 100.AddPercent(10));
            Assert.Equal(180m, "200".RemovePercent(10));
            Assert.Equal(5m, 50.GetPercent("10"));
            Assert.Equal(0m, "x".AddPercent(10));
            Assert.Equal(0m, 100.RemovePercent("y"));
            Assert.Equal(0m, "x".GetPercent(10));
        }
    }
}

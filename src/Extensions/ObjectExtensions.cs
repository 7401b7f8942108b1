/*
 * Loose conversion helpers on object and string: JSON and XML serialization, AES decryption with a
 * GUID-derived key, culture-aware numeric parsing that returns zero instead of failing, date
 * parsing with a floor, and percentage arithmetic. The numeric converters share StringFormat,
 * which normalizes separators before TryParse runs with the shared NumberStyles mask.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Plugin.Sdk.Extensions
{
    public static class ObjectExtensions
    {
        #region Fields

        private static readonly NumberStyles NumberStyles = NumberStyles.AllowLeadingWhite |
                                                            NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign |
                                                            NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint |
                                                            NumberStyles.AllowThousands | NumberStyles.AllowCurrencySymbol;

        #endregion

        #region Methods
        public static string ToJson(this object source, Formatting formatting = Formatting.Indented)
        {
            var jsonSerializerSettings = new JsonSerializerSettings
            {
                Formatting = formatting,
                NullValueHandling = NullValueHandling.Include,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                PreserveReferencesHandling = PreserveReferencesHandling.None,
                ObjectCreationHandling = ObjectCreationHandling.Replace
            };

            // A null source yields an empty string rather than the JSON literal null; reference
            // loops are skipped instead of throwing.
            return source != null ?
                JsonConvert.SerializeObject(source, jsonSerializerSettings) :
                string.Empty;
        }
        public static string ToXml<T>(this T source) where T : class
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, source);
                return writer.ToString();
            }
        }
        public static string Decrypt(this string cipherText, Guid keyGuid)
        {
            // The input layout is a 16-byte IV followed by the ciphertext; input shorter than 16
            // bytes makes the cipher array size negative and throws OverflowException.
            var fullCipher = Convert.FromBase64String(cipherText);
            var iv = new byte[16];
            var cipher = new byte[fullCipher.Length - iv.Length];

            Buffer.BlockCopy(fullCipher, 0, iv, 0, iv.Length);
            Buffer.BlockCopy(fullCipher, iv.Length, cipher, 0, cipher.Length);

            // The key is the GUID's 32 hex digits without hyphens, uppercased and taken as UTF-8
            // bytes, which gives a 32-byte AES-256 key; the Aes defaults of CBC mode and PKCS7
            // padding apply.
            var key = Encoding.UTF8.GetBytes(keyGuid.ToString().Replace("-", string.Empty).ToUpper());
            using (var aesAlg = Aes.Create())
            {
                using (var decryptor = aesAlg.CreateDecryptor(key, iv))
                {
                    using (var msDecrypt = new MemoryStream(cipher))
                    using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    using (var srDecrypt = new StreamReader(csDecrypt))
                    {
                        return srDecrypt.ReadToEnd();
                    }
                }
            }
        }
        public static bool IndexValid(this object value, int index)
        {
            if (value == null) return false;
            // Every array type has System.Array as its direct base, so any array passes and other
            // objects return false. Only the upper bound is compared: index 2 on a length-3 array
            // gives true, and index 3 gives false.
            if (value.GetType().BaseType != typeof(Array)) return false;
            var array = value as Array;
            return array?.Length > index;
        }
        public static long ToLong(this object value, CultureInfo culture)
        {
            try
            {
                if (value == null) return 0;
                var outputValue = value.StringFormat(culture);
                // Failed parses and any exception give 0. Because StringFormat turns commas into
                // the decimal separator, "1,000" under en-US becomes "1.000", which long parsing
                // accepts as 1 because the fraction is zero.
                return long.TryParse(outputValue, NumberStyles, culture, out var result) ? result : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        public static bool ToContains(this string source, string substring)
        {
            var sourceRes = source ?? string.Empty;
            var substrRes = substring ?? string.Empty;
            // Both sides are null-coalesced to empty and uppercased with the current culture, so a
            // null or empty substring always matches.
            return sourceRes.ToUpper(CultureInfo.CurrentCulture).Contains(substrRes.ToUpper(CultureInfo.CurrentCulture));
        }
        public static decimal ToDecimal(this object value, CultureInfo culture)
        {
            try
            {
                if (value == null) return 0;
                var outputValue = value.StringFormat(culture);
                // With a culture whose separator is ',', " 1 234.56 " is trimmed, its spaces
                // removed and '.' replaced, giving "1234,56" and then 1234.56.
                return decimal.TryParse(outputValue, NumberStyles, culture, out var result) ? result : 0;
            }
            catch (Exception)
            {
                return decimal.Zero;
            }
        }
        public static double ToDouble(this object value, CultureInfo culture)
        {
            try
            {
                if (value == null) return 0;
                var outputValue = value.StringFormat(culture);
                return double.TryParse(outputValue, NumberStyles, culture, out var result) ? result : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        public static Guid ToGuid(this object value)
        {
            try
            {
                if (value == null) return Guid.Empty;
                // No culture is involved; the ToString() text must be in a format Guid.TryParse
                // accepts, otherwise the result is Guid.Empty.
                return Guid.TryParse(value.ToString(), out var result) ? result : Guid.Empty;
            }
            catch (Exception)
            {
                return Guid.Empty;
            }
        }
        public static int ToInt(this object value, CultureInfo culture)
        {
            try
            {
                if (value == null) return 0;
                var outputValue = value.StringFormat(culture);
                // Values with a non-zero fraction, such as "12.5", fail int parsing and give 0
                // rather than 12.
                return int.TryParse(outputValue, NumberStyles, culture, out var result) ? result : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        public static DateTime ToDateTime(this object value)
        {
            // This fixed minimum is both the fallback for null, empty or unparsable input and the
            // floor that GetDate applies.
            var minDate = DateTime.Parse("1990-01-01T00:00:00");
            if (value == null) return minDate;

            var dateString = value.ToString();
            if (string.IsNullOrEmpty(dateString)) return minDate;

            // Trailing punctuation and spaces are stripped before parsing with the ru-RU culture
            // in day.month.year order. TwoDigitYearMax 2099 maps two-digit years into 2000–2099,
            // so "05.03.24." is read as day 5, month 3, year 2024.
            var trimFormatChars = new[] { ';', ':', ',', '.', ' ' };
            var cultureInfo = CultureInfo.CreateSpecificCulture("ru-RU");
            cultureInfo.Calendar.TwoDigitYearMax = 2099;
            return DateTime.TryParse(dateString.Trim().TrimEnd(trimFormatChars), cultureInfo, DateTimeStyles.None, out var dateTime)
                ? GetDate(dateTime, minDate) : minDate;
        }
        public static decimal AddPercent(this object value, object percentValue)
        {
            // Both operands are parsed with the current culture and no styles mask, and a null
            // operand throws from ToString. For example, 200 and 15 give 200 + 30 = 230, and
            // RemovePercent gives 200 − 30 = 170.
            if (!decimal.TryParse(value.ToString(), out var dValue)) return decimal.Zero;
            if (decimal.TryParse(percentValue.ToString(), out var percent)) return dValue + dValue.GetPercent(percent);
            return decimal.Zero;
        }
        public static decimal RemovePercent(this object value, object percentValue)
        {
            if (!decimal.TryParse(value.ToString(), out var dValue)) return decimal.Zero;
            if (decimal.TryParse(percentValue.ToString(), out var percent)) return dValue - dValue.GetPercent(percent);
            return decimal.Zero;
        }
        public static decimal GetPercent(this object value, object percentValue)
        {
            if (!decimal.TryParse(value.ToString(), out var dValue)) return decimal.Zero;
            // For example, 200 and 15 give 200 × 15 / 100 = 30; if either operand fails to parse,
            // the result is 0.
            if (decimal.TryParse(percentValue.ToString(), out var percent)) return (dValue * percent) / 100;
            return decimal.Zero;
        }

        #endregion

        #region PrivateMethods

        private static DateTime GetDate(DateTime dateTime, DateTime minDate)
        {
            // Dates equal to or earlier than minDate collapse to minDate.
            return dateTime > minDate ? dateTime : minDate;
        }

        private static string StringFormat(this object value, CultureInfo cultureInfo)
        {
            // Both '.' and ',' become the culture's decimal separator, so after this step neither
            // can act as a thousands separator; only ordinary spaces are removed.
            return value.ToString()
                .Trim()
                .Replace(" ", string.Empty)
                .Replace(".", cultureInfo.NumberFormat.NumberDecimalSeparator)
                .Replace(",", cultureInfo.NumberFormat.NumberDecimalSeparator);
        }

        #endregion
    }
}

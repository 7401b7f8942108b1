/*
 * Deserializes strings into typed objects, from XML with XmlSerializer or from JSON with
 * Newtonsoft defaults.
 */
using Newtonsoft.Json;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Plugin.Sdk.Extensions
{
    public static class StringExtensions
    {
        public static T GetObjectFromXml<T>(this string source) where T : class
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var stringReader = new StringReader(source))
            {
                // DTD processing is set to Ignore and no resolver is attached, so DOCTYPE
                // declarations are skipped and no external resources are loaded while reading.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (var reader = XmlReader.Create(stringReader, settings))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }
        }
        public static T GetObjectFromJson<T>(this string source) where T : class
            => JsonConvert.DeserializeObject<T>(source);
    }
}

/*
 * Converts any type T to and from an XML string using XmlSerializer, creating a new serializer on
 * every call. ToXml writes indented XML without a declaration. FromXml reads with DTDs prohibited
 * and no external resolver, and can apply a default namespace. Malformed or mismatched XML makes
 * Deserialize throw, and nothing here catches it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace WordChallenge.CoreUtil
{
    /// <summary>
    /// Object xml Serializer
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public static class ObjectSerializer<T>
    {
        /// <summary>
        /// Serialize to xml string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ToXml(T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            var sb = new StringBuilder();
            // A writer over a StringBuilder would declare utf-16; omitting the declaration keeps
            // it from contradicting the UTF-8 bytes HttpUtil sends.
            using (var writer = System.Xml.XmlWriter.Create(sb, new System.Xml.XmlWriterSettings() { Indent = true, OmitXmlDeclaration = true }))
            {
                // The writer is disposed before sb is read, so all buffered output is in the
                // string.
                serializer.Serialize(writer, value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Deserialize from xml string
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="defaultNamespace"></param>
        /// <returns></returns>
        public static T FromXml(string xml, string defaultNamespace = null)
        {
            XmlSerializer serializer = null;

            // A non-null defaultNamespace is applied to elements that declare no namespace of
            // their own.
            if (defaultNamespace != null)
            {
                serializer = new XmlSerializer(typeof(T), defaultNamespace);
            }
            else
            {
                serializer = new XmlSerializer(typeof(T));
            }
            T valueResult;

            using (var sr = new StringReader(xml))
            using (var reader = XmlReader.Create(sr, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                object result = serializer.Deserialize(reader);
                // The cast cannot fail for a result of this serializer, because it was built for
                // typeof(T).
                valueResult = (T)result;
            }
            return valueResult;
        }
    }
}

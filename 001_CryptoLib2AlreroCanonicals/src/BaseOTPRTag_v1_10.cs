/*
 * Turns a derived document object into XML bytes. Serialize picks a default namespace by comparing
 * the runtime type against nine document classes and maps it to the empty prefix, so the root
 * carries only that xmlns. It then writes indented XML with a declaration, in the caller's
 * encoding, through a serializer obtained from XmlParser for the runtime type.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// Базовый класс обработки Xml документов
    /// </summary>
    public abstract class BaseOTPRTag_v1_10
    {
        /// <summary>
        /// Конвертация объекта в массив байтов
        /// </summary>
        /// <param name="encoding"> Кодировка </param>
        /// <returns> Массив байт </returns>
        public byte[] Serialize(System.Text.Encoding encoding)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            string ns_name = "";
            // The comparisons test exact type equality, so a subclass of a listed class, or any
            // other derived class, leaves ns_name as the empty string.
            if (GetType() == typeof(OTPR_As_AcceptedDoc_v1_10)) ns_name = "uz:rwc:document:accepted:1.10";
            else if (GetType() == typeof(OTPR_As_ProjectDoc_v1_10)) ns_name = "uz:rwc:document:project:1.10";
            else if (GetType() == typeof(OTPR_As_ResendDoc_v1_10)) ns_name = "uz:rwc:document:resend:1.10";
            else if (GetType() == typeof(OTPR_As_ReviewedDoc_v1_10)) ns_name = "uz:rwc:document:reviewed:1.10";
            else if (GetType() == typeof(OTPR_As_ArrivedDoc_v1_10)) ns_name = "uz:rwc:document:arrived:1.10";
            else if (GetType() == typeof(OTPR_As_UncreditedDoc_v1_10)) ns_name = "uz:rwc:document:uncredited:1.10";
            else if (GetType() == typeof(OTPR_As_ForeignDoc_v1_10)) ns_name = "uz:rwc:document::foreign:1.10";
            else if (GetType() == typeof(OTPR_As_EnteredDoc_v1_10)) ns_name = "uz:rwc:document::entered:1.10";
            else if (GetType() == typeof(OTPR_As_ExitedDoc_v1_10)) ns_name = "uz:rwc_document::exited:1.10";
            // Registering the empty prefix makes this the only namespace declaration the
            // serializer adds to the root element.
            ns.Add("", ns_name);

            XmlWriterSettings set = new XmlWriterSettings();
            set.Indent = true;
            set.OmitXmlDeclaration = false;
            // Кодировка документа
            set.Encoding = encoding;
            using (MemoryStream stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, set))
                {
                    // The serializer is keyed on the runtime type, so the concrete class's own
                    // XmlRoot and fields decide the element names that are written.
                    var serializer = XmlParser.GetXmlSerializer(GetType(), null);
                    serializer.Serialize(writer, this, ns);
                    return stream.ToArray();
                }
            }
        }
    }
}

/*
 * Serializes any correction data tag to indented XML with a declaration, in the given encoding.
 * For the nine OTPR_As_* document types, the root's default namespace is the same URI as the
 * matching change namespace in BaseChange_v1_9; any other tag, such as OTPR_CARRIER_v1_9, gets the
 * empty namespace URI.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Text;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2 {
    /// <summary>
    /// Базовый тэг
    /// </summary>
    public abstract class BaseOTPRTag_v1_9 {
        public byte[] Serialize(Encoding encoding) {
            //remove xmlns:xsi xmlns:xsd from document root tag
            System.Xml.Serialization.XmlSerializerNamespaces namespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
            // Stays empty for every type not listed below, so the empty prefix is then bound to no
            // namespace.
            string namespaceURI = "";
            if (GetType() == typeof(OTPR_As_AcceptedDoc_v1_9))
                namespaceURI = "uz:rwc:document:accepted:1.9";
            else if (GetType() == typeof(OTPR_As_ProjectDoc_v1_9))
                namespaceURI = "uz:rwc:document:project:1.9";
            else if (GetType() == typeof(OTPR_As_ResendDoc_v1_9))
                namespaceURI = "uz:rwc:document:resend:1.9";
            else if (GetType() == typeof(OTPR_As_ReviewedDoc_v1_9))
                namespaceURI = "uz:rwc:document:reviewed:1.9";
            else if (GetType() == typeof(OTPR_As_ArrivedDoc_v1_9))
                namespaceURI = "uz:rwc:document:arrived:1.9";
            else if (GetType() == typeof(OTPR_As_UncreditedDoc_v1_9))
                namespaceURI = "uz:rwc:document:uncredited:1.9";
            else if (GetType() == typeof(OTPR_As_ForeignDoc_v1_9))
                namespaceURI = "uz:rwc:document::foreign:1.9";
            else if (GetType() == typeof(OTPR_As_EnteredDoc_v1_9))
                namespaceURI = "uz:rwc:document::entered:1.9";
            else if (GetType() == typeof(OTPR_As_ExitedDoc_v1_9))
                namespaceURI = "uz:rwc_document::exited:1.9";

            namespaces.Add("", namespaceURI);

            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = false, Encoding = encoding };
            using (MemoryStream memory_stream = new MemoryStream()) {
                using (XmlWriter writer = XmlWriter.Create(memory_stream, settings)) {
                    Type type = this.GetType();
                    // No default namespace is passed, so element namespaces come from the type's
                    // own XmlRoot and field attributes; the prefix map above only controls how
                    // they are declared.
                    XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(type);
                    serializer.Serialize(writer, this, namespaces);
                    return memory_stream.ToArray();
                }
            }
        }
    }
}

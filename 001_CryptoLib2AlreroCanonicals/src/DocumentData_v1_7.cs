/*
 * Holds the data part of one document in a chain and turns it into compact canonical bytes.
 * QualeNixDoc_v1_7 fills it in one of two ways: with a starting OTPR record, or with the previous
 * document plus a change set. The XmlElement attributes on OTPR and changes pair each concrete
 * subtype with its own namespace. On reading, the element's namespace picks the subtype; on
 * writing, the runtime type picks the namespace. CanonicalSerialize produces the bytes that
 * QualeNixDoc_v1_7.GetCanonicalData returns.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    [XmlRoot("document-data", Namespace = "uz:rwc:document:1.7")]
    public class DocumentData_v1_7
    {
        /// <summary>
        /// Previous document in the chain, filled by AddChange; it stays null on a document that
        /// starts a chain from an OTPR.
        /// </summary>
        [XmlElement(ElementName = "qualenix-doc", Namespace = "uz:rwc:document:1.7")]
        public QualeNixDoc_v1_7 prev_doc = null;

        /// <summary>
        /// XmlSerializer picks the OTPR subclass from the namespace of the OTPR element when
        /// reading, and writes each subclass under its own namespace.
        /// </summary>
        [XmlElement("OTPR", Namespace = "uz:rwc:document:project:1.7", Type = typeof(OTPR_As_ProjectDoc_v1_7))]
        [XmlElement("OTPR", Namespace = "uz:rwc:document:uncredited:1.7", Type = typeof(OTPR_As_UncreditedDoc_v1_7))]
        [XmlElement("OTPR", Namespace = "uz:rwc_document::exited:1.7", Type = typeof(OTPR_As_ExitedDoc_v1_7))]
        [XmlElement("OTPR", Namespace = "uz:rwc:document:accepted:1.7", Type = typeof(OTPR_As_AcceptedDoc_v1_7))]
        [XmlElement("OTPR", Namespace = "uz:rwc:document:resend:1.7", Type = typeof(OTPR_As_ResendDoc_v1_7))]
        [XmlElement("OTPR", Namespace = "uz:rwc:document:reviewed:1.7", Type = typeof(OTPR_As_ReviewedDoc_v1_7))]
        [XmlElement("OTPR", Namespace = "uz:rwc:document:arrived:1.7", Type = typeof(OTPR_As_ArrivedDoc_v1_7))]
        [XmlElement("OTPR", Namespace = "uz:rwc:document::foreign:1.7", Type = typeof(OTPR_As_ForeignDoc_v1_7))]
        [XmlElement("OTPR", Namespace = "uz:rwc:document::entered:1.7", Type = typeof(OTPR_As_EnteredDoc_v1_7))]
        public OTPR_v1_7 OTPR = null;

        /// <summary>
        /// The change set uses the same namespace-to-type mapping, so each change class shares a
        /// namespace with its matching OTPR variant.
        /// </summary>
        [XmlElement("changes", Namespace = "uz:rwc:document::entered:1.7", Type = typeof(EnteredChanges_v1_7))]
        [XmlElement("changes", Namespace = "uz:rwc:document:project:1.7", Type = typeof(ProjectChanges_v1_7))]
        [XmlElement("changes", Namespace = "uz:rwc:document:reviewed:1.7", Type = typeof(ReviewedChanges_v1_7))]
        [XmlElement("changes", Namespace = "uz:rwc_document::exited:1.7", Type = typeof(ExitedChanges_v1_7))]
        [XmlElement("changes", Namespace = "uz:rwc:document:uncredited:1.7", Type = typeof(UncreditChanges_v1_7))]
        [XmlElement("changes", Namespace = "uz:rwc:document::foreign:1.7", Type = typeof(ForeignChanges_v1_7))]
        [XmlElement("changes", Namespace = "uz:rwc:document:accepted:1.7", Type = typeof(AcceptChanges_v1_7))]
        [XmlElement("changes", Namespace = "uz:rwc:document:resend:1.7", Type = typeof(ResendChanges_v1_7))]
        [XmlElement("changes", Namespace = "uz:rwc:document:arrived:1.7", Type = typeof(ArrivedChanges_v1_7))]
        public BaseChange_v1_7 changes = null;

        /// <summary>
        /// UTF-8 without a byte order mark, so the canonical bytes begin directly with the root
        /// element.
        /// </summary>
        private static System.Text.Encoding m_canonical_encoding = new UTF8Encoding(false, false);
        public byte[] CanonicalSerialize()
        {
            XmlSerializerNamespaces xsn = new XmlSerializerNamespaces();
            // Binding the document namespace to the empty prefix makes it the default namespace,
            // so the serializer emits no generated prefix for it.
            xsn.Add("", "uz:rwc:document:1.7");

            XmlWriterSettings settings = new XmlWriterSettings();
            // No indentation and no XML declaration keep the output free of whitespace and header
            // text that would otherwise become part of the canonical bytes.
            settings.Indent = false;
            settings.OmitXmlDeclaration = true;
            settings.Encoding = m_canonical_encoding;

            using (MemoryStream byte_stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(byte_stream, settings))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(this.GetType(), "uz:rwc:document:1.7");
                    xmlSerializer.Serialize(writer, this, xsn);
                    return byte_stream.ToArray();
                }
            }
        }
    }
}

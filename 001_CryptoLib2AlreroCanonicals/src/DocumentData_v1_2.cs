/*
 * Holds the payload of one document step and turns it into bytes with a fixed layout.
 * QualeNixDoc_v1_2 reads the payload as a base OTPR record or, when OTPR is null, as a nested
 * earlier document in prev_doc, together with an optional changes block. For both OTPR and
 * changes, the XML namespace of the element decides which concrete subtype the serializer reads or
 * writes. CanonicalSerialize writes the whole object compactly under the document namespace.
 */
using System.Xml.Serialization;
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2 {
    [XmlRoot(ElementName = "document-data", Namespace = "uz:rwc:document:1.2")]
    public class DocumentData_v1_2 {
        /// <summary>
        /// UTF-8 without a byte-order mark, so the canonical bytes begin directly with markup; with
        /// the second argument false, invalid data is replaced rather than thrown.
        /// </summary>
        static UTF8Encoding m_canonical_encoding = new UTF8Encoding(false, false);

        [XmlElement(ElementName = "qualenix-doc", Namespace = "uz:rwc:document:1.2")]
        public QualeNixDoc_v1_2 prev_doc;

        /// <summary>
        /// Six mappings share the element name OTPR and differ only in namespace. On reading, the
        /// namespace picks the subclass, so an element in uz:rwc:document:accepted:1.2 becomes
        /// OTPR_As_AcceptedDoc_v1_2; on writing, the subclass picks the namespace.
        /// </summary>
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:project:1.2", Type = typeof(OTPR_As_ProjectDoc_v1_2))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:accepted:1.2", Type = typeof(OTPR_As_AcceptedDoc_v1_2))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:arrived:1.2", Type = typeof(OTPR_As_ArrivedDoc_v1_2))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:reviewed:1.2", Type = typeof(OTPR_As_ReviewedDoc_v1_2))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:uncredited:1.2", Type = typeof(OTPR_As_UncreditedDoc_v1_2))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:resend:1.2", Type = typeof(OTPR_As_ResendDoc_v1_2))]
        public OTPR_v1_2 OTPR;

        /// <summary>
        /// The same namespace-driven choice as for OTPR, applied here to the change kind under the
        /// element name changes.
        /// </summary>
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:project:1.2", Type = typeof(ProjectChanges_v1_2))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:accepted:1.2", Type = typeof(AcceptChanges_v1_2))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:arrived:1.2", Type = typeof(ArrivedChanges_v1_2))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:reviewed:1.2", Type = typeof(ReviewedChanges_v1_2))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:uncredited:1.2", Type = typeof(UncreditChanges_v1_2))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:resend:1.2", Type = typeof(ResendChanges_v1_2))]
        public BaseChange_v1_2 changes;

        public byte[] CanonicalSerialize() {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Binds the document namespace to the empty prefix, so it is written as the default
            // namespace rather than with a generated prefix.
            ns.Add("", "uz:rwc:document:1.2");
            XmlWriterSettings settings = new XmlWriterSettings();
            // No indentation and no XML declaration, so whitespace and a prolog add nothing to the
            // bytes beyond the data itself.
            settings.Indent = false;
            settings.OmitXmlDeclaration = true;
            settings.Encoding = m_canonical_encoding;

            using (MemoryStream stream = new MemoryStream())
            using (XmlWriter writer = XmlWriter.Create(stream, settings)) {
                XmlSerializer xml_ser = new XmlSerializer(this.GetType(), "uz:rwc:document:1.2");
                xml_ser.Serialize(writer, this, ns);
                return stream.ToArray();
            }
        }
    }
}

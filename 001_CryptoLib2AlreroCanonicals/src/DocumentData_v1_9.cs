/*
 * Holds the payload of one document in a chain: either a full OTPR record, or a link to the
 * previous document plus a change set. It also turns that payload into the canonical bytes that
 * QualeNixDoc_v1_9.GetCanonicalData returns. XmlSerializer maps all three fields. The OTPR and
 * changes fields each accept one of nine concrete types, and the namespace of the element chooses
 * which type is read or written. CanonicalSerialize writes the object with fixed writer settings,
 * so formatting choices do not vary between calls.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// The root name and namespace match the element declared on QualeNixDoc_v1_9.data, so this
    /// class has one XML shape whether it is serialized alone or nested.
    /// </summary>
    [XmlRoot("document-data", Namespace = "uz:rwc:document:1.9")]
    public class DocumentData_v1_9
    {
        /// <summary>
        /// Set when this document extends an earlier one; QualeNixDoc_v1_9.AddChange fills it with
        /// a copy of the previous document and leaves OTPR null.
        /// </summary>
        [XmlElement(ElementName = "qualenix-doc", Namespace = "uz:rwc:document:1.9")]
        public QualeNixDoc_v1_9 prev_doc;
        
        /// <summary>
        /// Every OTPR subtype uses the same element name under its own namespace, so on reading,
        /// the namespace alone selects the runtime type; a subtype not listed here cannot be
        /// serialized through this field.
        /// </summary>
        [XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document:project:1.9", Type = typeof(OTPR_As_ProjectDoc_v1_9)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document:accepted:1.9", Type = typeof(OTPR_As_AcceptedDoc_v1_9)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document:resend:1.9", Type = typeof(OTPR_As_ResendDoc_v1_9)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document:arrived:1.9", Type = typeof(OTPR_As_ArrivedDoc_v1_9)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document:reviewed:1.9", Type = typeof(OTPR_As_ReviewedDoc_v1_9)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document:uncredited:1.9", Type = typeof(OTPR_As_UncreditedDoc_v1_9)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document::foreign:1.9", Type = typeof(OTPR_As_ForeignDoc_v1_9)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc:document::entered:1.9", Type = typeof(OTPR_As_EnteredDoc_v1_9)),
        XmlElement(
            ElementName = "OTPR", Namespace = "uz:rwc_document::exited:1.9", Type = typeof(OTPR_As_ExitedDoc_v1_9))]
        public OTPR_v1_9 OTPR;
        
        /// <summary>
        /// This uses the same namespace-to-type scheme as OTPR. ApplyChanges later uses the change
        /// type's namespace, through BaseChange_v1_9.GetNamespace, to re-root the rebuilt record.
        /// </summary>
        [XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document:project:1.9", Type = typeof(ProjectChanges_v1_9)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document:accepted:1.9", Type = typeof(AcceptChanges_v1_9)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document:resend:1.9", Type = typeof(ResendChanges_v1_9)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document:arrived:1.9", Type = typeof(ArrivedChanges_v1_9)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document:reviewed:1.9", Type = typeof(ReviewedChanges_v1_9)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document:uncredited:1.9", Type = typeof(UncreditChanges_v1_9)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document::foreign:1.9", Type = typeof(ForeignChanges_v1_9)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc:document::entered:1.9", Type = typeof(EnteredChanges_v1_9)),
        XmlElement(
            ElementName = "changes", Namespace = "uz:rwc_document::exited:1.9", Type = typeof(ExitedChanges_v1_9))]
        public BaseChange_v1_9 changes;
        
        /// <summary>
        /// UTF-8 with no byte order mark and no exception on invalid bytes; one shared instance
        /// serves every call.
        /// </summary>
        private static System.Text.Encoding m_canonical_encoding = new System.Text.UTF8Encoding(false, false);
        
        public byte[] CanonicalSerialize()
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // With an explicit namespace list, elements in the document namespace carry no prefix,
            // and the serializer adds no xsi/xsd declarations of its own.
            ns.Add("", "uz:rwc:document:1.9");

            var stream = new MemoryStream();
            var settings = new XmlWriterSettings();
            settings.Indent = false;
            // There is no indentation and no XML declaration, so only element content goes into
            // the canonical bytes.
            settings.OmitXmlDeclaration = true;
            settings.Encoding = m_canonical_encoding;
            System.Xml.XmlWriter w = System.Xml.XmlWriter.Create(stream, settings);
            XmlSerializer ser = new XmlSerializer(this.GetType(), "uz:rwc:document:1.9");
            ser.Serialize(w, this, ns);
            // Closing the writer flushes its buffered output into the stream; reading the array
            // before this could return incomplete bytes.
            w.Close();
            return stream.ToArray();
        }
    }
}

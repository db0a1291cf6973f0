/*
 * Holds the payload of one document version and turns it into fixed bytes. The OTPR and changes
 * fields each accept one of nine subtypes, all written under the same element name and told apart
 * only by that element's XML namespace. CanonicalSerialize writes the object with no indentation,
 * no XML declaration, no byte order mark and the document namespace as the unprefixed default, so
 * equal content gives equal bytes. QualeNixDoc_v1_6 uses those bytes as its canonical data.
 */
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Security;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    [XmlRoot("document-data", Namespace="uz:rwc:document:1.6")]
    public class DocumentData_v1_6
    {
        [XmlElement(ElementName= "qualenix-doc",Namespace="uz:rwc:document:1.6")]
        public QualeNixDoc_v1_6 prev_doc;
        /// <summary>
        /// On write the serializer picks the namespace from the runtime subtype of the value, and
        /// on read it picks the subtype from the namespace, so each subtype needs its own namespace
        /// for this shared element name.
        /// </summary>
        [XmlElement("OTPR", typeof(OTPR_As_ProjectDoc_v1_6), Namespace = "uz:rwc:document:project:1.6")]
        [XmlElement("OTPR", typeof(OTPR_As_AcceptedDoc_v1_6), Namespace = "uz:rwc:document:accepted:1.6")]
        [XmlElement("OTPR", typeof(OTPR_As_ResendDoc_v1_6), Namespace = "uz:rwc:document:resend:1.6")]
        [XmlElement("OTPR", typeof(OTPR_As_ReviewedDoc_v1_6), Namespace = "uz:rwc:document:reviewed:1.6")]
        [XmlElement("OTPR", typeof(OTPR_As_ArrivedDoc_v1_6), Namespace = "uz:rwc:document:arrived:1.6")]
        [XmlElement("OTPR", typeof(OTPR_As_UncreditedDoc_v1_6), Namespace = "uz:rwc:document:uncredited:1.6")]
        [XmlElement("OTPR", typeof(OTPR_As_ForeignDoc_v1_6), Namespace = "uz:rwc:document::foreign:1.6")]
        [XmlElement("OTPR", typeof(OTPR_As_EnteredDoc_v1_6), Namespace = "uz:rwc:document::entered:1.6")]
        [XmlElement("OTPR", typeof(OTPR_As_ExitedDoc_v1_6), Namespace = "uz:rwc_document::exited:1.6")]
        public OTPR_v1_6 OTPR;
        /// <summary>
        /// Same scheme as OTPR: the change-set subtype is recorded only through the namespace of
        /// the changes element.
        /// </summary>
        [XmlElement("changes", typeof(ProjectChanges_v1_6), Namespace = "uz:rwc:document:project:1.6")]
        [XmlElement("changes", typeof(AcceptChanges_v1_6), Namespace = "uz:rwc:document:accepted:1.6")]
        [XmlElement("changes", typeof(ResendChanges_v1_6), Namespace = "uz:rwc:document:resend:1.6")]
        [XmlElement("changes", typeof(ReviewedChanges_v1_6), Namespace = "uz:rwc:document:reviewed:1.6")]
        [XmlElement("changes", typeof(ArrivedChanges_v1_6), Namespace = "uz:rwc:document:arrived:1.6")]
        [XmlElement("changes", typeof(UncreditChanges_v1_6), Namespace = "uz:rwc:document:uncredited:1.6")]
        [XmlElement("changes", typeof(ForeignChanges_v1_6), Namespace = "uz:rwc:document::foreign:1.6")]
        [XmlElement("changes", typeof(EnteredChanges_v1_6), Namespace = "uz:rwc:document::entered:1.6")]
        [XmlElement("changes", typeof(ExitedChanges_v1_6), Namespace = "uz:rwc_document::exited:1.6")]
        public BaseChange_v1_6 changes;

        /// <summary>
        /// No byte order mark, and no exception on invalid bytes; a BOM at the start would change
        /// the canonical bytes.
        /// </summary>
        private static System.Text.Encoding m_canonical_encoding = new UTF8Encoding(false, false);

        public byte[] CanonicalSerialize()
        {
            var ns = new XmlSerializerNamespaces();
            // Supplying an explicit namespace set maps the document namespace to no prefix and
            // keeps the serializer from adding its default xsi and xsd declarations.
            ns.Add("", "uz:rwc:document:1.6");

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = false;
            settings.OmitXmlDeclaration = true;
            settings.Encoding = m_canonical_encoding;

            using (MemoryStream strm = new MemoryStream())
            using (XmlWriter writer = XmlWriter.Create(strm, settings))
            {
                // GetType() makes the serializer work from the runtime type of this object.
                XmlSerializer ser = new XmlSerializer(GetType(), "uz:rwc:document:1.6");

                ser.Serialize(writer, this, ns);

                return strm.ToArray();
            }
        }
    }
}

/*
 * Holds the XML payload of one document version and turns it into fixed canonical bytes. A payload
 * has either an initial OTPR or a nested earlier version in prev_doc, and may also carry a changes
 * object. For OTPR and changes, the XML namespace on the shared element name decides which
 * subclass is read, and the runtime subclass decides which namespace is written.
 * CanonicalSerialize writes the payload with fixed writer settings, so its output depends only on
 * the field values.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    [XmlRootAttribute("document-data", Namespace = "uz:rwc:document:1.12")]
	public class DocumentData_v1_12 
	{
		/// <summary>
		/// Earlier version of the document; AddChange sets this and leaves OTPR null.
		/// </summary>
		[XmlElement(ElementName = "qualenix-doc", Namespace = "uz:rwc:document:1.12")]
		public QualeNixDoc_v1_12 prev_doc;
		/// <summary>
		/// Each subclass has its own namespace, and the namespace strings must match the XML
		/// exactly, character for character.
		/// </summary>
		[XmlElement("OTPR", Namespace = "uz:rwc:document:project:1.12", Type = typeof(OTPR_As_ProjectDoc_v1_12))]
		[XmlElement("OTPR", Namespace = "uz:rwc:document:accepted:1.12", Type = typeof(OTPR_As_AcceptedDoc_v1_12))]
		[XmlElement("OTPR", Namespace = "uz:rwc:document:resend:1.12", Type = typeof(OTPR_As_ResendDoc_v1_12))]
        [XmlElement("OTPR", Namespace = "uz:rwc:document:reviewed:1.12", Type = typeof(OTPR_As_ReviewedDoc_v1_12))]
        [XmlElement("OTPR", Namespace = "uz:rwc:document:arrived:1.12", Type = typeof(OTPR_As_ArrivedDoc_v1_12))]
        [XmlElement("OTPR", Namespace = "uz:rwc:document:uncredited:1.12", Type = typeof(OTPR_As_UncreditedDoc_v1_12))]
        [XmlElement("OTPR", Namespace = "uz:rwc:document::foreign:1.12", Type = typeof(OTPR_As_ForeignDoc_v1_12))]
        [XmlElement("OTPR", Namespace = "uz:rwc:document::entered:1.12", Type = typeof(OTPR_As_EnteredDoc_v1_12))]
        [XmlElement("OTPR", Namespace = "uz:rwc_document::exited:1.12", Type = typeof(OTPR_As_ExitedDoc_v1_12))]
        public OTPR_v1_12 OTPR;
		/// <summary>
		/// Same mapping as OTPR: for any one namespace, the changes subclass sits beside the OTPR
		/// subclass.
		/// </summary>
		[XmlElement("changes", Namespace = "uz:rwc:document:project:1.12", Type = typeof(ProjectChanges_v1_12))]
		[XmlElement("changes", Namespace = "uz:rwc:document:accepted:1.12", Type = typeof(AcceptChanges_v1_12))]
		[XmlElement("changes", Namespace = "uz:rwc:document:resend:1.12", Type = typeof(ResendChanges_v1_12))]
        [XmlElement("changes", Namespace = "uz:rwc:document:reviewed:1.12", Type = typeof(ReviewedChanges_v1_12))]
        [XmlElement("changes", Namespace = "uz:rwc:document:arrived:1.12", Type = typeof(ArrivedChanges_v1_12))]
        [XmlElement("changes", Namespace = "uz:rwc:document:uncredited:1.12", Type = typeof(UncreditChanges_v1_12))]
        [XmlElement("changes", Namespace = "uz:rwc:document::foreign:1.12", Type = typeof(ForeignChanges_v1_12))]
        [XmlElement("changes", Namespace = "uz:rwc:document::entered:1.12", Type = typeof(EnteredChanges_v1_12))]
        [XmlElement("changes", Namespace = "uz:rwc_document::exited:1.12", Type = typeof(ExitedChanges_v1_12))]        
        public BaseChange_v1_12 changes;
        /// <summary>
        /// UTF-8 with no byte-order mark, so the canonical bytes start directly with the root
        /// element.
        /// </summary>
        private static Encoding m_canonical_encoding = new UTF8Encoding(false, false);

        public byte[] CanonicalSerialize()
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Maps the document namespace to the empty prefix, so elements in it are written
            // unprefixed.
            ns.Add("", "uz:rwc:document:1.12");
            
            // No indentation, no XML declaration and a fixed encoding keep whitespace and header
            // bytes out of the canonical form.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = false;
            settings.OmitXmlDeclaration = true;
            settings.Encoding = m_canonical_encoding;

            using (MemoryStream ms = new MemoryStream())
            using (XmlWriter xw = XmlWriter.Create(ms, settings))
            {
                XmlSerializer ser = XmlParser.GetXmlSerializer(this.GetType(), "uz:rwc:document:1.12");
                ser.Serialize(xw, this, ns);
                return ms.ToArray();
            }
        }
    }
}

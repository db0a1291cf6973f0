/*
 * Holds one version's content and turns it into canonical XML bytes. The content is a full OTPR
 * snapshot and/or a nested previous qualenix-doc, plus an optional set of changes. The OTPR and
 * changes fields are polymorphic. When writing, XmlSerializer picks the element namespace from the
 * runtime subtype; when reading, it picks the subtype from the namespace.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Xml;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
	[XmlRootAttribute("document-data", Namespace="uz:rwc:document:1.4")]
	public class DocumentData_v1_4
	{
		/// <summary>
		/// UTF-8 with no byte-order mark and no exception on invalid input, so the canonical bytes
		/// begin directly with the root element.
		/// </summary>
		private static Encoding m_canonical_encoding = new System.Text.UTF8Encoding(false, false);

		/// <summary>
		/// Every variant uses the element name OTPR, and only the namespace tells the subtype
		/// apart. XmlSerializer refuses to write an OTPR whose runtime type is not in this list.
		/// </summary>
		[XmlElement("OTPR", Namespace = "uz:rwc_document::exited:1.4", Type = typeof(OTPR_As_ExitedDoc_v1_4))]
		[XmlElement("OTPR", Namespace = "uz:rwc:document::foreign:1.4", Type = typeof(OTPR_As_ForeignDoc_v1_4))]
		[XmlElement("OTPR", Namespace = "uz:rwc:document::entered:1.4", Type = typeof(OTPR_As_EnteredDoc_v1_4))]
		[XmlElement("OTPR", Namespace = "uz:rwc:document:uncredited:1.4", Type = typeof(OTPR_As_UncreditedDoc_v1_4))]
		[XmlElement("OTPR", Namespace = "uz:rwc:document:project:1.4", Type = typeof(OTPR_As_ProjectDoc_v1_4))]
		[XmlElement("OTPR", Namespace = "uz:rwc:document:accepted:1.4", Type = typeof(OTPR_As_AcceptedDoc_v1_4))]
		[XmlElement("OTPR", Namespace = "uz:rwc:document:resend:1.4", Type = typeof(OTPR_As_ResendDoc_v1_4))]
		[XmlElement("OTPR", Namespace = "uz:rwc:document:reviewed:1.4", Type = typeof(OTPR_As_ReviewedDoc_v1_4))]
		[XmlElement("OTPR", Namespace = "uz:rwc:document:arrived:1.4", Type = typeof(OTPR_As_ArrivedDoc_v1_4))]
		public OTPR_v1_4 OTPR;

		[XmlElement(ElementName = "qualenix-doc", Namespace = "uz:rwc:document:1.4")]
		public QualeNixDoc_v1_4 prev_doc;

		/// <summary>
		/// Same scheme as OTPR: the namespace of the changes element decides which change subtype
		/// is read back.
		/// </summary>
		[XmlElement("changes", Namespace = "uz:rwc_document::exited:1.4", Type = typeof(ExitedChanges_v1_4))]
		[XmlElement("changes", Namespace = "uz:rwc:document::foreign:1.4", Type = typeof(ForeignChanges_v1_4))]
		[XmlElement("changes", Namespace = "uz:rwc:document::entered:1.4", Type = typeof(EnteredChanges_v1_4))]
		[XmlElement("changes", Namespace = "uz:rwc:document:uncredited:1.4", Type = typeof(UncreditChanges_v1_4))]
		[XmlElement("changes", Namespace = "uz:rwc:document:project:1.4", Type = typeof(ProjectChanges_v1_4))]
		[XmlElement("changes", Namespace = "uz:rwc:document:accepted:1.4", Type = typeof(AcceptChanges_v1_4))]
		[XmlElement("changes", Namespace = "uz:rwc:document:resend:1.4", Type = typeof(ResendChanges_v1_4))]
		[XmlElement("changes", Namespace = "uz:rwc:document:reviewed:1.4", Type = typeof(ReviewedChanges_v1_4))]
		[XmlElement("changes", Namespace = "uz:rwc:document:arrived:1.4", Type = typeof(ArrivedChanges_v1_4))]
		public BaseChange_v1_4 changes;

		/// <summary>
		/// Writes this data in one fixed form: no indentation, no XML declaration, and the document
		/// namespace as the default namespace, so the root element is written without a prefix.
		/// </summary>
		public byte[] CanonicalSerialize()
		{
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "uz:rwc:document:1.4");

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = false;
            settings.OmitXmlDeclaration = true;
            settings.Encoding = m_canonical_encoding;

            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(ms, settings))
                {
                    XmlSerializer serializer = new XmlSerializer(this.GetType(), "uz:rwc:document:1.4");
                    serializer.Serialize(xmlWriter, this, ns);

                    return ms.ToArray();
                }
            }
        }
	}
}

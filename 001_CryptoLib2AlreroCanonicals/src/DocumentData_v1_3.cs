/*
 * Wraps one step of an OTPR document history for XML and produces the canonical bytes that signing
 * works over. The step holds either a full OTPR snapshot or a nested earlier qualenix-doc, plus a
 * change set. The OTPR and changes fields each map one element name to several concrete types, and
 * the element's namespace decides which one is used. CanonicalSerialize writes only this wrapper,
 * with no indentation, no XML declaration and UTF-8 without a byte-order mark.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Text;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
	/// <summary>
	/// Указывает, на наличие раздела data в документа.
	/// Является оболочкой к данным о самом ОТПР (OTPR_v1_3, changes и prev_doc).
	/// </summary>
	[XmlRoot("document-data", Namespace = "uz:rwc:document:1.3")]
	public class DocumentData_v1_3
	{
		// Серебряная пуля - позволяет делать и хранить кумулятивные OTPR_v1_3 в prev_doc
		// Без этого элемента, приходится искать prev_doc, чтобы сформировать <OTPR .../>
		// с которого можно начинать нарастить кумулятивный OTPR_v1_3.
		[XmlElement (ElementName = "qualenix-doc", Namespace = "uz:rwc:document:1.3")]
		public QualeNixDoc_v1_3 prev_doc;

		/// <summary>
		/// Every attribute line uses the element name OTPR, so the namespace alone picks which
		/// OTPR_v1_3 subclass the serializer reads or writes. A new subclass needs its own
		/// attribute line here.
		/// </summary>
		[XmlElement("OTPR", Type = typeof (OTPR_As_ProjectDoc_v1_3),
			Namespace = "uz:rwc:document:project:1.3")]
		[XmlElement("OTPR", Type = typeof (OTPR_As_ReviewedDoc_v1_3),
			Namespace = "uz:rwc:document:reviewed:1.3")]
		[XmlElement("OTPR", Type = typeof (OTPR_As_UncreditedDoc_v1_3),
			Namespace = "uz:rwc:document:uncredited:1.3")]
		[XmlElement("OTPR", Type = typeof (OTPR_As_ForeignDoc_v1_3),
			Namespace = "uz:rwc:document::foreign:1.3")]
		[XmlElement("OTPR", Type = typeof (OTPR_As_AcceptedDoc_v1_3),
			Namespace = "uz:rwc:document:accepted:1.3")]
		[XmlElement("OTPR", Type = typeof (OTPR_As_ResendDoc_v1_3),
			Namespace = "uz:rwc:document:resend:1.3")]
		[XmlElement("OTPR", Type = typeof (OTPR_As_ArrivedDoc_v1_3),
			Namespace = "uz:rwc:document:arrived:1.3")]
		[XmlElement("OTPR", Type = typeof (OTPR_As_ExitedDoc_v1_3),
			Namespace = "uz:rwc_document::exited:1.3")]
		[XmlElement("OTPR", Type = typeof (OTPR_As_EnteredDoc_v1_3),
			Namespace = "uz:rwc:document::entered:1.3")]
		public OTPR_v1_3 OTPR;

		/// <summary>
		/// This uses the same scheme as OTPR: the namespace of the changes element selects the
		/// BaseChange_v1_3 subclass. Each namespace listed here pairs with the OTPR namespace above
		/// for the same kind of operation.
		/// </summary>
		[XmlElement("changes", Type = typeof (ProjectChanges_v1_3),
			Namespace = "uz:rwc:document:project:1.3")]
		[XmlElement("changes", Type = typeof (ReviewedChanges_v1_3), 
			Namespace = "uz:rwc:document:reviewed:1.3")]
		[XmlElement("changes", Type = typeof (UncreditChanges_v1_3),
			Namespace = "uz:rwc:document:uncredited:1.3")]
		[XmlElement("changes", Type = typeof (ForeignChanges_v1_3),
			Namespace = "uz:rwc:document::foreign:1.3")]
		[XmlElement("changes", Type = typeof (AcceptChanges_v1_3),
			Namespace = "uz:rwc:document:accepted:1.3")]
		[XmlElement("changes", Type = typeof (ResendChanges_v1_3),
			Namespace = "uz:rwc:document:resend:1.3")]
		[XmlElement("changes", Type = typeof (ArrivedChanges_v1_3),
			Namespace = "uz:rwc:document:arrived:1.3")]
		[XmlElement("changes", Type = typeof (ExitedChanges_v1_3), 
			Namespace = "uz:rwc_document::exited:1.3")]
		[XmlElement("changes", Type = typeof (EnteredChanges_v1_3), 
			Namespace = "uz:rwc:document::entered:1.3")]
		public BaseChange_v1_3 changes;

		/// <summary>
		/// Canonical формата сериализации для подписывания (без сущностей, но сами теги могут быть экранированы)
		/// </summary>
		public byte[] CanonicalSerialize ()
		{
			// Supplying an explicit namespace map that ties the empty prefix to the document
			// namespace stops XmlSerializer from adding its default xsi and xsd declarations.
			// Those declarations would otherwise become part of the signed bytes.
			XmlSerializerNamespaces ns = new XmlSerializerNamespaces ();
			ns.Add ("", "uz:rwc:document:1.3");

			// Indentation whitespace and an XML declaration would both change the byte stream, so
			// both are switched off.
			XmlWriterSettings write_settings = new XmlWriterSettings ();
			write_settings.Indent = false;
			write_settings.OmitXmlDeclaration = true;
			write_settings.Encoding = m_canonical_encoding;
			using (var stream = new MemoryStream ())
			using (XmlWriter writer = XmlWriter.Create (stream, write_settings))
			{
				// The serializer is built for the runtime type, so a subclass of this wrapper is
				// serialized with its own members as well.
				XmlSerializer serializer = new XmlSerializer (this.GetType (), "uz:rwc:document:1.3");
				serializer.Serialize (writer, this, ns);
				return stream.ToArray ();
			}
		}

		/// <summary>
		/// Encoding is UTF-8 with no byte-order mark. The second false makes invalid characters get
		/// replaced instead of throwing.
		/// </summary>
		private static Encoding m_canonical_encoding = new UTF8Encoding(false, false);
	}
}

/*
 * Serializes an OTPR tag to indented XML with an XML declaration in the given encoding. It picks
 * the default namespace from the concrete type, mapping each of the nine OTPR_As_*Doc types to the
 * namespace of the matching change kind. The action classes use this output to load data into
 * temporary documents and to make deep copies.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
	public abstract class BaseOTPRTag_v1_5
	{
		public byte[] Serialize(Encoding encoding)
		{
			XmlSerializerNamespaces serializerNs = new XmlSerializerNamespaces();
			string XML_NS = "";

			// Matching is by exact type; any other subclass leaves XML_NS empty and is written
			// with the empty prefix bound to no namespace.
			if(this.GetType() == typeof(OTPR_As_AcceptedDoc_v1_5))
			{
				XML_NS = BaseChange_v1_5.ns_accept_changes_v1_5;
			}
			else
			if(this.GetType() == typeof(OTPR_As_ProjectDoc_v1_5))
			{
				XML_NS = BaseChange_v1_5.ns_project_changes_v1_5;
			}
			else
			if(this.GetType() == typeof(OTPR_As_ResendDoc_v1_5))
			{
				XML_NS = BaseChange_v1_5.ns_resend_changes_v1_5;
			}
			else
			if(this.GetType() == typeof(OTPR_As_ReviewedDoc_v1_5))
			{
				XML_NS = BaseChange_v1_5.ns_reviewed_changes_v1_5;
			}
			else
			if(this.GetType() == typeof(OTPR_As_ArrivedDoc_v1_5))
			{
				XML_NS = BaseChange_v1_5.ns_arrived_changes_v1_5;
			}
			else
			if(this.GetType() == typeof(OTPR_As_UncreditedDoc_v1_5))
			{
				XML_NS = BaseChange_v1_5.ns_uncredited_changes_v1_5;
			}
			else
			if(this.GetType() == typeof(OTPR_As_ForeignDoc_v1_5))
			{
				XML_NS = BaseChange_v1_5.ns_foreign_changes_v1_5;
			}
			else
			if(this.GetType() == typeof(OTPR_As_EnteredDoc_v1_5))
			{
				XML_NS = BaseChange_v1_5.ns_entered_changes_v1_5;
			}
			else
			if(this.GetType() == typeof(OTPR_As_ExitedDoc_v1_5))
			{
				XML_NS = BaseChange_v1_5.ns_exited_changes_v1_5;
			}

			serializerNs.Add("", XML_NS);

			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.OmitXmlDeclaration = false;
			settings.Encoding = encoding;

			using (MemoryStream ms = new MemoryStream())
			{
				using (XmlWriter writer = XmlWriter.Create(ms, settings))
				{
					// Unlike the change-set serializer, no default namespace is given to the
					// constructor, so only serializerNs ties the empty prefix to XML_NS.
					XmlSerializer serializer = new XmlSerializer(GetType());
					serializer.Serialize(writer, this, serializerNs);

					return ms.ToArray();
				}
			}
		}
	}
}

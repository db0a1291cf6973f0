/*
 * Base payload class that turns any tag object into indented XML bytes with an XML declaration,
 * plus the CARRIER tag, whose fields are all attributes. Serialize picks a namespace string from
 * the exact runtime type, using the same strings as the change-kind namespaces; any other type,
 * such as OTPR_CARRIER_v1_7, gets an empty string.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using LordaLia.CryptoLib2.Alrero;
using LordaLia.CryptoLib2.Alrero.Canonicals2;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    #region Base Classes Definition

    public abstract class BaseOTPRTag_v1_7
    {
        /// <summary>
        /// The chosen string is mapped to the empty prefix. Unlike BaseChange_v1_7.Serialize, the
        /// serializer here is created without a default namespace.
        /// </summary>
        public byte[] Serialize(System.Text.Encoding encoding)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            string ns1 = "";
            // Exact type comparison: a subclass of a listed type falls through and keeps ns1
            // empty.
            if (this.GetType() == typeof(OTPR_As_AcceptedDoc_v1_7))
                ns1 = "uz:rwc:document:accepted:1.7";
            else if (this.GetType() == typeof(OTPR_As_ProjectDoc_v1_7))
                ns1 = "uz:rwc:document:project:1.7";
            else if (this.GetType() == typeof(OTPR_As_ResendDoc_v1_7))
                ns1 = "uz:rwc:document:resend:1.7";
            else if (this.GetType() == typeof(OTPR_As_ReviewedDoc_v1_7))
                ns1 = "uz:rwc:document:reviewed:1.7";
            else if (this.GetType() == typeof(OTPR_As_ArrivedDoc_v1_7))
                ns1 = "uz:rwc:document:arrived:1.7";
            else if (this.GetType() == typeof(OTPR_As_UncreditedDoc_v1_7))
                ns1 = "uz:rwc:document:uncredited:1.7";
            else if (this.GetType() == typeof(OTPR_As_ForeignDoc_v1_7))
                ns1 = "uz:rwc:document::foreign:1.7";
            else if (this.GetType() == typeof(OTPR_As_EnteredDoc_v1_7))
                ns1 = "uz:rwc:document::entered:1.7";
            else if (this.GetType() == typeof(OTPR_As_ExitedDoc_v1_7))
                ns1 = "uz:rwc_document::exited:1.7";
            ns.Add("", ns1);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = false;
            settings.Encoding = encoding;

            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter w = XmlWriter.Create(ms, settings))
                {
                    XmlSerializer xs = new XmlSerializer(GetType());
                    xs.Serialize(w, this, ns);
                    return ms.ToArray();
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Written as the element CARRIER. Each string field becomes an attribute of the same name, and
    /// XmlSerializer leaves out fields that are null.
    /// </summary>
    [XmlRoot("CARRIER")]
    public class OTPR_CARRIER_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute]
        public String esr_in;
        [XmlAttribute]
        public String esr_name_in;
        [XmlAttribute]
        public String esr_name_out;
        [XmlAttribute]
        public String esr_out;
        [XmlAttribute]
        public String kod;
        [XmlAttribute]
        public String name;
        [XmlAttribute]
        public String sector_num;
        [XmlAttribute]
        public String zd_kod_in;
        [XmlAttribute]
        public String zd_kod_out;
    }
}

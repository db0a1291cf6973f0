/*
 * Holds the payload of a QualeNixDoc_v1_13 and writes it out as fixed-format bytes. A payload
 * either carries a full OTPR state or a link to the previous document, and in both cases may add a
 * changes object that describes edits. XML serialization picks the concrete OTPR and changes
 * subclass from the element's namespace. CanonicalSerialize writes the whole object graph with
 * fixed writer settings, so the output never varies in indentation, declaration or byte-order
 * mark.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    [XmlRoot(ElementName = "document-data", Namespace = "uz:rwc:document:1.13")]
    public class DocumentData_v1_13
    {
        /// <summary>
        /// Earlier document in the chain; QualeNixDoc_v1_13 rebuilds the state from it when OTPR is
        /// null.
        /// </summary>
        [XmlElement(ElementName = "qualenix-doc", Namespace = "uz:rwc:document:1.13")]
        public QualeNixDoc_v1_13 prev_doc;

        /// <summary>
        /// All nine mappings share the element name OTPR, so only the namespace decides which
        /// subclass is created on read and which namespace is written; for example an OTPR element
        /// in uz:rwc:document:project:1.13 becomes OTPR_As_ProjectDoc_v1_13.
        /// </summary>
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:project:1.13", Type = typeof(OTPR_As_ProjectDoc_v1_13))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:resend:1.13", Type = typeof(OTPR_As_ResendDoc_v1_13))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc_document::exited:1.13", Type = typeof(OTPR_As_ExitedDoc_v1_13))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:accepted:1.13", Type = typeof(OTPR_As_AcceptedDoc_v1_13))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:reviewed:1.13", Type = typeof(OTPR_As_ReviewedDoc_v1_13))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:arrived:1.13", Type = typeof(OTPR_As_ArrivedDoc_v1_13))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document:uncredited:1.13", Type = typeof(OTPR_As_UncreditedDoc_v1_13))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document::foreign:1.13", Type = typeof(OTPR_As_ForeignDoc_v1_13))]
        [XmlElement(ElementName = "OTPR", Namespace = "uz:rwc:document::entered:1.13", Type = typeof(OTPR_As_EnteredDoc_v1_13))]
        public OTPR_v1_13 OTPR;

        /// <summary>
        /// Same scheme as OTPR: the namespace of a changes element picks the change subclass, and
        /// each change kind uses the same namespace as its OTPR counterpart above.
        /// </summary>
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document::entered:1.13", Type = typeof(EnteredChanges_v1_13))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:uncredited:1.13", Type = typeof(UncreditChanges_v1_13))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document::foreign:1.13", Type = typeof(ForeignChanges_v1_13))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:resend:1.13", Type = typeof(ResendChanges_v1_13))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc_document::exited:1.13", Type = typeof(ExitedChanges_v1_13))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:arrived:1.13", Type = typeof(ArrivedChanges_v1_13))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:project:1.13", Type = typeof(ProjectChanges_v1_13))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:accepted:1.13", Type = typeof(AcceptChanges_v1_13))]
        [XmlElement(ElementName = "changes", Namespace = "uz:rwc:document:reviewed:1.13", Type = typeof(ReviewedChanges_v1_13))]
        public BaseChange_v1_13 changes;


        /// <summary>
        /// UTF-8 without a byte-order mark, so canonical output never starts with a BOM; invalid
        /// characters are replaced rather than raising an exception.
        /// </summary>
        private static Encoding m_canonical_encoding = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false, throwOnInvalidBytes: false);
        public byte[] CanonicalSerialize()
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Maps the empty prefix to the document namespace, so it is written as the default
            // xmlns instead of a generated prefix.
            ns.Add("", "uz:rwc:document:1.13");

            // No indentation and no XML declaration: either would change the bytes that
            // GetCanonicalData in QualeNixDoc_v1_13 returns.
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = false;
            settings.OmitXmlDeclaration = true;
            settings.Encoding = m_canonical_encoding;



            using (MemoryStream memStream = new MemoryStream())
            using (XmlWriter writer = XmlWriter.Create(memStream, settings))
            {
                {
                    // The serializer comes from XmlParser with this class's namespace as the
                    // default, matching the prefix mapping above.
                    XmlSerializer serializer = XmlParser.GetXmlSerializer(this.GetType(), "uz:rwc:document:1.13");
                    serializer.Serialize(writer, this, ns);                    
                }
                return memStream.ToArray();
            }
        }
    }

}

/*
 * Adds the document body to the inherited state attributes, so one "doc" element carries both the
 * header and the body.
 */
using System.Xml.Serialization;

namespace LordaLia.EDocs.Data
{
    [XmlRoot(ElementName = "doc", Namespace = "uz:rwc:edocs:data:0.1")]
    public class Doc_0_1 : DocState_0_1
    {
        /// <summary>
        /// XmlAnyElement keeps a child element that no property maps, as a raw XmlElement, so any
        /// body format can be carried without a typed model.
        /// </summary>
        [XmlAnyElement]
        public System.Xml.XmlElement DocBody { get; set; }
    }
}

/*
 * Maps a "remark" element: its id is an attribute and its content is the element's text.
 */
using System.Xml.Serialization;

namespace LordaLia.EDocs.Data
{
    [XmlRoot(ElementName = "remark", Namespace = "uz:rwc:edocs:data:0.1")]
    public class Remark_0_1
    {
        [XmlAttribute("id")]
        public string id { get; set; }
        [XmlText]
        public string content { get; set; }
    }
}

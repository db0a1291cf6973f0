/*
 * Maps an "error" element: the code and severity are attributes, and the message is the element's
 * text content.
 */
using System.Xml.Serialization;

namespace LordaLia.EDocs.Data
{
    [XmlRoot(ElementName = "error", Namespace = "uz:rwc:edocs:data:0.1")]
    public class Error_0_1
    {
        [XmlAttribute("code")]
        public int Code { get; set; }
        /// <summary>
        /// An enum attribute, so XmlSerializer writes the member name (for example "Warning")
        /// rather than the number.
        /// </summary>
        [XmlAttribute("severity")]
        public System.Diagnostics.TraceEventType Severity { get; set; }
        [XmlText]
        public string Message { get; set; }
    }
}

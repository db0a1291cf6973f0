/*
 * Carries the common state of a document as four attributes on a "doc_state" root element: id,
 * state, state date and revision. The state date is kept as an unparsed string.
 */
using System.Xml.Serialization;

namespace LordaLia.EDocs.Data
{
    [XmlRoot(ElementName = "doc_state", Namespace = "uz:rwc:edocs:data:0.1")]
    public class DocState_0_1
    {
        [XmlAttribute("id")]
        public string Id { get; set; }
        [XmlAttribute("state")]
        public int State { get; set; }
        [XmlAttribute("state_date")]
        public string StateDate { get; set; }
        /// <summary>
        /// Unsigned 64-bit, so a revision can never be negative.
        /// </summary>
        [XmlAttribute("revision")]
        public ulong Revision { get; set; }
    }
}

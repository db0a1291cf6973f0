/*
 * Maps a forwarded document for XmlSerializer: its nine string fields become XML attributes, and
 * three nested classes become child elements.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_FORWARD_DOC
    {
        [XmlAttribute]
        public string act_adm;
        [XmlAttribute]
        public string act_carrier_code;
        [XmlAttribute]
        public string act_carrier_name;
        [XmlAttribute]
        public string act_date;
        [XmlAttribute]
        public string act_emr;
        [XmlAttribute]
        public string act_num;
        [XmlAttribute]
        public string act_reason;
        [XmlAttribute]
        public string doc_date;
        [XmlAttribute]
        public string doc_num;
        /// <summary>
        /// Each XmlElement field reads one child element of the given name into its class. A null
        /// field writes no element, and a missing element leaves the field null.
        /// </summary>
        [XmlElement("FORWARD_PAY")]
        public CONS_FDOC_FORWARD_PAY FORWARD_PAY;
        [XmlElement("REVIEWED")]
        public CONS_FDOC_REVIEWED REVIEWED;
        [XmlElement("SURPLUS")]
        public CONS_FDOC_SURPLUS SURPLUS;
    }
}

/*
 * Holds one payment record for XmlSerializer, with each public string field read and written as an
 * XML attribute of the same name.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_FDOC_FORWARD_PAY
    {
        [XmlAttribute]
        public string code;
        [XmlAttribute]
        public string currency;
        [XmlAttribute]
        public string doc_date;
        [XmlAttribute]
        public string doc_num;
        [XmlAttribute]
        public string nds;
        [XmlAttribute]
        public string subcode;
        /// <summary>
        /// sum stays text, so no number parsing or rounding happens here.
        /// </summary>
        [XmlAttribute]
        public string sum;
    }
}

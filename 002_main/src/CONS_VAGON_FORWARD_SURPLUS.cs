/*
 * Holds one wagon surplus record for XmlSerializer, with its five string fields mapped to
 * same-named XML attributes.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_VAGON_FORWARD_SURPLUS
    {
        [XmlAttribute]
        public string doc_date;
        [XmlAttribute]
        public string doc_num;
        [XmlAttribute]
        public string surplus_count;
        [XmlAttribute]
        public string surplus_date;
        [XmlAttribute]
        public string surplus_weight;
    }
}

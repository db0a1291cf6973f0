/*
 * Holds one seal record for XmlSerializer, with its five string fields mapped to same-named XML
 * attributes.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_SEAL
    {
        [XmlAttribute]
        public string stn;
        [XmlAttribute]
        public string zpu_id;
        [XmlAttribute]
        public string check_sign;
        [XmlAttribute]
        public string owner_zpu;
        [XmlAttribute]
        public string rw_smgs;
    }
}

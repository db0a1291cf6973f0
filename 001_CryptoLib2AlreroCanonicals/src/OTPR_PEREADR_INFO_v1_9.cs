/*
 * Carries the readdressing details as seven optional string attributes. The distance and the dates
 * are not parsed here, and the class has no emptiness check of its own.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    [XmlRoot("PEREADR_INFO")]
    public class OTPR_PEREADR_INFO_v1_9: BaseOTPRTag_v1_9
    {
        [XmlAttribute]
        public string date_nakaz;

        [XmlAttribute]
        public string date_pereadr;

        [XmlAttribute]
        public string distance;

        [XmlAttribute]
        public string nakaz;

        [XmlAttribute]
        public string nom_perv_doc;

        [XmlAttribute]
        public string ser_perv_doc;

        [XmlAttribute]
        public string type_pay_old;
    }
}

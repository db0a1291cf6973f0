/*
 * One SHTEMPEL entry: a column number, an info text and a number, each held as a string attribute.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    [XmlRoot("SHTEMPEL")]
    public class OTPR_SHTEMPEL_v1_9: BaseOTPRTag_v1_9
    {
        [XmlAttribute]
        public string column_num;

        [XmlAttribute]
        public string info_sht;

        [XmlAttribute]
        public string nom_sht;
    }
}

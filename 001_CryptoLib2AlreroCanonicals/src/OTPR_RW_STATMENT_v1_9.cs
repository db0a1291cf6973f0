/*
 * One RW_STAT entry: a code with a parameter and its param_de variant, all kept as strings.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    [XmlRoot("RW_STAT")]
    public class OTPR_RW_STATMENT_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute]
        public string code;
        [XmlAttribute]
        public string  param;
        [XmlAttribute]
        public string param_de;
    }
}

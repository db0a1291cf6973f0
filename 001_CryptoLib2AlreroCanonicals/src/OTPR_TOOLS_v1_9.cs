/*
 * Holds the TOOLS element's single ves_tools value as a string attribute.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    [XmlRoot("TOOLS")]
    public class OTPR_TOOLS_v1_9: BaseOTPRTag_v1_9
    {
        [XmlAttribute]
        public string ves_tools;
    }
}

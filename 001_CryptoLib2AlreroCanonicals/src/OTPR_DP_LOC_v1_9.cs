/*
 * Holds a language code and a station name for the OTPRDP element, both as plain strings.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    [XmlRoot("OTPRDP_LOC")]
    public class OTPR_DP_LOC_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute]
        public string lang;

        [XmlAttribute]
        public string stn_name_otpr;
    }
}

/*
 * Maps a ROUTE_LOC element holding the name_from and name_to values for one lang.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("ROUTE_LOC")]
    public class OTPR_ROUTE_LOC_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string lang;
        [XmlAttribute] public string name_from;
        [XmlAttribute] public string name_to;
    }
}

/*
 * Maps a PAY_V child of a wagon, with the same code, subcode and sum attributes as PAY_K, kept as
 * text.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("PAY_V")]
    public class OTPR_PAY_V_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string kod;
        [XmlAttribute] public string podkod;
        [XmlAttribute] public string summa;
    }
}

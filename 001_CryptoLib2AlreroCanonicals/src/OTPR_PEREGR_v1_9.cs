/*
 * Maps a PEREGR_V element of six string attributes, which a wagon holds through its single
 * PEREGR_V field.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("PEREGR_V")]
    public class OTPR_PEREGR_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string esr_per;
        [XmlAttribute] public string kol_devices;
        [XmlAttribute] public string kol_pac;
        [XmlAttribute] public string kol_packet;
        [XmlAttribute] public string nom_pereg;
        [XmlAttribute] public string vesg;
    }
}

/*
 * Maps a PROLONGATION element of ten string attributes. The delay start and end dates stay as
 * text, so nothing here checks that one comes before the other.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("PROLONGATION")]
    public class OTPR_PROLONGATION_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string carrier_kod;
        [XmlAttribute] public string carrier_name;
        [XmlAttribute] public string date_end_delay;
        [XmlAttribute] public string date_start_delay;
        [XmlAttribute] public string esr;
        [XmlAttribute] public string esr_name;
        [XmlAttribute] public string reason;
        [XmlAttribute] public string type;
        [XmlAttribute] public string user_reason_name;
        [XmlAttribute] public string zd_kod;
    }
}

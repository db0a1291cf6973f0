/*
 * Maps a REFUSE_EPD element of six string attributes, where act_date stays text and no field is
 * validated or required.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("REFUSE_EPD")]
    public class OTPR_REFUSE_EPD_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string act_date;

        [XmlAttribute] public string act_nom;

        [XmlAttribute] public string esr;

        [XmlAttribute] public string info;

        [XmlAttribute] public string pib;

        [XmlAttribute] public string rang;
    }
}

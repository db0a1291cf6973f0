/*
 * Maps a PAC element of three string attributes and reports whether it holds no values.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("PAC")]
    public class OTPR_PAC_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string kol_pac;
        [XmlAttribute] public string weight_place_br;
        [XmlAttribute] public string weight_place_net;

        /// <summary>
        /// True only when all three are null, and empty strings count as values.
        /// </summary>
        public bool IsEmpty()
        {
            return this.kol_pac == null && this.weight_place_br == null && this.weight_place_net == null;
        }
    }
}

/*
 * Maps a PASS_MARK element of six string attributes and can report when none was set.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("PASS_MARK")]
    public class OTPR_PASS_MARK_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string carrier_kod;
        [XmlAttribute] public string carrier_name;
        [XmlAttribute] public string esr;
        [XmlAttribute] public string esr_name;
        [XmlAttribute] public string pass_date;
        [XmlAttribute] public string zd_kod;

        /// <summary>
        /// True only when all six fields are null. A mark with any attribute present, even a blank
        /// one, is not empty.
        /// </summary>
        public bool IsEmpty()
        {
            return this.esr == null && this.esr_name == null && this.zd_kod == null && this.carrier_kod == null
                   && this.carrier_name == null && this.pass_date == null;
        }
    }
}

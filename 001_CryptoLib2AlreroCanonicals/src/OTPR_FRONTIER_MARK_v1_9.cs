/*
 * Maps a FRONTIER_MARK element of seven string attributes and can tell whether none of them was
 * set.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("FRONTIER_MARK")]
    public class OTPR_FRONTIER_MARK_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string carrier_kod;

        [XmlAttribute] public string carrier_name;

        [XmlAttribute] public string cross_date;

        [XmlAttribute] public string direction;

        [XmlAttribute] public string esr;

        [XmlAttribute] public string esr_name;

        [XmlAttribute] public string zd_kod;

        /// <summary>
        /// True only when all seven fields are null. An empty string counts as set, so a mark read
        /// with esr="" is not empty.
        /// </summary>
        public bool IsEmpty()
        {
            return this.esr == null && this.esr_name == null && this.zd_kod == null && this.carrier_kod == null
                   && this.carrier_name == null && this.cross_date == null && this.direction == null;
        }
    }
}

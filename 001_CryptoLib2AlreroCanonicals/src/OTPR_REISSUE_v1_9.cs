/*
 * Maps a REISSUE_INFO element of three string attributes and reports when none of them is set.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("REISSUE_INFO")]
    public class OTPR_REISSUE_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string date_otpr;

        [XmlAttribute] public string doc_num;

        [XmlAttribute] public string doc_seria;

        /// <summary>
        /// True only when all three are null, and empty strings count as set.
        /// </summary>
        public bool IsEmpty()
        {
            return this.date_otpr == null && this.doc_seria == null && this.doc_num == null;
        }
    }
}

/*
 * Maps a SPEC_COND element of the 1.9 document model as four string attributes; XmlSerializer
 * leaves a null field out of the written element.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    [XmlRoot("SPEC_COND")]
    public class OTPR_SPEC_COND_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string code;
        [XmlAttribute] public string val;
        [XmlAttribute] public string name_metal;
        [XmlAttribute] public string name_val;

        public OTPR_SPEC_COND_v1_9()
        {
        }

        /// <summary>
        /// _name is accepted but stored nowhere; only the other four arguments reach fields, so
        /// name_metal and name_val must be passed separately.
        /// </summary>
        public OTPR_SPEC_COND_v1_9(string _code, string _val, string _name, string _name_metal, string _name_val)
        {
            this.code = _code;
            this.val = _val;
            this.name_metal = _name_metal;
            this.name_val = _name_val;
        }
    }
}

/*
 * Maps a SPEC_COND element of the 1.2 document model as four string attributes. The parameterless
 * constructor serves XmlSerializer. The five-argument constructor sets every field but drops
 * _name, which it accepts and stores nowhere.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2 {
    [System.Xml.Serialization.XmlRootAttribute("SPEC_COND")]
    public class OTPR_SPEC_COND_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string code;
        [System.Xml.Serialization.XmlAttribute] public string val;
        [System.Xml.Serialization.XmlAttribute] public string name_metal;
        [System.Xml.Serialization.XmlAttribute] public string name_val;

        public OTPR_SPEC_COND_v1_2() { }
        public OTPR_SPEC_COND_v1_2(string _code, string _val, string _name, string _name_metal, string _name_val) { code = _code; val = _val; name_metal = _name_metal; name_val = _name_val; }
    }
}

/*
 * Describes one SPEC_COND XML element of version 1.3: XmlSerializer writes each public field as an
 * attribute and needs the parameterless constructor to rebuild the object when reading.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
  [XmlRoot("SPEC_COND")]
  public class OTPR_SPEC_COND_v1_3 : BaseOTPRTag_v1_3
  {
    public OTPR_SPEC_COND_v1_3()
    {
    }

    public OTPR_SPEC_COND_v1_3(string _code, string _val, string _name, string _name_metal, string _name_val)
    {
      code = _code;
      val = _val;
      name_metal = _name_metal;
      name_val = _name_val;
    }

    [XmlAttribute] public string code;
    [XmlAttribute] public string val;
    [XmlAttribute] public string name_metal;
    [XmlAttribute] public string name_val;
  }
}

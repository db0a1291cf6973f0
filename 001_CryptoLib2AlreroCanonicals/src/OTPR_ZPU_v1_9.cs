/*
 * Defines the five string attributes that ZPU_K and ZPU_V share. It has no root name of its own,
 * so it takes the element name set by its parent's list field.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    public class OTPR_ZPU_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string esr_zpu;
        [XmlAttribute] public string nom_zpu;
        [XmlAttribute] public string sobst_zpu;
        [XmlAttribute] public string zd_kod;
        [XmlAttribute] public string zpu;
    }
}

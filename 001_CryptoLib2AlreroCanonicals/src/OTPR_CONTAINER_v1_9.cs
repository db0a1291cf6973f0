/*
 * Maps a CONT element with twelve string attributes and three lists of nested cargo, payment and
 * ZPU_K children. Each list is written as repeated child elements with no wrapper, under the names
 * COLLECT_K, PAY_K and ZPU_K.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot("CONT")]
    public class OTPR_CONTAINER_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string cim_size_type;
        [XmlAttribute] public string gruzp;
        [XmlAttribute] public string info_cont;
        [XmlAttribute] public string kod_adm;
        [XmlAttribute] public string kod_tiporazmer;
        [XmlAttribute] public string nom_cont;
        [XmlAttribute] public string nom_vag;
        [XmlAttribute] public string pr_sobst;
        [XmlAttribute] public string prizn;
        [XmlAttribute] public string sobst_name;
        [XmlAttribute] public string tiporazmer;
        [XmlAttribute] public string ves_tary_arc;

        [XmlElement("COLLECT_K")] public List<OTPR_COLLECT_K_v1_9> CARGOS;

        [XmlElement("PAY_K")] public List<OTPR_PAY_K_v1_9> PAYS;
        
        [XmlElement("ZPU_K")] public List<OTPR_ZPU_K_v1_9> ZPUS;
    }
}

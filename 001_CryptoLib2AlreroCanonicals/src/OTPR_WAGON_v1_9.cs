/*
 * Maps a VAGON element with thirty-one string attributes for one wagon, nested cargo, payment and
 * ZPU_V lists, and single PEREGR_V and TOOLS children. The lists become repeated COLLECT_V, PAY_V
 * and ZPU_V elements with no wrapper, mirroring the container layout that uses the _K variants.
 * Every attribute stays text.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot("VAGON")]
    public class OTPR_WAGON_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string calc_weight;
        [XmlAttribute] public string etsng_old;
        [XmlAttribute] public string gng_old;
        [XmlAttribute] public string gruzp;
        /// <summary>
        /// Held as text like every other field, so no boolean parsing happens during serialization.
        /// </summary>
        [XmlAttribute] public string is_removed;
        [XmlAttribute] public string kod_adm;
        [XmlAttribute] public string kod_firm_owner;
        [XmlAttribute] public string kol_conductor;
        [XmlAttribute] public string kol_os;
        [XmlAttribute] public string name_firm_owner;
        [XmlAttribute] public string negab_do;
        [XmlAttribute] public string negab_rs;
        [XmlAttribute] public string negab_v;
        [XmlAttribute] public string nom_ref;
        [XmlAttribute] public string nomer;
        [XmlAttribute] public string ostat_davl;
        [XmlAttribute] public string pour_off_date;
        [XmlAttribute] public string pr_sobst;
        [XmlAttribute] public string pr_zam;
        [XmlAttribute] public string promoted_by;
        [XmlAttribute] public string remove_weight;
        [XmlAttribute] public string rod_vag;
        [XmlAttribute] public string roller_weight;
        [XmlAttribute] public string sobst_name;
        [XmlAttribute] public string tank_state;
        [XmlAttribute] public string u_tara;
        [XmlAttribute] public string use;
        [XmlAttribute] public string usl_tip;
        [XmlAttribute] public string ves_tary_arc;
        [XmlAttribute] public string ves_tary_checked;
        [XmlAttribute] public string zd_kod;

        [XmlElement("COLLECT_V")] public List<OTPR_COLLECT_V_v1_9> CARGOS;

        [XmlElement("PAY_V")] public List<OTPR_PAY_V_v1_9> PAYS;

        /// <summary>
        /// With no name given, the element is written as PEREGR_V after the field name, which
        /// matches that class's own root name.
        /// </summary>
        [XmlElement] public OTPR_PEREGR_v1_9 PEREGR_V;

        [XmlElement("TOOLS")] public OTPR_TOOLS_v1_9 TOOLS;

        [XmlElement("ZPU_V")] public List<OTPR_ZPU_V_v1_9> ZPUS;
    }
}

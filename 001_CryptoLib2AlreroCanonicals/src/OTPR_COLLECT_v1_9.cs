/*
 * Defines the attribute set that COLLECT_K and COLLECT_V share, since those two classes add only
 * their root element names. Every field is a plain string serialized as an attribute named after
 * the field. Weights, counts and densities therefore stay as text and are never parsed or
 * range-checked here. Fields left null are omitted from the written XML.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;

    /// <summary>
    /// Has no XmlRoot of its own. When nested, it takes the element name from the XmlElement on the
    /// parent's list field: COLLECT_K in containers and COLLECT_V in wagons.
    /// </summary>
    public class OTPR_COLLECT_v1_9 : BaseOTPRTag_v1_9
    {
        [XmlAttribute] public string ballast;
        [XmlAttribute] public string danger;
        [XmlAttribute] public string danger_ak_pr;
        [XmlAttribute] public string danger_ident;
        [XmlAttribute] public string danger_info;
        [XmlAttribute] public string danger_kod;
        [XmlAttribute] public string danger_pack_group;
        [XmlAttribute] public string danger_proper_name;
        [XmlAttribute] public string danger_signs;
        [XmlAttribute] public string danger_sng;
        [XmlAttribute] public string danger_sng_name;
        [XmlAttribute] public string danger_text;
        /// <summary>
        /// Held as text in whatever form the XML carries; nothing here parses it as a date.
        /// </summary>
        [XmlAttribute] public string date_strah_dog;
        [XmlAttribute] public string density;
        [XmlAttribute] public string density20deg;
        [XmlAttribute] public string kod_etsng;
        [XmlAttribute] public string kod_gng;
        [XmlAttribute] public string kol_devices;
        [XmlAttribute] public string kol_pac;
        [XmlAttribute] public string kol_packet;
        [XmlAttribute] public string mark_gr;
        [XmlAttribute] public string metod_gr;
        [XmlAttribute] public string name_etsng;
        [XmlAttribute] public string name_gng;
        [XmlAttribute] public string name_komp;
        [XmlAttribute] public string negab_gr;
        [XmlAttribute] public string nhm_id;
        [XmlAttribute] public string nhm_name;
        [XmlAttribute] public string nhm_name_de;
        [XmlAttribute] public string nom_card;
        [XmlAttribute] public string nom_oon;
        [XmlAttribute] public string nom_polis;
        [XmlAttribute] public string nomer_gr;
        [XmlAttribute] public string p_danger;
        [XmlAttribute] public string pac;
        [XmlAttribute] public string packing_group;
        [XmlAttribute] public string pr_attached_card;
        [XmlAttribute] public string pr_packet;
        [XmlAttribute] public string sing_gr;
        [XmlAttribute] public string sobst_name;
        [XmlAttribute] public string strah_komp;
        [XmlAttribute] public string tank_level;
        [XmlAttribute] public string temp;
        [XmlAttribute] public string vesg;
        [XmlAttribute] public string waterlevel;
        [XmlAttribute] public string weight_place_br_gr;
        [XmlAttribute] public string weight_place_net_gr;
        [XmlAttribute] public string zvvt_num;
    }
}

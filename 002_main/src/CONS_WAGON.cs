/*
 * Describes one wagon of a consignment for XML serialization: its scalar data, all kept as
 * strings, become attributes, while cargo, containers, payments and seals become repeated child
 * elements and the forward document, forward surplus and reload become single children. Numbers,
 * weights and dates are not parsed here, so they round-trip exactly as read and any conversion
 * happens in the code that uses them.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    public class CONS_WAGON
    {
        [XmlAttribute]
        public string act_date;
        [XmlAttribute]
        public string act_num;
        [XmlAttribute]
        public string act_reason;
        [XmlAttribute]
        public string auction_num;
        [XmlAttribute]
        public string axis;
        [XmlAttribute]
        public string calc_weight;
        [XmlAttribute]
        public string carrier_kod;
        [XmlAttribute]
        public string carrier_name;
        [XmlAttribute]
        public string cg_old;
        [XmlAttribute]
        public string change;
        [XmlAttribute]
        public string code_firm_owner;
        [XmlAttribute]
        public string cond_cnt;
        [XmlAttribute]
        public string cut_date;
        [XmlAttribute]
        public string cut_rw_smgs;
        [XmlAttribute]
        public string cut_stn_name;
        [XmlAttribute]
        public string cut_stn_rw;
        [XmlAttribute]
        public string double_oper;
        [XmlAttribute]
        public string edrpou_firm_operator;
        [XmlAttribute]
        public string edrpou_firm_owner;
        [XmlAttribute]
        public string edrpou_firm_renter;
        [XmlAttribute]
        public string eorder_property;
        [XmlAttribute]
        public string esr;
        [XmlAttribute]
        public string excise_date;
        [XmlAttribute]
        public string excise_edrpou;
        [XmlAttribute]
        public string excise_num;
        [XmlAttribute]
        public string gng_old;
        [XmlAttribute]
        public string is_removed;
        [XmlAttribute]
        public string load_num;
        [XmlAttribute]
        public string max_weight;
        [XmlAttribute]
        public string name_firm_operator;
        [XmlAttribute]
        public string name_firm_owner;
        [XmlAttribute]
        public string name_firm_renter;
        [XmlAttribute]
        public string num;
        [XmlAttribute]
        public string opus_num;
        [XmlAttribute]
        public string promoted_by;
        [XmlAttribute]
        public string property;
        [XmlAttribute]
        public string remove_weight;
        [XmlAttribute]
        public string rod;
        [XmlAttribute]
        public string roller_weight;
        [XmlAttribute]
        public string rw_owner;
        [XmlAttribute]
        public string rw_smgs_owner;
        [XmlAttribute]
        public string ser;
        [XmlAttribute]
        public string size_overage_ps;
        [XmlAttribute]
        public string size_overage_tools;
        [XmlAttribute]
        public string tank_release_date;
        [XmlAttribute]
        public string tank_residual_pressure;
        [XmlAttribute]
        public string tank_state;
        [XmlAttribute]
        public string tank_type;
        [XmlAttribute]
        public string tare;
        [XmlAttribute]
        public string tool_weight;
        [XmlAttribute]
        public string u_tare;
        [XmlAttribute]
        public string use_as;
        [XmlAttribute]
        public string wagon_num;
        /// <summary>
        /// XmlElement on a list writes each item as its own CARGO element directly under the wagon,
        /// with no wrapping element; a null list writes nothing.
        /// </summary>
        [XmlElement("CARGO")]
        public List<CONS_CARGO> CARGOS;
        /// <summary>
        /// Same flat layout as CARGOS: one CONTAINER element per list item.
        /// </summary>
        [XmlElement("CONTAINER")]
        public List<CONS_CONTAINER> CONTAINERS;
        /// <summary>
        /// A single optional child; when null, no FORWARD_DOC element is written.
        /// </summary>
        [XmlElement("FORWARD_DOC")]
        public CONS_FORWARD_DOC FORWARD_DOC;
        /// <summary>
        /// Single child element; the XML carries only the name FORWARD_SURPLUS, not the field
        /// type's name, and null writes nothing.
        /// </summary>
        [XmlElement("FORWARD_SURPLUS")]
        public CONS_VAGON_FORWARD_SURPLUS FORWARD_SURPLUS;
        /// <summary>
        /// One PAYMENT element per list item, with no wrapper.
        /// </summary>
        [XmlElement("PAYMENT")]
        public List<CONS_PAYMENT> PAYMENTS;
        /// <summary>
        /// Holds the wagon's reload data as one RELOAD child; null means no element.
        /// </summary>
        [XmlElement("RELOAD")]
        public CONS_RELOAD RELOAD;
        /// <summary>
        /// Written after the other children, since XmlSerializer emits members in declaration
        /// order.
        /// </summary>
        [XmlElement("SEAL")]
        public List<CONS_SEAL> SEALS;
    }
}

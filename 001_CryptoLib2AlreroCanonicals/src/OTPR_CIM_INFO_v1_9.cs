/*
 * Holds the CIM_INFO block as forty-one optional string attributes covering agents, customs
 * station, freight, Incoterms, declared interest, payment, places and transhipment. Each value is
 * kept exactly as the text in the XML and is never parsed, so amounts, currencies and dates remain
 * strings for the caller to interpret. IsEmpty is the one piece of logic. It lets the owner of
 * this block tell whether anything was actually filled in after parsing.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// When this tag sits under OTPR, the element name comes from the parent's
    /// XmlElement("CIM_INFO"). This root name matters only when the type is serialized on its own.
    /// </summary>
    [XmlRoot("CIM_INFO")]
    public class OTPR_CIM_INFO_v1_9 : BaseOTPRTag_v1_9
    {
        /// <summary>
        /// The four numbered arrival agent slots are separate attributes rather than a list. Any of
        /// them may be missing, and a later slot can be set while an earlier one is null.
        /// </summary>
        [XmlAttribute]
        public string arr_agent_code_1;
        [XmlAttribute]
        public string arr_agent_code_2;
        [XmlAttribute]
        public string arr_agent_code_3;
        [XmlAttribute]
        public string arr_agent_code_4;
        [XmlAttribute]
        public string custom_stn_code;
        [XmlAttribute]
        public string custom_stn_name;
        [XmlAttribute]
        public string custom_stn_name_de;
        [XmlAttribute]
        public string cuv;
        /// <summary>
        /// The departure agent slots follow the same numbered pattern as the arrival agents above.
        /// </summary>
        [XmlAttribute]
        public string dep_agent_code_1;
        [XmlAttribute]
        public string dep_agent_code_2;
        [XmlAttribute]
        public string dep_agent_code_3;
        [XmlAttribute]
        public string dep_agent_code_4;
        [XmlAttribute]
        public string extraordinarily;
        [XmlAttribute]
        public string fr_fracht_max;
        [XmlAttribute]
        public string fr_fracht_sum;
        [XmlAttribute]
        public string incoterms_code;
        [XmlAttribute]
        public string incoterms_station;
        [XmlAttribute]
        public string interest_currency;
        [XmlAttribute]
        public string interest_value;
        [XmlAttribute]
        public string nonexpert_system;
        [XmlAttribute]
        public string others_agents;
        [XmlAttribute]
        public string payment;
        /// <summary>
        /// The payment bill date and number are free text as well, so no date format is checked or
        /// enforced here.
        /// </summary>
        [XmlAttribute]
        public string payment_bill_date;
        [XmlAttribute]
        public string payment_bill_num;
        [XmlAttribute]
        public string payment_currency;
        [XmlAttribute]
        public string place_date_from;
        [XmlAttribute]
        public string place_from;
        [XmlAttribute]
        public string place_name_from;
        [XmlAttribute]
        public string place_name_from_de;
        [XmlAttribute]
        public string place_name_to;
        [XmlAttribute]
        public string place_rw_from;
        [XmlAttribute]
        public string place_to;
        [XmlAttribute]
        public string place_transhipment_name;
        [XmlAttribute]
        public string place_transhipment_name_de;
        [XmlAttribute]
        public string place_transhipment_rw;
        [XmlAttribute]
        public string place_transhipment_stn;
        [XmlAttribute]
        public string primary_agent;
        [XmlAttribute]
        public string responsible_person;
        [XmlAttribute]
        public string route_info;
        [XmlAttribute]
        public string sender_note;
        [XmlAttribute]
        public string weight_name_de;

        /// <summary>
        /// Tests all forty-one attributes against null only, so cuv="" alone makes the block
        /// non-empty. This differs from OTPR_DP_v1_9.IsEmpty, which also treats empty strings as
        /// absent.
        /// </summary>
        public bool IsEmpty()
        {
            // Each test is joined with &&, so evaluation stops at the first field that holds any
            // value.
            return arr_agent_code_1 == null && 
                   arr_agent_code_2 == null && 
                   arr_agent_code_3 == null && 
                   arr_agent_code_4 == null && 
                   custom_stn_code == null && 
                   custom_stn_name == null && 
                   custom_stn_name_de == null && 
                   cuv == null && 
                   dep_agent_code_1 == null && 
                   dep_agent_code_2 == null && 
                   dep_agent_code_3 == null && 
                   dep_agent_code_4 == null && 
                   extraordinarily == null && 
                   fr_fracht_sum == null && 
                   fr_fracht_max == null && 
                   incoterms_code == null && 
                   incoterms_station == null && 
                   interest_currency == null && 
                   interest_value == null && 
                   nonexpert_system == null && 
                   others_agents == null && 
                   payment == null && 
                   payment_bill_date == null && 
                   payment_bill_num == null && 
                   payment_currency == null && 
                   place_date_from == null && 
                   place_from == null && 
                   place_name_from == null && 
                   place_name_from_de == null && 
                   place_name_to == null && 
                   place_rw_from == null && 
                   place_to == null && 
                   place_transhipment_name == null && 
                   place_transhipment_name_de == null && 
                   place_transhipment_rw == null && 
                   place_transhipment_stn == null && 
                   primary_agent == null && 
                   responsible_person == null && 
                   route_info == null && 
                   sender_note == null && 
                   weight_name_de == null;
        }
    }
}

/*
 * Carries one flat set of string values, each mapped by XmlSerializer to an XML attribute named
 * exactly like its field. There are no nested elements, methods or validation. Fields whose names
 * suggest dates or amounts, such as payment_bill_date, interest_value or fr_fracht_sum, are plain
 * strings too, so the text is kept exactly as written and any parsing is left to the code that
 * reads it.
 */
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Ralrira.Net
{
    /// <summary>
    /// Unlike the recipient and mark classes, this class has no IsEmpty check, so it cannot report
    /// whether any field was filled.
    /// </summary>
    public class CONS_CIM_INFO
    {
        [XmlAttribute]
        public string arc_code;
        /// <summary>
        /// The four numbered arr_agent_code fields, like the four dep_agent_code fields below, are
        /// separate attributes rather than a list. There is room for at most four codes, and each
        /// slot stays null on its own when its attribute is absent.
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
        /// <summary>
        /// Fields ending in _de are separate attributes from their counterparts without the suffix.
        /// Setting one never fills the other, so both must be set if both should appear.
        /// </summary>
        [XmlAttribute]
        public string custom_stn_name_de;
        [XmlAttribute]
        public string cuv;
        [XmlAttribute]
        public string dep_agent_code_1;
        [XmlAttribute]
        public string dep_agent_code_2;
        [XmlAttribute]
        public string dep_agent_code_3;
        [XmlAttribute]
        public string dep_agent_code_4;
        [XmlAttribute]
        public string export_mark;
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
        /// <summary>
        /// interest_currency and interest_value are independent strings, and nothing here keeps
        /// them in step.
        /// </summary>
        [XmlAttribute]
        public string interest_currency;
        [XmlAttribute]
        public string interest_value;
        [XmlAttribute]
        public string mrn_code;
        [XmlAttribute]
        public string mrn_condition;
        [XmlAttribute]
        public string nonexpert_system;
        [XmlAttribute]
        public string others_agents;
        [XmlAttribute]
        public string payment;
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
        public string place_rw_smgs_from;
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
    }
}

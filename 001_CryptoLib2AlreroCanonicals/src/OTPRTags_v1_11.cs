/*
 * Declares XML-serializable data classes for the v1_11 OTPR tags. Each class derives from
 * BaseOTPRTag_v1_11 and stores its values in public string fields. XmlSerializer maps each field
 * to an attribute of an element, and the element is named by XmlRoot when the object is serialized
 * as the root. OTPR_DP_v1_11 is the only class with child elements: a repeated JOINT list and one
 * OTPRDP_LOC element. Four classes offer IsEmpty, which tests a fixed set of fields; three test
 * for null only, while OTPR_DP_v1_11 also treats zero-length strings as empty. The classes share
 * no state and need no call order, and each declares or implicitly gets the public parameterless
 * constructor XmlSerializer needs.
 */
namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    using System.Xml.Serialization;
    using System.Collections.Generic;
    
    
    /// <summary>
    /// Plain holder of six attributes with no behaviour. A field left null is not written as an
    /// attribute, and an attribute missing from the input leaves its field null after reading.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("REFUSE_EPD")]
    public class OTPR_REFUSE_EPD_v1_11 : BaseOTPRTag_v1_11 {
        /// <summary>
        /// Dates are kept as plain strings, so XmlSerializer writes them exactly as set and applies
        /// no date format, parsing or validation.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string act_date;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string act_nom;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string esr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string info;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string pib;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string rang;
    }
    
    /// <summary>
    /// When serialized as the root object, the element is named SEND_STAT by this attribute rather
    /// than by the class name, so renaming the class does not change the XML.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SEND_STAT")]
    public class OTPR_SENDER_STATMENT_v1_11 : BaseOTPRTag_v1_11 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string param;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string param_de;

        /// <summary>
        /// XmlSerializer needs this constructor to create instances while reading. Because another
        /// constructor is declared, no implicit one exists, so removing it would break
        /// deserialization.
        /// </summary>
        public OTPR_SENDER_STATMENT_v1_11() {
        }
        
        /// <summary>
        /// Sets all three attributes in one call. Passing null for any argument leaves that
        /// attribute out of the serialized element.
        /// </summary>
        public OTPR_SENDER_STATMENT_v1_11(string _code, string _param, string _param_de) {
            this.code = _code;
            this.param = _param;
            this.param_de = _param_de;
        }
    }
    
    /// <summary>
    /// Holds thirteen string attributes, with convenience constructors that fill either two of them
    /// or eight of them.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SENDER_DOC")]
    public class OTPR_SENDER_DOC_v1_11 : BaseOTPRTag_v1_11 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string description;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string doc_date;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string doc_num;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string doc_type;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string doc_type_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f5;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string id;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string kod_zd_use;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string kol;
        
        /// <summary>
        /// Required by XmlSerializer for the same reason as in the SEND_STAT class, since two other
        /// constructors are declared here.
        /// </summary>
        public OTPR_SENDER_DOC_v1_11() {
        }
        
        /// <summary>
        /// Fills only id and description, so the other eleven fields stay null and are omitted on
        /// output. For example, new OTPR_SENDER_DOC_v1_11("7", "x") serializes with just id="7" and
        /// description="x".
        /// </summary>
        public OTPR_SENDER_DOC_v1_11(string _id, string _desc) {
            this.id = _id;
            this.description = _desc;
        }
        
        /// <summary>
        /// Sets every field except f1 through f5, which remain null. The arguments are all strings
        /// taken by position, so swapping two of them (say doc_num and doc_type) compiles and
        /// silently stores each value under the other attribute name.
        /// </summary>
        public OTPR_SENDER_DOC_v1_11(string _id, string _desc, string _doc_date, string _doc_num, string _doc_type, string _doc_type_name, string _kod_zd_use, string _kol) {
            this.id = _id;
            this.description = _desc;
            this.doc_date = _doc_date;
            this.doc_num = _doc_num;
            this.doc_type = _doc_type;
            this.doc_type_name = _doc_type_name;
            this.kod_zd_use = _kod_zd_use;
            this.kol = _kol;
        }
    }
    
    /// <summary>
    /// Two string attributes plus a nested enum type. The enum is not a field, so it adds nothing
    /// to the serialized element.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SCHEMA")]
    public class OTPR_SCHEMA_v1_11 : BaseOTPRTag_v1_11 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string carry_sch;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string pr_sch;
       
        /// <summary>
        /// Members are numbered from 1, so default(KIND_PR_SHC) is 0 and matches no named member.
        /// pr_sch stays a string, and nothing here converts between the two.
        /// </summary>
        public enum KIND_PR_SHC
        {
            MANUAL = 1,
            
            AUMOMATIC = 2,
        }
    }
    
    /// <summary>
    /// Five string attributes with three nested enum types. The enums are only types, so the
    /// serialized TAKS element has exactly the five attributes.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("TAKS")]
    public class OTPR_TAKS_v1_11 : BaseOTPRTag_v1_11 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string coeff_mode;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string coeff_type;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string coeff_value;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string iskl_mode;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string iskl_tar;
 
        /// <summary>
        /// Nothing in the code ties this enum to the string field coeff_mode. Storing a member
        /// there needs an explicit conversion, e.g. ((int)COEFF_MODE.AUTOMATIC).ToString() yields
        /// "2".
        /// </summary>
        public enum COEFF_MODE
        {
            MANUAL = 1,
            
            AUTOMATIC = 2,
        }
        
        /// <summary>
        /// Three members numbered 1 to 3. A cast such as (COEFF_TYPE)4 still compiles and yields an
        /// unnamed value, so the enum enforces no range.
        /// </summary>
        public enum COEFF_TYPE
        {
            
            COEFF_TYPE1_DISCOUNT_BY_OPERATOR = 1,
            
            COEFF_TYPE2_BY_CARGO = 2,
            
            COEFF_TYPE3_UP_DOWN = 3,
        }
        
        /// <summary>
        /// Uses the same 1/2 numbering as COEFF_MODE but is a separate type, so a value of one
        /// converts to the other only through an explicit cast.
        /// </summary>
        public enum ISKL_MODE
        {
            
            MANUAL = 1,
            
            AUTOMATIC = 2,
        }
    }
    
    /// <summary>
    /// Single-attribute tag. A null ves_tools produces an element with no attributes at all.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("TOOLS")]
    public class OTPR_TOOLS_v1_11 : BaseOTPRTag_v1_11 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ves_tools;

        /// <summary>
        /// Declared explicitly, but it behaves the same as the implicit parameterless constructor
        /// XmlSerializer would otherwise use.
        /// </summary>
        public OTPR_TOOLS_v1_11() {
        }
    }
    
    /// <summary>
    /// Has the same three attributes as OTPR_SENDER_STATMENT_v1_11 but is written as RW_STAT. It
    /// has no convenience constructor, so callers assign the fields directly.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("RW_STAT")]
    public class OTPR_RW_STATMENT_v1_11 : BaseOTPRTag_v1_11 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string param;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string param_de;

        public OTPR_RW_STATMENT_v1_11() {
        }
    }
    
    /// <summary>
    /// The widest free-text tag: thirty-five string attributes and an IsEmpty check over most of
    /// them.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("TEXT")]
    public class OTPR_TEXT_v1_11 : BaseOTPRTag_v1_11 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string branch;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string calc_reason;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string carrier_from;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string create_place;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string create_place_de;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_permit;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string doc_grot;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f5;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string loader_fio;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string loader_position;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string marks;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string marks_gr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string mount_chapter;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string mount_para;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name_gr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name_tov;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_dog;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_gr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_permit;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ot_tam;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string outside_payer_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string outside_payer_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string rw_mark;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string rw_note;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string rwc_doc_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sender_note;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sing;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_accum;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_name_accum;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string trans_plan;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string zayava;
        
        /// <summary>
        /// Returns true only when every field named in the expression is null. It checks 28 of the
        /// 35 fields; f1 through f5, outside_payer_code and outside_payer_name are not examined, so
        /// a tag holding only those reports empty. An empty string counts as present: branch = ""
        /// with all others null gives false. A field added to the class is ignored here until it is
        /// added to the expression.
        /// </summary>
        public bool IsEmpty() {
            
            // The && chain stops at the first non-null field, so the order of the terms affects
            // only how far evaluation runs, not the result.
            return
            this.branch == null &&
            this.carrier_from == null &&
            this.create_place == null &&
            this.create_place_de == null &&
            this.date_permit == null &&
            this.doc_grot == null &&
            this.loader_fio == null &&
            this.loader_position == null &&
            this.name_gr == null &&
            this.name_tov == null &&
            this.nom_dog == null &&
            this.nom_gr == null &&
            this.marks == null &&
            this.marks_gr == null &&
            this.mount_para == null &&
            this.mount_chapter == null &&
            this.nom_permit == null &&
            this.rw_mark == null &&
            this.rw_note == null &&
            this.rwc_doc_name == null &&
            this.sender_note == null &&
            this.sing == null &&
            this.stn_accum == null &&
            this.stn_name_accum == null &&
            this.zayava == null && 
            this.ot_tam == null && 
            this.trans_plan == null &&
            this.calc_reason == null;
        }
    }
    
    /// <summary>
    /// Twelve string attributes with no IsEmpty check. Its state is decided only by which fields
    /// are non-null when it is serialized.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("PEREADR_INFO")]
    public class OTPR_PEREADR_INFO_v1_11 : BaseOTPRTag_v1_11 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_nakaz;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_pereadr;

        /// <summary>
        /// Stored as text, so a value such as "12.5" or "" round-trips unchanged, with no numeric
        /// check or conversion.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string distance;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f5;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nakaz;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_perv_doc;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ser_perv_doc;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type_pay_old;
    }
    
    /// <summary>
    /// Seven string attributes plus nested child elements. It is the only class here whose
    /// serialized form contains other tags.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("OTPRDP")]
    public class OTPR_DP_v1_11 : BaseOTPRTag_v1_11 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string admin_otpr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_osn_doc;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ser_osn_doc;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_name_otpr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_otpr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string zd_nazn;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string zd_otpr;

        /// <summary>
        /// XmlElement on a list writes each item as its own JOINT child directly inside OTPRDP,
        /// with no wrapping list element. A null list and an empty list both produce no JOINT
        /// elements, so the two look the same in the output.
        /// </summary>
        [System.Xml.Serialization.XmlElement("JOINT")]
        public List<OTPR_JOINT_v1_11> JOINTS;

        /// <summary>
        /// The name given here, not the XmlRoot on OTPR_DP_LOC_v1_11, decides the tag of the nested
        /// element. A null value leaves the element out.
        /// </summary>
        [System.Xml.Serialization.XmlElement("OTPRDP_LOC")]
        public OTPR_DP_LOC_v1_11 LOCALIZATION;

        /// <summary>
        /// Unlike the other IsEmpty methods, each attribute counts as empty when it is null or has
        /// length zero. For example, admin_otpr = "" with all others null gives true, while
        /// admin_otpr = "A" gives false. JOINTS and LOCALIZATION are not examined, so a tag holding
        /// only joints or a localization still reports empty.
        /// </summary>
        public bool IsEmpty()
        {
            return
                ((admin_otpr == null || admin_otpr.Length == 0) &&
                 (stn_otpr == null || stn_otpr.Length == 0) &&
                 (zd_nazn == null || zd_nazn.Length == 0) &&
                 (zd_otpr == null || zd_otpr.Length == 0) &&
                 (stn_name_otpr == null || stn_name_otpr.Length == 0) &&
                 (nom_osn_doc == null || nom_osn_doc.Length == 0) && 
                 (ser_osn_doc == null || ser_osn_doc.Length == 0));
        }
    }
    
    /// <summary>
    /// Pairs a lang attribute with a station name, and reaches the output only through the
    /// LOCALIZATION field of OTPR_DP_v1_11.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("OTPRDP_LOC")]
    public class OTPR_DP_LOC_v1_11 : BaseOTPRTag_v1_11 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lang;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_name_otpr;
    }
    
    /// <summary>
    /// Fifty-one string attributes, the largest tag here, with a null-only IsEmpty check over most
    /// of them.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("CIM_INFO")]
    public class OTPR_CIM_INFO_v1_11 : BaseOTPRTag_v1_11 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string arc_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string arr_agent_code_1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string arr_agent_code_2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string arr_agent_code_3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string arr_agent_code_4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string custom_stn_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string custom_stn_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string custom_stn_name_de;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string cuv;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dep_agent_code_1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dep_agent_code_2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dep_agent_code_3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dep_agent_code_4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string export_mark;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string extraordinarily;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f5;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string fr_fracht_max;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string fr_fracht_sum;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string incoterms_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string incoterms_station;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string interest_currency;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string interest_value;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string mrn_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string mrn_condition;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nonexpert_system;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string others_agents;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string payment;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string payment_bill_date;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string payment_bill_num;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string payment_currency;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_date_from;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_from;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_name_from;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_name_from_de;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_name_to;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_rw_from;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_rw_smgs_from;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_to;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_transhipment_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_transhipment_name_de;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_transhipment_rw;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_transhipment_stn;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string primary_agent;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string responsible_person;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string route_info;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sender_note;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string weight_name_de;

        /// <summary>
        /// Returns true only when all 41 fields named in the expression are null. The other ten
        /// (arc_code, export_mark, f1 through f5, mrn_code, mrn_condition and place_rw_smgs_from)
        /// are not examined, so a tag with only those set reports empty. A zero-length string
        /// counts as present, and any new field must be added to the expression before it affects
        /// the result.
        /// </summary>
        public bool IsEmpty()
        {
            return
            this.arr_agent_code_1 == null &&
            this.arr_agent_code_2 == null &&
            this.arr_agent_code_3 == null &&
            this.arr_agent_code_4 == null &&
            this.custom_stn_code == null &&
            this.custom_stn_name == null &&
            this.custom_stn_name_de == null &&
            this.cuv == null &&
            this.dep_agent_code_1 == null &&
            this.dep_agent_code_2 == null &&
            this.dep_agent_code_3 == null &&
            this.dep_agent_code_4 == null &&
            this.extraordinarily == null &&
            this.fr_fracht_sum ==null &&
            this.fr_fracht_max == null &&
            this.incoterms_code ==null && 
            this.incoterms_station ==null && 
            this.interest_currency == null && 
            this.interest_value== null &&
            this.nonexpert_system ==null &&
            this.others_agents == null &&
            this.payment == null &&
            this.payment_bill_date == null &&
            this.payment_bill_num == null &&
            this.payment_currency == null &&
            this.place_date_from == null &&
            this.place_from == null &&
            this.place_name_from == null &&
            this.place_name_from_de == null &&
            this.place_name_to == null &&
            this.place_rw_from == null &&
            this.place_to == null &&
            this.place_transhipment_name == null &&
            this.place_transhipment_name_de == null &&
            this.place_transhipment_rw == null &&
            this.place_transhipment_stn == null &&
            this.primary_agent == null &&
            this.responsible_person == null &&
            this.route_info == null &&
            this.sender_note == null && 
            this.weight_name_de==null;
        }
    }
    
    /// <summary>
    /// Eight string attributes with no emptiness check, read and written exactly as stored.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SHTEMPEL")]
    public class OTPR_SHTEMPEL_v1_11 : BaseOTPRTag_v1_11 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string column_num;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f5;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string info_sht;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_sht;
    }
    
    /// <summary>
    /// Written as ACTS when serialized as the root. The element name is set here and does not
    /// follow the singular class name.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("ACTS")]
    public class OTPR_ACT_v1_11 : BaseOTPRTag_v1_11 { 
        /// <summary>
        /// Const fields are static, and XmlSerializer skips static members, so these three values
        /// are never written as attributes and do not change what is read or written.
        /// </summary>
        public const string common_act = "common";
        public const string commercial_act = "commercial";
        public const string GY_23a_act = "GY-23a";

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string admin_akt;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string carrier_kod;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string carrier_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_akt;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_dved;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_k;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_n;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f3;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f4;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string f5;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string kod_prichina;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_akt;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nom_dved;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string oper_date;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string place_de;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string prichina_akt;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string responsible_person;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ser_dved;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_akt;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_name_akt;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string type;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string vagon_nom;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string zd_kod;

        /// <summary>
        /// Explicit parameterless constructor for XmlSerializer, equivalent to the implicit one.
        /// </summary>
        public OTPR_ACT_v1_11() {
        }

        /// <summary>
        /// Null-only check over 25 of the 26 fields, f1 through f5 included. responsible_person is
        /// not among them, so a tag with only that field set returns true. Any other non-null
        /// field, even an empty string, makes the result false.
        /// </summary>
        public bool IsEmpty() {
            return
            this.carrier_kod == null &&
            this.carrier_name == null &&
            this.date_akt == null &&
            this.date_dved == null &&
            this.date_k == null &&
            this.date_n == null &&
            this.admin_akt == null &&
            this.stn_akt == null &&
            this.stn_name_akt == null &&
            this.kod_prichina == null &&
            this.nom_akt == null &&
            this.nom_dved == null &&
            this.oper_date == null &&
            this.place == null &&
            this.place_de == null &&
            this.prichina_akt == null &&
            this.ser_dved == null &&
            this.type == null &&
            this.vagon_nom == null &&
            this.zd_kod==null &&
            this.f1 == null && 
            this.f2 == null && 
            this.f3 == null && 
            this.f4 == null && 
            this.f5 == null ;
        }
    }
}

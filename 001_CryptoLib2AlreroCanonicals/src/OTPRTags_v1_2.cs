/*
 * Maps the XML elements of a shipment record, version 1.2, onto plain classes for
 * System.Xml.Serialization.XmlSerializer. Every value is kept as a string field marked
 * XmlAttribute, and nested elements are fields marked XmlElement. Wagon and container records hold
 * their own lists of cargo, payment and seal records, and the payer and re-address classes nest
 * further child records. A few classes add helpers: IsEmpty checks, HasInput and HasOutput on
 * JOINT, AddPay on PL, and a date setter that normalizes its input. Because the serializer reads
 * and writes these fields directly, a renamed field or element name changes the XML shape unless
 * an explicit name is given in the attribute.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;

using LordaLia.CryptoLib2.Alrero.Canonicals;
using LordaLia.CryptoLib2.Alrero.Canonicals.Net;




namespace LordaLia.CryptoLib2.Alrero.Canonicals2 {
    /// <summary>
    /// The XmlRoot name applies only when a wagon is serialized as the top-level element. When it
    /// is nested in another class, the element name comes from the member that holds it.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("VAGON")]
    public class OTPR_WAGON_v1_2 : BaseOTPRTag_v1_2 {
        /// <summary>
        /// Each string attribute that is left null is omitted from the output when serialized. A
        /// missing attribute in the input leaves its field null.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute] public string calc_weight;
        [System.Xml.Serialization.XmlAttribute] public string etsng_old;
        [System.Xml.Serialization.XmlAttribute] public string gng_old;
        [System.Xml.Serialization.XmlAttribute] public string gruzp;
        [System.Xml.Serialization.XmlAttribute] public string is_removed;
        [System.Xml.Serialization.XmlAttribute] public string kod_adm;
        [System.Xml.Serialization.XmlAttribute] public string kol_conductor;
        [System.Xml.Serialization.XmlAttribute] public string kol_os;

        [System.Xml.Serialization.XmlAttribute] public string negab_do;
        [System.Xml.Serialization.XmlAttribute] public string negab_rs;
        [System.Xml.Serialization.XmlAttribute] public string negab_v;

        [System.Xml.Serialization.XmlAttribute] public string nomer;

        [System.Xml.Serialization.XmlAttribute] public string nom_ref;
        [System.Xml.Serialization.XmlAttribute] public string remove_weight;
        [System.Xml.Serialization.XmlAttribute] public string rod_vag;
        [System.Xml.Serialization.XmlAttribute] public string roller_weight;


        [System.Xml.Serialization.XmlAttribute] public string pr_sobst;
        [System.Xml.Serialization.XmlAttribute] public string pr_zam;
        [System.Xml.Serialization.XmlAttribute] public string sobst_name;
        [System.Xml.Serialization.XmlAttribute] public string use;
        [System.Xml.Serialization.XmlAttribute] public string usl_tip;
        [System.Xml.Serialization.XmlAttribute] public string ves_tary_arc;
        [System.Xml.Serialization.XmlAttribute] public string ves_tary_checked;

        /// <summary>
        /// A flat list with no wrapper element: each COLLECT_V child becomes one item, in document
        /// order. None of the lists here is created by the constructor, so callers must allow for
        /// null.
        /// </summary>
        [XmlElement("COLLECT_V")]
        public List<OTPR_COLLECT_V_v1_2> CARGOS;

        [XmlElement("PAY_V")]
        public List<OTPR_PAY_V_v1_2> PAYS;

        /// <summary>
        /// The XmlElement has no name, so the child element is named after the field, PEREGR_V.
        /// Renaming this field would rename the element.
        /// </summary>
        [XmlElement] public OTPR_PEREGR_v1_2 PEREGR_V;
        [XmlElement("TOOLS")] public OTPR_TOOLS_v1_2 TOOLS;

        [XmlElement("ZPU_V")]
        public List<OTPR_ZPU_V_v1_2> ZPUS;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while
        /// reading.
        /// </summary>
        public OTPR_WAGON_v1_2() { }

    }

    /// <summary>
    /// Mirrors the wagon layout for containers. Its child lists use the _K element names and the _K
    /// record classes, so wagon and container records never share an element name.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("CONT")]
    public class OTPR_CONTAINER_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string cim_size_type;
        [System.Xml.Serialization.XmlAttribute] public string gruzp;
        [System.Xml.Serialization.XmlAttribute] public string info_cont;
        [System.Xml.Serialization.XmlAttribute] public string kod_adm;
        [System.Xml.Serialization.XmlAttribute] public string kod_tiporazmer;
        [System.Xml.Serialization.XmlAttribute] public string nom_cont;
        [System.Xml.Serialization.XmlAttribute] public string nom_vag;
        [System.Xml.Serialization.XmlAttribute] public string pr_sobst;
        [System.Xml.Serialization.XmlAttribute] public string prizn;
        [System.Xml.Serialization.XmlAttribute] public string sobst_name;
        [System.Xml.Serialization.XmlAttribute] public string tiporazmer;
        [System.Xml.Serialization.XmlAttribute] public string ves_tary_arc;

        /// <summary>
        /// Only COLLECT_K children are read into this list. COLLECT_V children inside a CONT
        /// element do not match this member and are not read into it.
        /// </summary>
        [XmlElement("COLLECT_K")]
        public List<OTPR_COLLECT_K_v1_2> CARGOS;

        [XmlElement("PAY_K")]
        public List<OTPR_PAY_K_v1_2> PAYS;

        [XmlElement("ZPU_K")]
        public List<OTPR_ZPU_K_v1_2> ZPUS;

        /// <summary>
        /// Kept for XmlSerializer, which creates the object before filling its fields.
        /// </summary>
        public OTPR_CONTAINER_v1_2() { }
    }


    /// <summary>
    /// Shared attribute set for cargo records. It has no root name of its own, because the element
    /// name is given by the COLLECT_K and COLLECT_V subclasses and by the XmlElement names on the
    /// lists that hold them.
    /// </summary>
    public class OTPR_COLLECT_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string danger;
        [System.Xml.Serialization.XmlAttribute] public string date_strah_dog;
        [System.Xml.Serialization.XmlAttribute] public string kod_etsng;
        [System.Xml.Serialization.XmlAttribute] public string kod_gng;
        [System.Xml.Serialization.XmlAttribute] public string kol_pac;
        [System.Xml.Serialization.XmlAttribute] public string name_etsng;
        [System.Xml.Serialization.XmlAttribute] public string name_gng;
        [System.Xml.Serialization.XmlAttribute] public string name_komp;
        [System.Xml.Serialization.XmlAttribute] public string nhm_id;
        [System.Xml.Serialization.XmlAttribute] public string nom_card;
        [System.Xml.Serialization.XmlAttribute] public string nom_oon;
        [System.Xml.Serialization.XmlAttribute] public string nom_polis;
        [System.Xml.Serialization.XmlAttribute] public string p_danger;
        [System.Xml.Serialization.XmlAttribute] public string pac;
        [System.Xml.Serialization.XmlAttribute] public string sobst_name;
        [System.Xml.Serialization.XmlAttribute] public string strah_komp;
        [System.Xml.Serialization.XmlAttribute] public string vesg;
    }

    /// <summary>
    /// Adds nothing but the root name, so container and wagon cargo records can be told apart by
    /// type while carrying the same attributes.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("COLLECT_K")]
    public class OTPR_COLLECT_K_v1_2 : OTPR_COLLECT_v1_2 { }

    [System.Xml.Serialization.XmlRootAttribute("COLLECT_V")]
    public class OTPR_COLLECT_V_v1_2 : OTPR_COLLECT_v1_2 { }

    /// <summary>
    /// Holds a code with two parameter strings. Its field layout matches SEND_STAT and RW_STAT.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("COM_COND")]
    public class OTPR_COMMERCIAL_CONDITION_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string code;
        [System.Xml.Serialization.XmlAttribute] public string param;
        [System.Xml.Serialization.XmlAttribute] public string param_de;

        /// <summary>
        /// The explicit three-argument constructor would otherwise remove the default one, which
        /// XmlSerializer requires.
        /// </summary>
        public OTPR_COMMERCIAL_CONDITION_v1_2() { }
        public OTPR_COMMERCIAL_CONDITION_v1_2(
            string _code, string _param, string _param_de
        ) {
            code = _code; param = _param; param_de = _param_de;
        }
    }

    /// <summary>
    /// Holds only attributes and has no constructor or helper, so the compiler supplies the
    /// parameterless constructor the serializer uses.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("FROM_TO_LOC")]
    public class OTPR_FROM_TO_LOC_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string lang;
        [System.Xml.Serialization.XmlAttribute] public string name_from;
        [System.Xml.Serialization.XmlAttribute] public string name_to;
    }

    /// <summary>
    /// Holds one entry point and one exit point, each as a code plus a name, with an optional
    /// JOINT_LOC child for localized names.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("JOINT")]
    public class OTPR_JOINT_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string esr_in;
        [System.Xml.Serialization.XmlAttribute] public string esr_name_in;
        [System.Xml.Serialization.XmlAttribute] public string esr_name_out;
        [System.Xml.Serialization.XmlAttribute] public string esr_out;
        /// <summary>
        /// The field name differs from the XML attribute name: the XML uses kod_ad_p, and code uses
        /// kod_adp. Both sides must keep the explicit name to stay compatible.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("kod_ad_p")] public string kod_adp;

        /// <summary>
        /// Named explicitly as JOINT_LOC, so the field name LOCALIZATION never appears in the XML.
        /// </summary>
        [System.Xml.Serialization.XmlElement("JOINT_LOC")]
        public OTPR_JOINT_LOC_v1_2 LOCALIZATION;

        /// <summary>
        /// Only null counts as absent. An empty string still counts as present, so an attribute
        /// written as esr_in="" makes this return true.
        /// </summary>
        public bool HasInput() { return esr_in != null || esr_name_in != null; }
        /// <summary>
        /// Same rule as HasInput, applied to the outgoing pair: either field being non-null is
        /// enough.
        /// </summary>
        public bool HasOutput() { return esr_out != null || esr_name_out != null; }
    }

    [System.Xml.Serialization.XmlRootAttribute("JOINT_LOC")]
    public class OTPR_JOINT_LOC_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string esr_name_in;
        [System.Xml.Serialization.XmlAttribute] public string esr_name_out;
        [System.Xml.Serialization.XmlAttribute] public string lang;
    }

    /// <summary>
    /// Has three optional attributes and an IsEmpty check over them.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("PAC")]
    public class OTPR_PAC_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string kol_pac;

        [System.Xml.Serialization.XmlAttribute] public string weight_place_br;
        [System.Xml.Serialization.XmlAttribute] public string weight_place_net;

        /// <summary>
        /// True only when all three fields are null. An empty string in any of them makes it false,
        /// unlike the null-or-empty checks in PEREADR_OLD and OTPRDP.
        /// </summary>
        public bool IsEmpty() {
            return kol_pac == null && weight_place_br == null && weight_place_net == null;
        }
    }

    /// <summary>
    /// Container payment line, with the same three fields as PAY_V but as a separate class. This
    /// keeps the two element names on distinct types.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("PAY_K")]
    public class OTPR_PAY_K_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string kod;
        [System.Xml.Serialization.XmlAttribute] public string podkod;
        [System.Xml.Serialization.XmlAttribute] public string summa;
    }

    /// <summary>
    /// Wagon payment line. It is read from PAY_V children of VAGON through the PAYS list.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("PAY_V")]
    public class OTPR_PAY_V_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string kod;
        [System.Xml.Serialization.XmlAttribute] public string podkod;
        [System.Xml.Serialization.XmlAttribute] public string summa;
    }

    /// <summary>
    /// A single optional child of the wagon rather than a list, so a second PEREGR_V element has
    /// only one field to land in.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("PEREGR_V")]
    public class OTPR_PEREGR_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string esr_per;
        [System.Xml.Serialization.XmlAttribute] public string nom_pereg;
        [System.Xml.Serialization.XmlAttribute] public string vesg;
    }

    /// <summary>
    /// Shared seal attributes. As with the cargo records, the element name comes from the
    /// subclasses and the list members that hold them.
    /// </summary>
    public class OTPR_ZPU_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string esr_zpu;
        [System.Xml.Serialization.XmlAttribute] public string nom_zpu;
        [System.Xml.Serialization.XmlAttribute] public string sobst_zpu;
        [System.Xml.Serialization.XmlAttribute] public string zpu;
    }

    /// <summary>
    /// Root name only. Container lists collect these from ZPU_K children.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("ZPU_K")]
    public class OTPR_ZPU_K_v1_2 : OTPR_ZPU_v1_2 { }

    [System.Xml.Serialization.XmlRootAttribute("ZPU_V")]
    public class OTPR_ZPU_V_v1_2 : OTPR_ZPU_v1_2 { }

    /// <summary>
    /// Payer record with bank and contact attributes, localized variants in PL_LOC children, and
    /// its own PAY children.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("PL")]
    public class OTPR_PL_v1_2 : BaseOTPRTag_v1_2 {
        /// <summary>
        /// Numbered 0 to 2. The serializer does not link this enum to the string field type below,
        /// so the attribute text is stored exactly as read.
        /// </summary>
        public enum TYPE {
            DEPARTURE_PAYER = 0,
            ARRIVAL_PAYER,
            TRANSIT_PAYER
        }

        [System.Xml.Serialization.XmlAttribute] public string account;
        [System.Xml.Serialization.XmlAttribute] public string adress;
        [System.Xml.Serialization.XmlAttribute] public string bank;
        [System.Xml.Serialization.XmlAttribute] public string city;
        [System.Xml.Serialization.XmlAttribute] public string email;
        [System.Xml.Serialization.XmlAttribute] public string fax;
        [System.Xml.Serialization.XmlAttribute] public string kod_adm;
        [System.Xml.Serialization.XmlAttribute] public string kod_plat;
        [System.Xml.Serialization.XmlAttribute] public string mfo;
        [System.Xml.Serialization.XmlAttribute] public string name_plat;
        [System.Xml.Serialization.XmlAttribute] public string okpo;
        [System.Xml.Serialization.XmlAttribute] public string podkod_exp;
        [System.Xml.Serialization.XmlAttribute] public string type;
        /// <summary>
        /// Repeated PL_LOC children, one per entry. The list is null until the serializer or caller
        /// assigns it.
        /// </summary>
        [System.Xml.Serialization.XmlElement("PL_LOC")]
        public List<OTPR_PL_LOC_v1_2> LOCALIZATION;

        [System.Xml.Serialization.XmlElement("PAY")]
        public List<OTPR_PAY_v1_2> PAYS;

        /// <summary>
        /// Appends one payment and creates the list on first use. A null argument is ignored and
        /// does not create the list. For example, on a fresh PL, AddPay(a) makes PAYS a one-item
        /// list, and AddPay(null) then leaves it at one item.
        /// </summary>
        public void AddPay(OTPR_PAY_v1_2 pay) {
            if (pay == null)
                return;

            // Creating the list lazily keeps an object with no payments at PAYS == null, so no PAY
            // children are written for it.
            if (PAYS == null)
                PAYS = new List<OTPR_PAY_v1_2>();

            PAYS.Add(pay);
        }
    }

    /// <summary>
    /// Localized name and address of a payer, tagged with lang. It can carry its own PAY children,
    /// separate from the PL-level list.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("PL_LOC")]
    public class OTPR_PL_LOC_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string adress;
        [System.Xml.Serialization.XmlAttribute] public string lang;
        [System.Xml.Serialization.XmlAttribute] public string name;
        [System.Xml.Serialization.XmlElement("PAY")]
        public List<OTPR_PAY_v1_2> PAYS;
    }

    /// <summary>
    /// Single payment line, used under both PL and PL_LOC. Besides the constructors, init can set
    /// the code and subcode later, and the class is declared to implement ITagPayInitializer.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("PAY")]
    public class OTPR_PAY_v1_2 : BaseOTPRTag_v1_2, ITagPayInitializer {

        /// <summary>
        /// Numbered MANUAL = 0 and AUTOMATIC = 1. The pr_avt field stays a string, so any mapping
        /// to these values happens outside the serializer.
        /// </summary>
        public enum PR_AVT {
            MANUAL = 0,
            AUTOMATIC
        }

        /// <summary>
        /// Four values numbered 0 to 3. The type field is a string and is not checked against them
        /// here.
        /// </summary>
        public enum TYPE {
            WITHOUT_NDS = 0,
            WITH_NDS,
            NDS_FOR_PAYMENT,
            TOTAL_NDS
        }

        [System.Xml.Serialization.XmlAttribute] public string kod;
        [System.Xml.Serialization.XmlAttribute] public string nds;
        [System.Xml.Serialization.XmlAttribute] public string nom_doc;
        [System.Xml.Serialization.XmlAttribute] public string podkod;
        [System.Xml.Serialization.XmlAttribute] public string pr_avt;
        [System.Xml.Serialization.XmlAttribute] public string ser_doc;
        [System.Xml.Serialization.XmlAttribute] public string summa;
        [System.Xml.Serialization.XmlAttribute] public string type;

        public OTPR_PAY_v1_2() {}
        /// <summary>
        /// Sets only kod and podkod. Every other attribute stays null and is omitted when written.
        /// </summary>
        public OTPR_PAY_v1_2(string _kod, string _podkod) { kod = _kod; podkod = _podkod; }

        /// <summary>
        /// Same effect as the two-argument constructor, applied to an existing instance. It
        /// overwrites kod and podkod and leaves the other fields as they were.
        /// </summary>
        public void init(string _code, string _subcode) { kod = _code; podkod = _subcode; }

    }

    /// <summary>
    /// Same three fields as COM_COND and RW_STAT, under the SEND_STAT element name.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SEND_STAT")]
    public class OTPR_SENDER_STATMENT_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string code;
        [System.Xml.Serialization.XmlAttribute] public string param;
        [System.Xml.Serialization.XmlAttribute] public string param_de;

        public OTPR_SENDER_STATMENT_v1_2() { }
        public OTPR_SENDER_STATMENT_v1_2(
            string _code, string _param, string _param_de
        ){
            code = _code; param = _param; param_de = _param_de;
        }
    }

    /// <summary>
    /// A pair of id and description. The two-argument constructor is for building instances in
    /// code, and the empty one is for the serializer.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SENDER_DOC")]
    public class OTPR_SENDER_DOC_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string id;
        [System.Xml.Serialization.XmlAttribute] public string description;

        public OTPR_SENDER_DOC_v1_2() { }
        public OTPR_SENDER_DOC_v1_2(string _id, string _desc) { id = _id; description = _desc; }
    }

    /// <summary>
    /// Holds two string attributes. The enum below starts at 1, not 0, which matters if pr_sch text
    /// is ever parsed into it.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SCHEMA")]
    public class OTPR_SCHEMA_v1_2 : BaseOTPRTag_v1_2 {

        /// <summary>
        /// The member spelling AUMOMATIC is what any code using this enum must reference.
        /// </summary>
        public enum KIND_PR_SHC {
            MANUAL = 1,
            AUMOMATIC = 2
        }

        [System.Xml.Serialization.XmlAttribute] public string carry_sch;
        [System.Xml.Serialization.XmlAttribute] public string pr_sch;
    }

    /// <summary>
    /// The three enums are numbered from 1, and each matches one string field below, but nothing
    /// here converts between them.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("TAKS")]
    public class OTPR_TAKS_v1_2 : BaseOTPRTag_v1_2 {
        public enum COEFF_MODE {
            MANUAL = 1,
            AUTOMATIC = 2
        }

        public enum COEFF_TYPE {
            COEFF_TYPE1_DISCOUNT_BY_OPERATOR = 1,
            COEFF_TYPE2_BY_CARGO = 2,
            COEFF_TYPE3_UP_DOWN = 3
        }

        public enum ISKL_MODE {
            MANUAL = 1,
            AUTOMATIC = 2
        }

        /// <summary>
        /// Five attributes stored as raw text. For example, coeff_value is not parsed as a number
        /// here.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute] public string coeff_mode;
        [System.Xml.Serialization.XmlAttribute] public string coeff_type;
        [System.Xml.Serialization.XmlAttribute] public string coeff_value;
        [System.Xml.Serialization.XmlAttribute] public string iskl_mode;
        [System.Xml.Serialization.XmlAttribute] public string iskl_tar;
    }

    /// <summary>
    /// Holds a single attribute. It is referenced from the wagon's TOOLS element.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("TOOLS")]
    public class OTPR_TOOLS_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string ves_tools;
    }

    /// <summary>
    /// The one class here whose attribute goes through a property with custom logic rather than a
    /// plain field.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("PEREADR_OLD")]
    public class OTPR_PEREADR_OLD_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute]
        public string admin_nazn_real_old;

        /// <summary>
        /// Backing field for date_pa. The serializer reads and writes the property, not this
        /// private field.
        /// </summary>
        string m_date_pa = null;
        [System.Xml.Serialization.XmlAttribute]
        public string date_pa {
            get { return m_date_pa; }
            // Every assignment, including the one the serializer makes while reading, stores the
            // result of FormatCorrection.FormatDateTime rather than the raw text. Reading and
            // writing the same XML can therefore change this attribute's value.
            set {
                m_date_pa=FormatCorrection.FormatDateTime(value);
            }
        }

        [System.Xml.Serialization.XmlAttribute] public string esr_nazn_old;
        [System.Xml.Serialization.XmlAttribute] public string esr_nazn_real_old;
        [System.Xml.Serialization.XmlAttribute] public string esr_pa;
        [System.Xml.Serialization.XmlAttribute] public string name_nazn_real_old;

        /// <summary>
        /// Treats null and "" alike, and checks only esr_pa, esr_nazn_old and esr_nazn_real_old. A
        /// record with only date_pa or a name set still counts as empty.
        /// </summary>
        public bool IsEmpty() {
            return
                (esr_pa == null || esr_pa.Length == 0) &&
                (esr_nazn_old == null || esr_nazn_old.Length == 0) &&
                (esr_nazn_real_old == null || esr_nazn_real_old.Length == 0);
        }
    }

    /// <summary>
    /// Same three-field layout as SEND_STAT and COM_COND, without constructors, so only the
    /// parameterless default exists.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("RW_STAT")]
    public class OTPR_RW_STATMENT_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string code;
        [System.Xml.Serialization.XmlAttribute] public string param;
        [System.Xml.Serialization.XmlAttribute] public string param_de;
    }

    /// <summary>
    /// Many free-text attributes, all optional. IsEmpty below decides whether the element carries
    /// anything.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("TEXT")]
    public class OTPR_TEXT_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string branch;
        [System.Xml.Serialization.XmlAttribute] public string calc_reason;
        
        [System.Xml.Serialization.XmlAttribute] public string carrier_from;
        [System.Xml.Serialization.XmlAttribute] public string create_place;
        [System.Xml.Serialization.XmlAttribute] public string create_place_de;
        [System.Xml.Serialization.XmlAttribute] public string date_permit;
        [System.Xml.Serialization.XmlAttribute] public string doc_grot;
        [System.Xml.Serialization.XmlAttribute] public string loader_fio;
        [System.Xml.Serialization.XmlAttribute] public string loader_position;
        [System.Xml.Serialization.XmlAttribute] public string name_esr_otpr_real;
        [System.Xml.Serialization.XmlAttribute] public string name_gr;
        [System.Xml.Serialization.XmlAttribute] public string name_tov;
        [System.Xml.Serialization.XmlAttribute] public string nom_dog;
        [System.Xml.Serialization.XmlAttribute] public string nom_dog_sender_rw;
        [System.Xml.Serialization.XmlAttribute] public string nom_gr;
        [System.Xml.Serialization.XmlAttribute] public string marks;
        [System.Xml.Serialization.XmlAttribute] public string marks_gr;
        [System.Xml.Serialization.XmlAttribute] public string mount_para;
        [System.Xml.Serialization.XmlAttribute] public string mount_chapter;
        [System.Xml.Serialization.XmlAttribute] public string nom_permit;
        [System.Xml.Serialization.XmlAttribute] public string ot_tam;
        [System.Xml.Serialization.XmlAttribute] public string rw_mark;
        [System.Xml.Serialization.XmlAttribute] public string rw_note;
        [System.Xml.Serialization.XmlAttribute] public string rwc_doc_name;
        [System.Xml.Serialization.XmlAttribute] public string sender_note;
        [System.Xml.Serialization.XmlAttribute] public string sing;
        [System.Xml.Serialization.XmlAttribute] public string zayava;

        /// <summary>
        /// Returns true only when each field it lists is null. It is a null check, not an
        /// empty-string check, so any field set to "" makes it false.
        /// </summary>
        public bool IsEmpty() {
            return
                branch == null && carrier_from == null && create_place == null && create_place_de == null &&
                date_permit == null && doc_grot == null && loader_fio == null && loader_position == null &&
                name_esr_otpr_real == null && name_gr == null && name_tov == null && nom_dog == null && nom_gr == null &&
                marks == null && marks_gr == null && mount_para == null && mount_chapter == null &&
                nom_permit == null && rw_mark == null && rw_note == null &&
                rwc_doc_name == null && sender_note == null && sing == null && zayava == null && 
                ot_tam == null && calc_reason == null;
        }
    }

    /// <summary>
    /// Common station attributes. It has no root name, because the subclasses and the members that
    /// hold them supply STN_OTPR and STN_NAZN.
    /// </summary>
    public class OTPR_READR_STN_v1_2 : BaseOTPRTag_v1_2 {

        [System.Xml.Serialization.XmlAttribute] public string adm;
        [System.Xml.Serialization.XmlAttribute] public string esr;
        [System.Xml.Serialization.XmlAttribute] public string name;
    }


    /// <summary>
    /// Root name only. Inside READR_INFO the element is named by the STN_OTPR field instead.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("STN_OTPR")]
    public class OTPR_READR_STN_OTPR_v1_2 : OTPR_READR_STN_v1_2 { }

    [System.Xml.Serialization.XmlRootAttribute("STN_NAZN")]
    public class OTPR_READR_STN_NAZN_v1_2 : OTPR_READR_STN_v1_2 { }

    /// <summary>
    /// Client record of a re-address entry, with four plain string attributes.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("READR_CLIENT")]
    public class OTPR_READR_CLIENT_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string address;
        [System.Xml.Serialization.XmlAttribute] public string kod;
        [System.Xml.Serialization.XmlAttribute] public string name;
        [System.Xml.Serialization.XmlAttribute] public string okpo;
    }

    /// <summary>
    /// Groups the re-address attributes with optional station and client children. Its date_pa is a
    /// plain field, so unlike PEREADR_OLD its value is stored exactly as read.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("READR_INFO")]
    public class OTPR_READR_INFO_v1_2 : BaseOTPRTag_v1_2 {
        
        [XmlAttribute]
        public string data_nakaz;
        [XmlAttribute]
        public string date_pa;
        [XmlAttribute]
        public string distance;
        [XmlAttribute]
        public string nakaz;
        [XmlAttribute]
        public string nom_doc;
        [XmlAttribute]
        public string npp;
        [XmlAttribute]
        public string readr_type;
        [XmlAttribute]
        public string ser_doc;

        /// <summary>
        /// With no explicit name, XmlElement uses the field names STN_NAZN, STN_OTPR and
        /// READR_CLIENT as element names. These match the subclasses' root names, so renaming a
        /// field would break the match.
        /// </summary>
        [XmlElement]
        public OTPR_READR_STN_NAZN_v1_2 STN_NAZN;
        [XmlElement]
        public OTPR_READR_STN_OTPR_v1_2 STN_OTPR;
        [XmlElement]
        public OTPR_READR_CLIENT_v1_2 READR_CLIENT;
    }

    /// <summary>
    /// Holds a station code and name plus document number and series. IsEmpty below ignores the
    /// name.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("OTPRDP")]
    public class OTPR_DP_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string esr_name_otpr;
        [System.Xml.Serialization.XmlAttribute] public string esr_otpr;
        [System.Xml.Serialization.XmlAttribute] public string nom_doc;
        [System.Xml.Serialization.XmlAttribute] public string ser_doc;

        /// <summary>
        /// Null and "" count the same. The result is true when esr_otpr, nom_doc and ser_doc are
        /// all blank, even if esr_name_otpr is set.
        /// </summary>
        public bool IsEmpty() {
            return
                (esr_otpr == null || esr_otpr.Length == 0) &&
                (nom_doc == null || nom_doc.Length == 0) &&
                (ser_doc == null || ser_doc.Length == 0);
        }
    }

    /// <summary>
    /// Large flat set of string attributes with no child elements. Readers rely on IsEmpty to skip
    /// the element entirely.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("CIM_INFO")]
    public class OTPR_CIM_INFO_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string arr_agent_code_1;
        [System.Xml.Serialization.XmlAttribute] public string arr_agent_code_2;
        [System.Xml.Serialization.XmlAttribute] public string arr_agent_code_3;
        [System.Xml.Serialization.XmlAttribute] public string arr_agent_code_4;

        [System.Xml.Serialization.XmlAttribute] public string custom_stn_code;
        [System.Xml.Serialization.XmlAttribute] public string custom_stn_name;
        [System.Xml.Serialization.XmlAttribute] public string custom_stn_name_de;
        [System.Xml.Serialization.XmlAttribute] public string cuv;

        [System.Xml.Serialization.XmlAttribute] public string dep_agent_code_1;
        [System.Xml.Serialization.XmlAttribute] public string dep_agent_code_2;
        [System.Xml.Serialization.XmlAttribute] public string dep_agent_code_3;
        [System.Xml.Serialization.XmlAttribute] public string dep_agent_code_4;

        [System.Xml.Serialization.XmlAttribute] public string extraordinarily;
        [System.Xml.Serialization.XmlAttribute] public string fr_fracht_sum;
        [System.Xml.Serialization.XmlAttribute] public string fr_fracht_max;
        [System.Xml.Serialization.XmlAttribute] public string incoterms_code;
        [System.Xml.Serialization.XmlAttribute] public string incoterms_station;
        [System.Xml.Serialization.XmlAttribute] public string interest_currency;
        [System.Xml.Serialization.XmlAttribute] public string interest_value;
        [System.Xml.Serialization.XmlAttribute] public string nonexpert_system;
        [System.Xml.Serialization.XmlAttribute] public string others_agents;
        [System.Xml.Serialization.XmlAttribute] public string payment;
        [System.Xml.Serialization.XmlAttribute] public string payment_bill_date;
        [System.Xml.Serialization.XmlAttribute] public string payment_bill_num;
        [System.Xml.Serialization.XmlAttribute] public string payment_currency;

        [System.Xml.Serialization.XmlAttribute] public string place_date_from;
        [System.Xml.Serialization.XmlAttribute] public string place_from;
        [System.Xml.Serialization.XmlAttribute] public string place_name_from;
        [System.Xml.Serialization.XmlAttribute] public string place_name_from_de;

        [System.Xml.Serialization.XmlAttribute] public string place_name_to;
        [System.Xml.Serialization.XmlAttribute] public string place_rw_from;
        [System.Xml.Serialization.XmlAttribute] public string place_to;
        [System.Xml.Serialization.XmlAttribute] public string place_transhipment_name;
        [System.Xml.Serialization.XmlAttribute] public string place_transhipment_name_de;
        [System.Xml.Serialization.XmlAttribute] public string place_transhipment_rw;
        [System.Xml.Serialization.XmlAttribute] public string place_transhipment_stn;

        [System.Xml.Serialization.XmlAttribute] public string primary_agent;
        [System.Xml.Serialization.XmlAttribute] public string responsible_person;
        [System.Xml.Serialization.XmlAttribute] public string route_info;
        [System.Xml.Serialization.XmlAttribute] public string sender_note;

        /// <summary>
        /// Null-only check across the class's attribute fields: any field holding a value, even "",
        /// makes the result false.
        /// </summary>
        public bool IsEmpty() {
            return
                arr_agent_code_1 == null &&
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
                sender_note == null;
        }
    }

    /// <summary>
    /// Holds two plain string attributes, and the default constructor serves the serializer.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SHTEMPEL")]
    public class OTPR_SHTEMPEL_v1_2 : BaseOTPRTag_v1_2 {
        [System.Xml.Serialization.XmlAttribute] public string nom_sht;
        [System.Xml.Serialization.XmlAttribute] public string info_sht;
    }
}

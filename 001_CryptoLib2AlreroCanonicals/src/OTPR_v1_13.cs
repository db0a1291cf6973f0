/*
 * Maps one OTPR transport document, version 1.13, to and from XML through System.Xml.Serialization
 * attributes. OTPR_v1_13 is the root: it holds a long set of string attributes and child elements,
 * each modelled by one of the tag classes further down, and all of them derive from
 * BaseOTPRTag_v1_13. The root can be read from bytes, can look up a client or payer by numeric
 * type code, and can compare two documents into an XmlDocument of changes through
 * QualeNixDoc_v1_13. Small subclasses reuse the same OTPR element under different XML namespaces
 * and differ only in the document state they report. Several tag classes offer IsEmpty, which
 * checks a chosen set of attributes, not always all of them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// Root element "OTPR" with no namespace, so an element in one of the namespaces declared by
    /// the subclasses below does not match this class's own root. Every scalar member is a string,
    /// so the serializer copies attribute text unchanged and never converts or validates it.
    /// Reading dates, numbers or flags is left to callers.
    /// </summary>
    [XmlRoot("OTPR")]
    public class OTPR_v1_13 : BaseOTPRTag_v1_13, IOTPR
    {
        /// <summary>
        /// String here is the same type as the lowercase string used in the tag classes below. For
        /// a null string field the serializer writes no attribute at all, while an empty string is
        /// written as an empty attribute. That keeps "absent" and "present but blank" distinct
        /// through a round trip, which matters for the IsEmpty checks further down.
        /// </summary>
        [XmlAttribute]
        public String apartam;

        [XmlAttribute]
        public String city;

        [XmlAttribute]
        public String country_nazn;

        [XmlAttribute]
        public String country_otpr;

        /// <summary>
        /// All date_* members are plain text. Comparing two of them with string operators compares
        /// characters, not points in time, so any ordering or range check has to parse them first.
        /// </summary>
        [XmlAttribute]
        public String date_dover;

        [XmlAttribute]
        public String date_finish;

        [XmlAttribute]
        public String date_grpol;

        [XmlAttribute]
        public String date_otpr;

        [XmlAttribute]
        public String date_plan;

        [XmlAttribute]
        public String date_pr;

        [XmlAttribute]
        public String date_sozdan;

        [XmlAttribute]
        public String date_strah_dog;

        [XmlAttribute]
        public String date_strah_dog_recipient;

        [XmlAttribute]
        public String date_vid;

        [XmlAttribute]
        public String deliv_note;

        [XmlAttribute]
        public String distance_way;

        [XmlAttribute]
        public String double_op_cnt;

        [XmlAttribute]
        public String doc_lang;

        [XmlAttribute]
        public String edoc;

        [XmlAttribute]
        public String esr_rz_marsh_grot;

        /// <summary>
        /// f1 to f5 appear on several tags in this file. On this root they are ordinary optional
        /// attributes, and nothing in this class reads or sets them.
        /// </summary>
        [XmlAttribute]
        public String f1;

        [XmlAttribute]
        public String f2;

        [XmlAttribute]
        public String f3;

        [XmlAttribute]
        public String f4;

        [XmlAttribute]
        public String f5;

        [XmlAttribute]
        public String foreign_not_accept;

        [XmlAttribute]
        public String frd_arrival_date;

        [XmlAttribute]
        public String frd_num;

        [XmlAttribute]
        public String freeze;

        [XmlAttribute]
        public String house;

        [XmlAttribute]
        public String kod_doc;

        [XmlAttribute]
        public String kod_gng;

        [XmlAttribute]
        public String kod_marsh_grot;

        [XmlAttribute]
        public String loader;

        [XmlAttribute]
        public String measure_equip_num;

        [XmlAttribute]
        public String metod;

        [XmlAttribute]
        public String name_strah_komp_recipient;

        [XmlAttribute]
        public String nom_book_pr;

        [XmlAttribute]
        public String nom_strah_polis_recipient;

        [XmlAttribute]
        public String nom_doc;

        [XmlAttribute]
        public String nom_dover;

        [XmlAttribute]
        public String nom_marsh_grot;

        [XmlAttribute]
        public String nom_passp;

        [XmlAttribute]
        public String nom_plan;

        [XmlAttribute]
        public String osum;

        [XmlAttribute]
        public String pr_distance;

        [XmlAttribute]
        public String pr_freeze;

        [XmlAttribute]
        public String pr_locom;

        [XmlAttribute]
        public String pr_vohr;

        [XmlAttribute]
        public String priznak;

        [XmlAttribute]
        public String route_train_num;

        [XmlAttribute]
        public String rab_esr;

        [XmlAttribute]
        public String rab_esr_pr;

        [XmlAttribute]
        public String rtt_edoc;

        [XmlAttribute]
        public String ser_doc;

        [XmlAttribute]
        public String ser_passp;

        [XmlAttribute]
        public String speed;

        [XmlAttribute]
        public String srok_end;

        [XmlAttribute]
        public String strah_komp;

        [XmlAttribute]
        public String strah_komp_recipient;

        [XmlAttribute]
        public String street;

        [XmlAttribute]
        public String sum_deliv;

        [XmlAttribute]
        public String sum_pereb;

        [XmlAttribute]
        public String type_pay;

        [XmlAttribute]
        public String uz_wags_cnt_by_sender;

        [XmlAttribute]
        public String uz_wags_cnt_by_uz;

        [XmlAttribute]
        public String uz_wags_rod_by_sender;

        [XmlAttribute]
        public String uz_wags_rod_by_uz;

        [XmlAttribute]
        public String use_recipient_warrant;

        [XmlAttribute]
        public String use_sender_warrant;

        [XmlAttribute]
        public String val_gr;

        /// <summary>
        /// A field called value is legal in C#, because value is only a contextual keyword inside
        /// property and event accessors. It is serialized as the attribute value.
        /// </summary>
        [XmlAttribute]
        public String value;

        [XmlAttribute]
        public String vid;

        [XmlAttribute]
        public String vid_marsh;

        [XmlAttribute]
        public String vid_nakaz_pr;

        [XmlAttribute]
        public String vid_perev;

        [XmlAttribute]
        public String vmd_date_declar;

        [XmlAttribute]
        public String vmd_nom_custom;

        [XmlAttribute]
        public String vmd_nom_declar;

        [XmlAttribute]
        public String vmd_year_declar;

        /// <summary>
        /// This is the last attribute member. Everything from here down maps to child elements, not
        /// attributes.
        /// </summary>
        [XmlAttribute]
        public String wags_sign_by_sender;

        /// <summary>
        /// XmlElement on a List means each item is written as its own sibling ACTS element directly
        /// under OTPR, with no wrapping collection element. The XML name comes from the attribute
        /// string, not from the field name, so renaming a field leaves the wire format unchanged,
        /// while editing the string changes it.
        /// </summary>
        [XmlElement("ACTS")]
        public List<OTPR_ACT_v1_13> ACTS;

        /// <summary>
        /// The element name is singular CARRIER while the field is plural. The attribute argument
        /// alone decides what the XML uses, and the same is true for the other lists below.
        /// </summary>
        [XmlElement("CARRIER")]
        public List<OTPR_CARRIER_v1_13> CARRIERS;

        /// <summary>
        /// Single optional child. A null reference means no CIM_INFO element is written.
        /// OTPR_CIM_INFO_v1_13.IsEmpty exists for callers who want to tell a present but blank
        /// element from real content.
        /// </summary>
        [XmlElement("CIM_INFO")]
        public OTPR_CIM_INFO_v1_13 CIM_INFO;

        /// <summary>
        /// GetClient searches this list. It may be null, for example on an instance built in code,
        /// and GetClient checks for that before iterating.
        /// </summary>
        [XmlElement("CLIENT")]
        public List<OTPR_CLIENT_v1_13> CLIENTS;

        [XmlElement("COM_COND")]
        public List<OTPR_COMMERCIAL_CONDITION_v1_13> COMMERCIAL_CONDITIONS;

        [XmlElement("CONT")]
        public List<OTPR_CONTAINER_v1_13> CONTAINERS;

        [XmlElement("EORDER")]
        public List<OTPR_EORDER_v1_13> EORDERS;

        [XmlElement("FRONTIER_MARK")]
        public List<OTPR_FRONTIER_MARK_v1_13> FRONTIER_MARKS;

        /// <summary>
        /// Single optional OTPRDP child. Its own JOINT list and OTPRDP_LOC child nest beneath it,
        /// not under OTPR.
        /// </summary>
        [XmlElement("OTPRDP")]
        public OTPR_DP_v1_13 OTPRDP;

        [XmlElement("PAC")]
        public OTPR_PAC_v1_13 PAC;

        [XmlElement("PASS_MARK")]
        public List<OTPR_PASS_MARK_v1_13> PASS_MARKS;

        /// <summary>
        /// Payers are stored under the element name PL. GetPayer scans this list by the numeric
        /// form of OTPR_PL_v1_13.TYPE.
        /// </summary>
        [XmlElement("PL")]
        public List<OTPR_PL_v1_13> PAYERS;

        [XmlElement("PROLONGATION")]
        public List<OTPR_PROLONGATION_v1_13> PROLONGATIONS;

        /// <summary>
        /// Single optional child. OTPR_REFUSE_EPD_v1_13 defines no IsEmpty, so a caller can only
        /// test the reference for null.
        /// </summary>
        [XmlElement("REFUSE_EPD")]
        public OTPR_REFUSE_EPD_v1_13 REFUSE_EPD;

        [XmlElement("REISSUE_INFO")]
        public OTPR_REISSUE_v1_13 REISSUE_INFO;

        [XmlElement("ROUTE")]
        public List<OTPR_ROUTE_v1_13> ROUTE;

        [XmlElement("RW_STAT")]
        public List<OTPR_RW_STATMENT_v1_13> RW_STATMENTS;

        [XmlElement("SCHEMA")]
        public List<OTPR_SCHEMA_v1_13> SCHEMA;

        [XmlElement("SENDER_DOC")]
        public List<OTPR_SENDER_DOC_v1_13> SENDER_DOCS;

        [XmlElement("SEND_STAT")]
        public List<OTPR_SENDER_STATMENT_v1_13> SENDER_STATMENTS;

        [XmlElement("SHTEMPEL")]
        public List<OTPR_SHTEMPEL_v1_13> SHTEMPELS;

        [XmlElement("SPEC_COND")]
        public List<OTPR_SPEC_COND_v1_13> SPEC_CONDS;

        [XmlElement("TAKS")]
        public List<OTPR_TAKS_v1_13> TAKS;

        /// <summary>
        /// Single TEXT child. Its IsEmpty checks most, but not all, of its attributes.
        /// </summary>
        [XmlElement("TEXT")]
        public OTPR_TEXT_v1_13 TEXT;

        [XmlElement("VAGON")]
        public List<OTPR_WAGON_v1_13> WAGONS;

        /// <summary>
        /// XmlIgnore keeps State out of the XML in both directions. It is recomputed on every read
        /// through the virtual GetState, so its value depends only on the runtime class of the
        /// object and never on the document's content.
        /// </summary>
        [XmlIgnore]
        public QualeNixDocChangeKind State => this.GetState();


        /// <summary>
        /// This is the single extension point the namespaced subclasses override. The base class
        /// reports None, so an instance created as OTPR_v1_13 always has State None.
        /// </summary>
        protected virtual QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.None;


        /// <summary>
        /// Hands the whole byte array to XmlParser with OTPR_v1_13 as the target type. A
        /// state-specific subclass has to be requested with its own type as the generic argument,
        /// because this call names the base class.
        /// </summary>
        public static OTPR_v1_13 Deserialize(byte[] bytes) => XmlParser.Deserialize<OTPR_v1_13>(bytes);

        /// <summary>
        /// Same call with BaseOTPRTag_v1_13 as the target type, for callers that only need what the
        /// shared base tag type carries. The static result type is the base tag, not OTPR_v1_13.
        /// </summary>
        public static BaseOTPRTag_v1_13 DeserializeTag(byte[] bytes) => XmlParser.Deserialize<BaseOTPRTag_v1_13>(bytes);

        /// <summary>
        /// Returns the first client whose type attribute equals the decimal text of the enum
        /// member. ToString("D") turns a member whose underlying value is 2 into "2", so a CLIENT
        /// element with type="2" matches, but "02" or " 2" does not. It returns null when the list
        /// is null, when nothing matches, or when the type attribute is missing.
        /// </summary>
        public OTPR_CLIENT_v1_13 GetClient(OTPR_CLIENT_TYPE type)
        {
            // A document with no CLIENT elements, or an instance built in code, can leave CLIENTS
            // null. Without this guard the foreach would throw.
            if (CLIENTS == null)
            {
                return null;
            }

            // The scan is linear and in list order. If two clients share a type code, only the
            // earlier one is ever returned.
            foreach (OTPR_CLIENT_v1_13 client in CLIENTS)
            {
                // This is an ordinal string comparison, so a null client.type simply fails to
                // match. A null entry in the list itself would throw here.
                if (client.type == type.ToString("D"))
                {
                    return client;
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetClient, over PAYERS and using OTPR_PL_v1_13.TYPE. For example,
        /// ARRIVAL_PAYER = 1 becomes "1" and matches a PL element with type="1", and TRANSIT_PAYER
        /// becomes "2". ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ matches only type="3". The first match
        /// wins, and it returns null on a null list or no match.
        /// </summary>
        public OTPR_PL_v1_13 GetPayer(OTPR_PL_v1_13.TYPE type)
        {
            if (PAYERS == null)
            {
                return null;
            }

            foreach (OTPR_PL_v1_13 payer in PAYERS)
            {
                // The comparison is an exact, case-sensitive string match against the enum's
                // decimal form, with no trimming or parsing of payer.type.
                if (payer.type == type.ToString("D"))
                {
                    return payer;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a change tree between two documents with QualeNixDoc_v1_13.GetChanges, always
        /// asking for the Review kind whatever the State of either argument. It then turns the tree
        /// into an XmlDocument by serializing it to UTF-8 bytes and loading them back. The argument
        /// order is passed through unchanged, so swapping doc1 and doc2 swaps the sides of the
        /// comparison.
        /// </summary>
        public static System.Xml.XmlDocument AnalyseDiff(OTPR_v1_13 doc1, OTPR_v1_13 doc2)
        {
            BaseChange_v1_13 changes = QualeNixDoc_v1_13.GetChanges(doc1, doc2, QualeNixDocChangeKind.Review);

            // A null change tree is passed back to the caller as a null XmlDocument, so callers
            // must check for null before reading the result.
            if (changes == null)
            {
                return null;
            }

            // Returning a new XmlDocument each time means the caller owns it and can change it
            // without affecting the change tree.
            System.Xml.XmlDocument xml = new System.Xml.XmlDocument();

            // The serialized bytes are wrapped in a MemoryStream only so XmlDocument.Load can read
            // them. The second Serialize argument is passed as false exactly as shown.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(changes.Serialize(System.Text.Encoding.UTF8, false)))
            {
                // Load reads the whole stream before returning, so the document is complete before
                // the using block disposes the stream. Returning from inside the using block still
                // disposes it.
                xml.Load(ms);

                return xml;
            }
        }
    }

    /// <summary>
    /// Each subclass maps the same element name, OTPR, under its own namespace, and overrides
    /// GetState so State reports a fixed kind. The namespace strings are matched literally,
    /// character for character, so editing one changes which XML this class accepts and emits. No
    /// other member differs from OTPR_v1_13.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:project:1.13")]
    public class OTPR_As_ProjectDoc_v1_13 : OTPR_v1_13
    {
        /// <summary>
        /// A document read through this type reports State Project, while the data members are
        /// identical to the base class.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Project;
    }

    /// <summary>
    /// This is the accepted-document namespace, which reports Accept. Like its siblings, it adds no
    /// fields, so the same content deserializes into any of them if the namespace matches.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:accepted:1.13")]
    public class OTPR_As_AcceptedDoc_v1_13 : OTPR_v1_13
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Accept;
    }

    /// <summary>
    /// Resend namespace, reporting State Resend.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:resend:1.13")]
    public class OTPR_As_ResendDoc_v1_13 : OTPR_v1_13
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Resend;
    }

    /// <summary>
    /// Reports Review, which is the same kind that AnalyseDiff passes to GetChanges.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:reviewed:1.13")]
    public class OTPR_As_ReviewedDoc_v1_13 : OTPR_v1_13
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Review;
    }

    /// <summary>
    /// Arrived namespace, reporting State Arrive.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:arrived:1.13")]
    public class OTPR_As_ArrivedDoc_v1_13 : OTPR_v1_13
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Arrive;
    }

    /// <summary>
    /// Uncredited namespace, reporting State Uncredit.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:uncredited:1.13")]
    public class OTPR_As_UncreditedDoc_v1_13 : OTPR_v1_13
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Uncredit;
    }

    /// <summary>
    /// This namespace string is used literally as written. Documents must carry exactly this
    /// namespace to map here and report Foreign.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document::foreign:1.13")]
    public class OTPR_As_ForeignDoc_v1_13 : OTPR_v1_13
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Foreign;
    }

    /// <summary>
    /// The block body returns the same way as the expression bodies above. The override always
    /// reports Entered.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document::entered:1.13")]
    public class OTPR_As_EnteredDoc_v1_13 : OTPR_v1_13
    {
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Entered; }
    }

    /// <summary>
    /// This namespace is matched literally like the others, and only XML carrying exactly this
    /// string maps to this class and reports Exited.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc_document::exited:1.13")]
    public class OTPR_As_ExitedDoc_v1_13 : OTPR_v1_13
    {
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Exited; }
    }

    /// <summary>
    /// The XmlRoot name "ACTS" is the same name OTPR_v1_13 uses for its ACTS list elements, so an
    /// act serialized on its own and an act nested under OTPR share one element name.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("ACTS")]
    public class OTPR_ACT_v1_13 : BaseOTPRTag_v1_13 {
        /// <summary>
        /// These are const strings, so their values are copied into calling code at compile time.
        /// Changing one means recompiling every assembly that uses it.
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
        /// The explicit public parameterless constructor is what XmlSerializer needs to create
        /// instances while reading, and it leaves every field null.
        /// </summary>
        public OTPR_ACT_v1_13() {
        }

        /// <summary>
        /// Returns true only when every checked attribute is null. An empty string counts as
        /// content, so an act read from type="" is not empty. responsible_person is not among the
        /// checked fields, so an act that carries only that value still reports empty. Members
        /// inherited from BaseOTPRTag_v1_13 are not considered.
        /// </summary>
        public bool IsEmpty() {
            // The && chain stops at the first non-null field. Field order here does not affect the
            // result, only how many comparisons run.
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

    /// <summary>
    /// Single optional child of OTPR, holding a large flat set of string attributes and no child
    /// elements.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("CIM_INFO")]
    public class OTPR_CIM_INFO_v1_13 : BaseOTPRTag_v1_13 {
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
        /// Returns true when every listed attribute is null, and empty strings count as present.
        /// arc_code, export_mark, mrn_code, mrn_condition, place_rw_smgs_from and f1 to f5 are not
        /// checked, so an element holding only those values reports empty. Adding a new attribute
        /// to this class does not make IsEmpty check it, because the list is written out by hand.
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
    /// Optional OTPRDP child of OTPR. Besides its attributes it nests a list of JOINT elements and
    /// one OTPRDP_LOC element.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("OTPRDP")]
    public class OTPR_DP_v1_13 : BaseOTPRTag_v1_13 {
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
        /// Each JOINT item is written as a sibling element directly under OTPRDP, not inside a
        /// wrapper element.
        /// </summary>
        [System.Xml.Serialization.XmlElement("JOINT")]
        public List<OTPR_JOINT_v1_13> JOINTS;

        /// <summary>
        /// A single localization element. A null reference writes nothing.
        /// </summary>
        [System.Xml.Serialization.XmlElement("OTPRDP_LOC")]
        public OTPR_DP_LOC_v1_13 LOCALIZATION;

        /// <summary>
        /// Unlike the other IsEmpty methods in this file, this one treats null and zero-length
        /// strings alike, so admin_otpr="" with every other attribute null still returns true. All
        /// seven attributes are checked. JOINTS and LOCALIZATION are ignored, so an element with
        /// joints but blank attributes reports empty.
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
    /// Language-specific variant holding lang and stn_name_otpr. It has no IsEmpty, so callers test
    /// the reference for null.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("OTPRDP_LOC")]
    public class OTPR_DP_LOC_v1_13 : BaseOTPRTag_v1_13 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lang;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string stn_name_otpr;
    }

    /// <summary>Стыковой пункт</summary>
    [XmlRoot("JOINT")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_JOINT_v1_13 : BaseOTPRTag_v1_13
    {
        /// <summary>Администрация</summary>
        [XmlAttribute] public string admin;
        /// <summary>Дата пересечения границы</summary>
        [XmlAttribute] public string cross_time;
        /// <summary>Направление - входящая или исходящая</summary>
        [XmlAttribute] public string direction;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f1;
        /// <summary>Флаг неоплаченного формирования</summary>
        [XmlAttribute] public string f2;
        /// <summary>Флаг определения длинны состава</summary>
        [XmlAttribute] public string f3;
        /// <summary>Код населенного пункта (КАТО)</summary>
        [XmlAttribute] public string f4;
        /// <summary>Флаг заявленного вагонами</summary>
        [XmlAttribute] public string f5;
        /// <summary>Название порта</summary>
        [XmlAttribute] public string port_name;
        /// <summary>Код станции</summary>
        [XmlAttribute] public string stn;
        /// <summary>Название станции</summary>
        [XmlAttribute] public string stn_name;
        /// <summary>Код заявки / заказа</summary>
        [XmlAttribute] public string zd_kod;

        /// <summary>Локализация</summary>
        [XmlElement("JOINT_LOC")] public OTPR_JOINT_LOC_v1_13 LOCALIZATION;

        /// <summary>Направление</summary>
        public enum JOINT_DIRECTION
        {
            /// <summary>Исходящая</summary>
            LEAVE = 0,
            /// <summary>Входящая</summary>
            ENTER = 1
        }
    }

    /// <summary>Локализация стыкового пункта</summary>
    [XmlRoot("JOINT_LOC")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_JOINT_LOC_v1_13 : BaseOTPRTag_v1_13
    {
        /// <summary>Код языка</summary>
        [XmlAttribute] public string lang;
        /// <summary>Название станции</summary>
        [XmlAttribute] public string stn_name;
    }

    /// <summary>Информация об упаковке</summary>
    [XmlRoot("PAC")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PAC_v1_13 : BaseOTPRTag_v1_13
    {
        /// <summary>Количество пакетов</summary>
        [XmlAttribute] public string kol_pac;
        /// <summary>Вес места брутто</summary>
        [XmlAttribute] public string weight_place_br;
        /// <summary>Вес места нетто</summary>
        [XmlAttribute] public string weight_place_net;

        /// <summary>Проверка пустых атрибутов</summary>
        public bool IsEmpty()
        {
            // This check is null-only: kol_pac="" makes the package info non-empty, while the same
            // blank value in OTPR_DP_v1_13.IsEmpty would count as empty.
            return kol_pac == null && weight_place_br == null && weight_place_net == null;
        }
    }

    /// <summary>Отметка о фактическом прохождении перевозки (ЖР)</summary>
    [XmlRoot("PASS_MARK")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PASS_MARK_v1_13 : BaseOTPRTag_v1_13
    {
        /// <summary>Код перевозчика</summary>
        [XmlAttribute] public string carrier_kod;
        /// <summary>Название организации - перевозчик</summary>
        [XmlAttribute] public string carrier_name;
        /// <summary>Код ESR ближайшей от границы станции</summary>
        [XmlAttribute] public string esr;
        /// <summary>Название ESR ближайшей от границы станции</summary>
        [XmlAttribute] public string esr_name;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f1;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f2;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f3;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f4;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f5;
        /// <summary>Дата и время передачи вагонов</summary>
        [XmlAttribute] public string pass_date;
        /// <summary>Код железной дороги</summary>
        [XmlAttribute] public string zd_kod;

        /// <summary>Проверка пустых атрибутов</summary>
        public bool IsEmpty()
        {
            // Only six attributes decide emptiness here. f1 to f5 are not checked, so a mark
            // carrying only those values reports empty.
            return esr == null &&
                esr_name == null &&
                zd_kod == null &&
                carrier_kod == null &&
                carrier_name == null &&
                pass_date == null;
        }
    }

    /// <summary>Плательщик - плата</summary>
    [XmlRoot("PAY")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PAY_v1_13 : BaseOTPRTag_v1_13, ITagPayInitializer
    {
        /// <summary>Код сбора</summary>
        [XmlAttribute] public string kod;
        /// <summary>Код услуги</summary>
        [XmlAttribute] public string podkod;
        /// <summary>Сумма</summary>
        [XmlAttribute] public string summa;
        /// <summary>Номерной знак документа подтверждающего оплату по налоговой накладной</summary>
        [XmlAttribute] public string nom_doc;
        /// <summary>Серия документа подтверждающего оплату по налоговой накладной</summary>
        [XmlAttribute] public string ser_doc;
        /// <summary>Дата документа подтверждающего оплату по налоговой накладной</summary>
        [XmlAttribute] public string date;
        /// <summary>Сумма НДС</summary>
        [XmlAttribute] public string nds;
        /// <summary>Станция</summary>
        [XmlAttribute] public string stn;
        /// <summary>Тип валюты</summary>
        [XmlAttribute] public string currency;
        /// <summary>Тип</summary>
        [XmlAttribute] public string type;
        /// <summary>Номер строки тарифа</summary>
        [XmlAttribute] public string tarif_pos_num;
        /// <summary>Отметка об автоматическом признании</summary>
        [XmlAttribute] public string pr_avt;
        /// <summary>Курс гривны к доллару США</summary>
        [XmlAttribute] public string r_uah_usd;
        /// <summary>Сумма начислений в гривне</summary>
        [XmlAttribute] public string sum_pay;
        /// <summary>Сумма начислений в долларах США</summary>
        [XmlAttribute] public string sum_usd;

        /// <summary>Типы НДС</summary>
        public enum TYPE
        {
            /// <summary>Без НДС</summary>
            WITHOUT_NDS = 0,
            /// <summary>С НДС</summary>
            WITH_NDS = 1,
            /// <summary>Сумма НДС для учета</summary>
            NDS_FOR_PAYMENT = 2,
            /// <summary>Итого НДС</summary>
            TOTAL_NDS = 3
        }

        /// <summary>Типы признака ручного/автоматического выставления тарифа</summary>
        public enum PR_AVT
        {
            /// <summary>Ручной</summary>
            MANUAL = 0,
            /// <summary>Автоматический</summary>
            AUTOMATIC = 1
        }

        /// <summary>Инициализация экземпляра класса</summary>
        public OTPR_PAY_v1_13() { }

        /// <summary>Инициализация экземпляра класса</summary>
        /// <param name="_kod">Код сбора</param>
        /// <param name="_podkod">Код услуги</param>
        public OTPR_PAY_v1_13(string _kod, string _podkod)
        {
            // Sets only the two codes. Every other attribute stays null and is left out when
            // serialized.
            kod = _kod;
            podkod = _podkod;
        }

        /// <summary>Установка параметров платежа</summary>
        /// <param name="_code">Код</param>
        /// <param name="_subcode">Подкод</param>
        public void init(string _code, string _subcode)
        {
            // init comes from ITagPayInitializer and does on an existing instance what the
            // two-argument constructor does on a new one. It overwrites kod and podkod and leaves
            // all other fields, such as summa or nds, unchanged.
            kod = _code;
            podkod = _subcode;
        }
    }

    /// <summary>Начисление контейнера</summary>
    [XmlRoot("PAY_K")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PAY_K_v1_13 : BaseOTPRTag_v1_13
    {
        /// <summary>Код сбора</summary>
        [XmlAttribute] public string kod;
        /// <summary>Код признака услуги</summary>
        [XmlAttribute] public string podkod;
        /// <summary>Сумма</summary>
        [XmlAttribute] public string summa;
    }

    /// <summary>Начисление</summary>
    [XmlRoot("PAY_V")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PAY_V_v1_13 : BaseOTPRTag_v1_13
    {
        /// <summary>Код сбора</summary>
        [XmlAttribute] public string kod;
        /// <summary>Код признака услуги</summary>
        [XmlAttribute] public string podkod;
        /// <summary>Сумма</summary>
        [XmlAttribute] public string summa;
    }

    /// <summary>
    /// With no constructor declared, the compiler supplies the public parameterless one that
    /// XmlSerializer needs. OTPR_v1_13 has no member of this type.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("PEREADR_INFO")]
    public class OTPR_PEREADR_INFO_v1_13 : BaseOTPRTag_v1_13 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_nakaz;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string date_pereadr;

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

    /// <summary>Перегрузки вагонов</summary>
    [XmlRoot("PEREGR_V")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PEREGR_v1_13 : BaseOTPRTag_v1_13
    {
        /// <summary>Код ESR станции перегрузки</summary>
        [XmlAttribute] public string esr_per;
        /// <summary>Количество готовой продукции в местах</summary>
        [XmlAttribute] public string kol_devices;
        /// <summary>Количество пакетов</summary>
        [XmlAttribute] public string kol_packet;
        /// <summary>Количество мест</summary>
        [XmlAttribute] public string kol_pac;
        /// <summary>Номер перегрузки</summary>
        [XmlAttribute] public string nom_pereg;
        /// <summary>Масса</summary>
        [XmlAttribute] public string vesg;
    }

    /// <summary>Плательщик</summary>
    [XmlRoot("PL")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PL_v1_13 : BaseOTPRTag_v1_13
    {
        /// <summary>Расчетный счет</summary>
        [XmlAttribute] public string account;
        /// <summary>Адрес</summary>
        [XmlAttribute] public string adress;
        /// <summary>Банк</summary>
        [XmlAttribute] public string bank;
        /// <summary>Код перевозчика</summary>
        [XmlAttribute] public string carrier_kod;
        /// <summary>Перевозчик</summary>
        [XmlAttribute] public string carrier_name;
        /// <summary>Город</summary>
        [XmlAttribute] public string city;
        /// <summary>Валюта</summary>
        [XmlAttribute] public string currency;
        /// <summary>Дата договора с перевозчиком</summary>
        [XmlAttribute] public string date_carrier_dog;
        /// <summary>e-mail</summary>
        [XmlAttribute] public string email;
        /// <summary>Факс</summary>
        [XmlAttribute] public string fax;
        /// <summary>Код администрации</summary>
        [XmlAttribute] public string kod_adm;
        /// <summary>Код плательщика</summary>
        [XmlAttribute] public string kod_plat;
        /// <summary>МФО</summary>
        [XmlAttribute] public string mfo;
        /// <summary>Название плательщика</summary>
        [XmlAttribute] public string name_plat;
        /// <summary>Номер договора с перевозчиком</summary>
        [XmlAttribute] public string num_carrier_dog;
        /// <summary>Код по ОКПО</summary>
        [XmlAttribute] public string okpo;
        /// <summary>Код услуги</summary>
        [XmlAttribute] public string podkod_exp;
        /// <summary>Номер сектора расчета ж.д. сборов</summary>
        [XmlAttribute] public string sector_num;
        /// <summary>Тип плательщика</summary>
        [XmlAttribute] public string type;

        /// <summary>Локализация</summary>
        [XmlElement("PL_LOC")] public List<OTPR_PL_LOC_v1_13> LOCALIZATION;
        /// <summary>Начисление</summary>
        [XmlElement("PAY")] public List<OTPR_PAY_v1_13> PAYS;

        /// <summary>Типы плательщиков</summary>
        public enum TYPE
        {
            /// <summary> Отправитель </summary>
            DEPARTURE_PAYER = 0,
            /// <summary> Получатель</summary>
            ARRIVAL_PAYER = 1,
            /// <summary> Плательщик за перевозку по транзиту </summary>
            TRANSIT_PAYER = 2,
            /// <summary> Плательщик по прибытию, указанный при входе </summary>
            ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ = 3
        }

        /// <summary>Добавить платеж</summary>
        /// <param name="pay">Информация о платеже</param>
        public void AddPay(OTPR_PAY_v1_13 pay)
        {
            // A null pay is dropped silently instead of being added or raising an error.
            if (pay == null)
                return;
            // The list is created only on the first real add. A payer that never gets a pay keeps
            // PAYS null, and no PAY element is written for it.
            if (PAYS == null)
                PAYS = new List<OTPR_PAY_v1_13>();
            // Pays are appended in call order, which becomes their element order on output. The
            // same instance or an equal pay can be added twice, because duplicates are not
            // checked.
            PAYS.Add(pay);
        }
    }

    /// <summary>Плательщик - локализация</summary>
    [XmlRoot("PL_LOC")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PL_LOC_v1_13 : BaseOTPRTag_v1_13
    {
        /// <summary>Адрес</summary>
        [XmlAttribute] public string adress;
        /// <summary>Код языка</summary>
        [XmlAttribute] public string lang;
        /// <summary>Название плательщика</summary>
        [XmlAttribute] public string name;

        /// <summary>Начисление</summary>
        [XmlElement("PAY")] public List<OTPR_PAY_v1_13> PAYS;
    }

    /// <summary>Продление</summary>
    [XmlRoot("PROLONGATION")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PROLONGATION_v1_13 : BaseOTPRTag_v1_13
    {
        /// <summary>Код перевозчика</summary>
        [XmlAttribute] public string carrier_kod;
        /// <summary>Перевозчик</summary>
        [XmlAttribute] public string carrier_name;
        /// <summary>Дата окончания задержки</summary>
        [XmlAttribute] public string date_end_delay;
        /// <summary>Дата начала задержки</summary>
        [XmlAttribute] public string date_start_delay;
        /// <summary>Код ESR станции</summary>
        [XmlAttribute] public string esr;
        /// <summary>Название станции</summary>
        [XmlAttribute] public string esr_name;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f1;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f2;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f3;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f4;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f5;
        /// <summary>Краткий код причины задержки</summary>
        [XmlAttribute] public string reason;
        /// <summary>Тип задержки</summary>
        [XmlAttribute] public string type;
        /// <summary>Комментарий</summary>
        [XmlAttribute] public string user_reason_name;
        /// <summary>Код железной дороги</summary>
        [XmlAttribute] public string zd_kod;
    }

    /// <summary>
    /// Optional REFUSE_EPD child of OTPR, with six string attributes. It has no IsEmpty and no
    /// explicit constructor, so the implicit parameterless one serves the serializer.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("REFUSE_EPD")]
    public class OTPR_REFUSE_EPD_v1_13 : BaseOTPRTag_v1_13 {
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

    /// <summary>Повторные документы</summary>
    [XmlRoot("REISSUE_INFO")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_REISSUE_v1_13 : BaseOTPRTag_v1_13
    {
        /// <summary>Дата отправления повторного документа</summary>
        [XmlAttribute] public string date_otpr;
        /// <summary>Номер повторного документа</summary>
        [XmlAttribute] public string doc_num;
        /// <summary>Серия повторного документа</summary>
        [XmlAttribute] public string doc_seria;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f1;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f2;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f3;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f4;
        /// <summary>Резерв</summary>
        [XmlAttribute] public string f5;

        /// <summary>Проверка пустых атрибутов</summary>
        public bool IsEmpty()
        {
            // All eight declared attributes, including f1 to f5, are checked. The test is
            // null-only, so doc_num="" marks the element as non-empty.
            return date_otpr == null &&
                doc_seria == null &&
                doc_num == null &&
                f1 == null &&
                f2 == null &&
                f3 == null &&
                f4 == null &&
                f5 == null;
        }
    }

    /// <summary>
    /// Element RW_STAT holds a code and two text parameters. OTPR_SENDER_STATMENT_v1_13 has the
    /// same three attributes but is a separate class with its own element name.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("RW_STAT")]
    public class OTPR_RW_STATMENT_v1_13 : BaseOTPRTag_v1_13 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string param;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string param_de;

        /// <summary>
        /// XmlSerializer creates instances through this constructor, and it leaves code, param and
        /// param_de null.
        /// </summary>
        public OTPR_RW_STATMENT_v1_13() {
        }
    }

    /// <summary>
    /// SCHEMA holds carry_sch and pr_sch as text. The nested enum is not linked to either field by
    /// this class.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SCHEMA")]
    public class OTPR_SCHEMA_v1_13 : BaseOTPRTag_v1_13 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string carry_sch;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string pr_sch;

        /// <summary>
        /// The members start at 1, so default(KIND_PR_SHC) is 0, which has no name. If compared to
        /// a string attribute the way GetPayer does, MANUAL gives "1" and AUMOMATIC gives "2".
        /// </summary>
        public enum KIND_PR_SHC
        {
            MANUAL = 1,

            AUMOMATIC = 2,
        }
    }

    /// <summary>
    /// A list element under OTPR named SENDER_DOC. Its three constructors fill progressively more
    /// fields.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SENDER_DOC")]
    public class OTPR_SENDER_DOC_v1_13 : BaseOTPRTag_v1_13 {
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
        /// XmlSerializer needs this parameterless constructor. Once other constructors are
        /// declared, the compiler no longer adds it, so removing it would break deserialization.
        /// </summary>
        public OTPR_SENDER_DOC_v1_13() {
        }

        /// <summary>
        /// Sets only id and description, so all other attributes stay null and are omitted from the
        /// XML.
        /// </summary>
        public OTPR_SENDER_DOC_v1_13(string _id, string _desc) {
            this.id = _id;
            this.description = _desc;
        }

        /// <summary>
        /// Every parameter is a string, so swapped arguments compile silently. The order is id,
        /// description, doc_date, doc_num, doc_type, doc_type_name, kod_zd_use, kol. f1 to f5 are
        /// not set here and remain null.
        /// </summary>
        public OTPR_SENDER_DOC_v1_13(string _id, string _desc, string _doc_date, string _doc_num, string _doc_type, string _doc_type_name, string _kod_zd_use, string _kol) {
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
    /// Same three attributes as RW_STAT under a different element name. OTPR_v1_13 keeps these
    /// under its SEND_STAT list.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SEND_STAT")]
    public class OTPR_SENDER_STATMENT_v1_13 : BaseOTPRTag_v1_13 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string param;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string param_de;

        /// <summary>
        /// XmlSerializer creates instances through this parameterless constructor, which is kept
        /// alongside the three-argument one.
        /// </summary>
        public OTPR_SENDER_STATMENT_v1_13() {
        }

        /// <summary>
        /// Positional string arguments go to code, param and param_de in that order, with nothing
        /// checked or trimmed.
        /// </summary>
        public OTPR_SENDER_STATMENT_v1_13(string _code, string _param, string _param_de) {
            this.code = _code;
            this.param = _param;
            this.param_de = _param_de;
        }
    }

    /// <summary>
    /// SHTEMPEL list element with column_num, nom_sht, info_sht and f1 to f5. It has no IsEmpty, so
    /// callers decide for themselves what counts as blank.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("SHTEMPEL")]
    public class OTPR_SHTEMPEL_v1_13 : BaseOTPRTag_v1_13 {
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

    /// <summary>Специальные условия перевозки</summary>
    [XmlRoot("SPEC_COND")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_SPEC_COND_v1_13 : BaseOTPRTag_v1_13
    {
        /// <summary>Код специального условия</summary>
        [XmlAttribute] public string code;
        /// <summary>Значение</summary>
        [XmlAttribute] public string val;
        /// <summary>Наименование металлолома</summary>
        [XmlAttribute] public string name_metal;
        /// <summary>Наименование значения</summary>
        [XmlAttribute] public string name_val;

        /// <summary>Инициализация экземпляра класса</summary>
        public OTPR_SPEC_COND_v1_13() { }

        /// <summary>Инициализация экземпляра класса</summary>
        /// <param name="_code">Код</param>
        /// <param name="_val">Значение</param>
        /// <param name="_name">Наименование (в каноническом документе не хранится)</param>
        /// <param name="_name_metal">Наименование металлолома</param>
        /// <param name="_name_val">Наименование значения</param>
        public OTPR_SPEC_COND_v1_13(string _code, string _val, string _name, string _name_metal, string _name_val)
        {
            // Only four of the five arguments are stored. The values are copied as given, so null
            // arguments leave the matching attributes absent on output.
            code = _code;
            val = _val;
            name_metal = _name_metal;
            name_val = _name_val;
        }
    }

    /// <summary>
    /// TAKS holds coefficient and iskl settings as text. The three nested enums give numeric codes
    /// whose decimal forms are "1", "2" and, for COEFF_TYPE, "3".
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("TAKS")]
    public class OTPR_TAKS_v1_13 : BaseOTPRTag_v1_13 {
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
        /// The values start at 1, so default(COEFF_MODE) is 0 and matches no member. Compared by
        /// ToString("D"), MANUAL is "1" and AUTOMATIC is "2".
        /// </summary>
        public enum COEFF_MODE
        {
            MANUAL = 1,

            AUTOMATIC = 2,
        }

        /// <summary>
        /// Three members numbered 1 to 3, so for example COEFF_TYPE3_UP_DOWN gives the text "3".
        /// </summary>
        public enum COEFF_TYPE
        {

            COEFF_TYPE1_DISCOUNT_BY_OPERATOR = 1,

            COEFF_TYPE2_BY_CARGO = 2,

            COEFF_TYPE3_UP_DOWN = 3,
        }

        /// <summary>
        /// The values match COEFF_MODE, MANUAL = 1 and AUTOMATIC = 2, but it is a separate type, so
        /// the two cannot be compared without a cast.
        /// </summary>
        public enum ISKL_MODE
        {

            MANUAL = 1,

            AUTOMATIC = 2,
        }
    }

    /// <summary>
    /// Single optional TEXT child of OTPR, holding the largest flat set of text attributes in this
    /// file.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("TEXT")]
    public class OTPR_TEXT_v1_13 : BaseOTPRTag_v1_13 {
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
        public string final_country_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string final_recipient_address;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string final_recipient_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string final_station_esr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string final_station_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string intmd_train_date;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string intmd_train_num;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string intmd_train_sign;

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
        public string termianl_agr_date;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string terminal_agr_num;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string terminal_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string terminal_edrpou;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string terminal_k_fil;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string terminal_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string terminal_oper_type;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string terminal_station_adm;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string terminal_station_esr;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string terminal_station_name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string trans_plan;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string zayava;

        /// <summary>
        /// Returns true when each listed attribute is null, and empty strings count as content. f1
        /// to f5, outside_payer_code and outside_payer_name are not checked, so a TEXT element
        /// holding only those values reports empty. The list is written out by hand and has to be
        /// extended whenever an attribute is added.
        /// </summary>
        public bool IsEmpty() {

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
            this.calc_reason == null &&
            this.final_country_code == null &&
            this.final_recipient_address == null &&
            this.final_recipient_name == null &&
            this.final_station_esr == null &&
            this.final_station_name == null &&
            this.intmd_train_date == null &&
            this.intmd_train_num == null &&
            this.intmd_train_sign == null &&
            this.termianl_agr_date == null &&
            this.terminal_agr_num == null &&
            this.terminal_code == null &&
            this.terminal_edrpou == null &&
            this.terminal_k_fil == null &&
            this.terminal_name == null &&
            this.terminal_oper_type == null &&
            this.terminal_station_adm == null &&
            this.terminal_station_esr == null &&
            this.terminal_station_name == null;
        }
    }

    /// <summary>
    /// TOOLS holds a single ves_tools attribute. OTPR_v1_13 declares no member of this type.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("TOOLS")]
    public class OTPR_TOOLS_v1_13 : BaseOTPRTag_v1_13 {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ves_tools;

        /// <summary>
        /// This is the explicit parameterless constructor XmlSerializer uses, and it leaves
        /// ves_tools null.
        /// </summary>
        public OTPR_TOOLS_v1_13() {
        }
    }

    /// <summary>Запорно-пломбировочное устройство</summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_ZPU_v1_13 : BaseOTPRTag_v1_13
    {
        /// <summary>Код ESR станции наложения ЗПУ</summary>
        [XmlAttribute] public string esr_zpu;
        /// <summary>Номер ЗПУ</summary>
        [XmlAttribute] public string nom_zpu;
        /// <summary>Собственник ЗПУ</summary>
        [XmlAttribute] public string sobst_zpu;
        /// <summary>Код железной дороги</summary>
        [XmlAttribute] public string zd_kod;
        /// <summary>Тип ЗПУ</summary>
        [XmlAttribute] public string zpu;
    }

    /// <summary>ЗПУ - контейнер</summary>
    [XmlRoot("ZPU_K")]
    public class OTPR_ZPU_K_v1_13 : OTPR_ZPU_v1_13 { }

    /// <summary>ЗПУ - вагон</summary>
    [XmlRoot("ZPU_V")]
    public class OTPR_ZPU_V_v1_13 : OTPR_ZPU_v1_13 { }
}

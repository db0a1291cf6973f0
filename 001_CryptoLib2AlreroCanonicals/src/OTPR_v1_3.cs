/*
 * Maps an OTPR version 1.3 XML document onto classes read and written by XmlSerializer. The root
 * class holds scalar values as string attributes and nested records as single or repeated child
 * elements. Static helpers turn raw bytes into the root type or the base tag type through
 * XmlParser. AnalyseDiff passes two parsed documents to QualeNixDoc_v1_3.GetChanges and reloads
 * the serialized result as an XmlDocument. The subclasses at the end differ only in their root
 * element namespace and in the change kind that State reports, so the type chosen for
 * deserialization fixes both.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// The XmlRoot name only applies when this type is the document root. Inside OTPR_v1_3 the
    /// element name comes from the SHTEMPEL mapping on the SHTEMPELS field.
    /// </summary>
    [XmlRoot("SHTEMPEL")]
    public class OTPR_SHTEMPEL_v1_3 : BaseOTPRTag_v1_3
    {
        /// <summary>
        /// An XmlAttribute with no name is written under the field name. A null string is left out
        /// on output, and an absent attribute stays null after reading.
        /// </summary>
        [XmlAttribute]
        public string nom_sht;

        [XmlAttribute]
        public string info_sht;

    }


    /// <summary>
    /// Each instance is one ACTS element. OTPR_v1_3 collects them in a list without a wrapper
    /// element.
    /// </summary>
    [XmlRoot("ACTS")]
    public class OTPR_ACT_v1_3 : BaseOTPRTag_v1_3
    {
        [XmlAttribute]
        public string date_akt;

        [XmlAttribute]
        public string date_dved;

        [XmlAttribute]
        public string date_k;

        [XmlAttribute]
        public string date_n;

        [XmlAttribute]
        public string esr_akt;

        [XmlAttribute]
        public string kod_prichina;

        [XmlAttribute]
        public string nom_akt;

        [XmlAttribute]
        public string nom_dved;

        [XmlAttribute]
        public string place;

        [XmlAttribute]
        public string place_de;

        [XmlAttribute]
        public string prichina_akt;

        [XmlAttribute]
        public string ser_dved;

        [XmlAttribute]
        public string type;

        [XmlAttribute]
        public string vagon_nom;

        /// <summary>
        /// Returns true only when all fourteen attributes are null. An empty string counts as
        /// present, so an element carrying attr="" is not empty.
        /// </summary>
        public bool IsEmpty()
        {
            return date_akt == null &&
                   date_dved == null &&
                   date_k == null &&
                   date_n == null &&
                   esr_akt == null &&
                   kod_prichina == null &&
                   nom_akt == null &&
                   nom_dved == null &&
                   place == null &&
                   place_de == null &&
                   prichina_akt == null &&
                   ser_dved == null &&
                   type == null &&
                   vagon_nom == null;
        }
    }


    /// <summary>
    /// All scalar fields are kept as raw strings, so no date or number parsing happens during
    /// deserialization. Callers must convert and validate values themselves.
    /// </summary>
    [XmlRoot("OTPR")]
    public class OTPR_v1_3 : BaseOTPRTag_v1_3, IOTPR
    {
        /// <summary>
        /// XmlIgnore keeps State out of the XML. Its value comes from the runtime type through the
        /// virtual GetState, not from document content.
        /// </summary>
        [XmlIgnore]
        public QualeNixDocChangeKind State
        {
            get => GetState();
        }

        [XmlAttribute]
        public string admin_nazn;

        [XmlAttribute]
        public string admin_otpr;

        [XmlAttribute]
        public string apartam;

        [XmlAttribute]
        public string country_nazn;

        [XmlAttribute]
        public string country_otpr;

        [XmlAttribute]
        public string city;

        [XmlAttribute]
        public string danger;

        [XmlAttribute]
        public string date_dover;

        [XmlAttribute]
        public string date_otpr;

        [XmlAttribute]
        public string date_otpr_real;

        [XmlAttribute]
        public string date_plan;

        [XmlAttribute]
        public string date_pr;

        [XmlAttribute]
        public string date_grpol;

        [XmlAttribute]
        public string date_strah_dog;

        [XmlAttribute]
        public string date_vid;

        [XmlAttribute]
        public string deliv_note;

        [XmlAttribute]
        public string distance_way;

        [XmlAttribute]
        public string esr_nakop;

        [XmlAttribute]
        public string esr_name_nazn;

        [XmlAttribute]
        public string esr_name_nazn_real;

        [XmlAttribute]
        public string esr_nazn;

        [XmlAttribute]
        public string esr_nazn_real;

        [XmlAttribute]
        public string esr_otpr;

        [XmlAttribute]
        public string esr_otpr_per;

        [XmlAttribute]
        public string esr_otpr_real;

        [XmlAttribute]
        public string esr_rz_marsh_grot;

        [XmlAttribute]
        public string freeze;

        [XmlAttribute]
        public string house;

        [XmlAttribute]
        public string kod_doc;

        [XmlAttribute]
        public string kod_gng;

        [XmlAttribute]
        public string kod_marsh_grot;

        [XmlAttribute]
        public string kol_conductor;

        [XmlAttribute]
        public string loader;

        [XmlAttribute]
        public string metod;

        [XmlAttribute]
        public string name_otpr_per;

        [XmlAttribute]
        public string nom_book_pr;

        [XmlAttribute]
        public string nom_card;

        [XmlAttribute]
        public string nom_declar;

        [XmlAttribute]
        public string nom_doc;

        [XmlAttribute]
        public string nom_doc_per;

        [XmlAttribute]
        public string nom_dover;

        [XmlAttribute]
        public string nom_oon;

        [XmlAttribute]
        public string nom_passp;

        [XmlAttribute]
        public string nom_plan;

        [XmlAttribute]
        public string nom_polis;

        [XmlAttribute]
        public string nom_marsh_grot;

        [XmlAttribute]
        public string osum;

        [XmlAttribute]
        public string p_danger;

        [XmlAttribute]
        public string pr_distance;

        [XmlAttribute]
        public string pr_freeze;

        [XmlAttribute]
        public string pr_locom;

        [XmlAttribute]
        public string pr_vohr;

        [XmlAttribute]
        public string priznak;

        [XmlAttribute]
        public string rab_esr;

        [XmlAttribute]
        public string rab_esr_pr;

        [XmlAttribute]
        public string ser_doc;

        [XmlAttribute]
        public string ser_doc_per;

        [XmlAttribute]
        public string ser_passp;

        [XmlAttribute]
        public string speed;

        [XmlAttribute]
        public string srok_end;

        [XmlAttribute]
        public string strah_komp;

        [XmlAttribute]
        public string street;

        [XmlAttribute]
        public string sum_deliv;

        [XmlAttribute]
        public string sum_pereb;

        [XmlAttribute]
        public string trans_plan;

        [XmlAttribute]
        public string type_pay;

        [XmlAttribute]
        public string val_gr;

        [XmlAttribute]
        public string value;

        [XmlAttribute]
        public string vid;

        [XmlAttribute]
        public string vid_marsh;

        [XmlAttribute]
        public string vid_perev;

        /// <summary>
        /// A List field with XmlElement is serialized as repeated sibling ACTS elements with no
        /// enclosing list element. If no such element is present, the list may stay null, so
        /// callers check for null before iterating, as GetClient does.
        /// </summary>
        [XmlElement("ACTS")]
        public List<OTPR_ACT_v1_3> ACTS;

        /// <summary>
        /// Single-valued child elements such as CIM_INFO are null when the element is absent from
        /// the input.
        /// </summary>
        [XmlElement("CIM_INFO")]
        public OTPR_CIM_INFO_v1_3 CIM_INFO;

        [XmlElement("CLIENT")]
        public List<OTPR_CLIENT_v1_3> CLIENTS;

        [XmlElement("COM_COND")]
        public List<OTPR_COMMERCIAL_CONDITION_v1_3> COMMERCIAL_CONDITIONS;

        [XmlElement("CONT")]
        public List<OTPR_CONTAINER_v1_3> CONTAINERS;

        [XmlElement("OTPRDP")]
        public OTPR_DP_v1_3 OTPRDP;

        [XmlElement("FROM_TO_LOC")]
        public OTPR_FROM_TO_LOC_v1_3 FROM_TO_LOC;

        [XmlElement("JOINT")]
        public List<OTPR_JOINT_v1_3> JOINTS;

        [XmlElement("PAC")]
        public OTPR_PAC_v1_3 PAC;

        /// <summary>
        /// XmlElement with no name uses the field name, so the element is PEREADR_OLD.
        /// </summary>
        [XmlElement]
        public OTPR_PEREADR_OLD_v1_3 PEREADR_OLD;

        [XmlElement("PL")]
        public List<OTPR_PL_v1_3> PAYERS;

        [XmlElement("READR_INFO")]
        public List<OTPR_READR_INFO_v1_3> READR_INFO;

        [XmlElement("RW_STAT")]
        public List<OTPR_RW_STATMENT_v1_3> RW_STATMENTS;

        [XmlElement("SCHEMA")]
        public List<OTPR_SCHEMA_v1_3> SCHEMA;

        [XmlElement("SENDER_DOC")]
        public List<OTPR_SENDER_DOC_v1_3> SENDER_DOCS;

        [XmlElement("SEND_STAT")]
        public List<OTPR_SENDER_STATMENT_v1_3> SENDER_STATMENTS;

        [XmlElement("SHTEMPEL")]
        public List<OTPR_SHTEMPEL_v1_3> SHTEMPELS;

        [XmlElement("SPEC_COND")]
        public List<OTPR_SPEC_COND_v1_3> SPEC_CONDS;

        [XmlElement("TAKS")]
        public List<OTPR_TAKS_v1_3> TAKS;

        [XmlElement("TEXT")]
        public OTPR_TEXT_v1_3 TEXT;

        [XmlElement("VAGON")]
        public List<OTPR_WAGON_v1_3> WAGONS;

        /// <summary>
        /// The base type reports None. Each namespace-bound subclass below overrides this with its
        /// own kind.
        /// </summary>
        protected virtual QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.None;

        /// <summary>
        /// Reads the bytes as a root element with no namespace, matching the XmlRoot of this class.
        /// Any error handling is left to XmlParser.
        /// </summary>
        public static OTPR_v1_3 Deserialize(byte[] bytes)
        {
            return XmlParser.Deserialize<OTPR_v1_3>(bytes);
        }

        /// <summary>
        /// Targets the base tag type instead of OTPR_v1_3, so none of the OTPR-specific fields are
        /// mapped from the input.
        /// </summary>
        public static BaseOTPRTag_v1_3 DeserializeTag(byte[] bytes)
        {
            return XmlParser.Deserialize<BaseOTPRTag_v1_3>(bytes);
        }

        /// <summary>
        /// Returns the first client whose type attribute matches the enum value, or null when
        /// CLIENTS is null or nothing matches. Later duplicates are never returned.
        /// </summary>
        public OTPR_CLIENT_v1_3 GetClient(OTPR_CLIENT_TYPE type)
        {
            if (CLIENTS == null)
                return null;
            foreach (var x in CLIENTS)
                if (x.type == type.ToString("D"))
                    return x;
            return null;
        }

        /// <summary>
        /// Builds a Review-kind change set between the two documents and returns it as a loaded
        /// XmlDocument, or null when GetChanges reports no result. The State of either argument is
        /// not consulted.
        /// </summary>
        public static XmlDocument AnalyseDiff(OTPR_v1_3 doc1, OTPR_v1_3 doc2)
        {
            // Argument order is passed through unchanged, so swapping doc1 and doc2 swaps their
            // roles in the change set.
            var diff = QualeNixDoc_v1_3.GetChanges(doc1, doc2, QualeNixDocChangeKind.Review);

            if (diff == null)
                return null;

            var res = new XmlDocument();
            // The change set is encoded to UTF-8 bytes and parsed again through a MemoryStream.
            // The using block disposes the stream once Load has consumed it, before the document
            // is returned.
            using (var fs = new MemoryStream(diff.Serialize(Encoding.UTF8, false)))
            {
                res.Load(fs);
                return res;
            }
        }
    }

    #region as Project Doc
    /// <summary>
    /// Deserializing with this type requires the root OTPR element to be in the project namespace,
    /// and State then reports Project. A document in another namespace does not match this root.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:project:1.3")]
    public class OTPR_As_ProjectDoc_v1_3 : OTPR_v1_3
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Project;
    }
    #endregion

    #region as Accepted Doc
    /// <summary>
    /// This subclass is bound to the accepted namespace, and its State reports Accept.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:accepted:1.3")]
    public class OTPR_As_AcceptedDoc_v1_3 : OTPR_v1_3
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Accept;
    }
    #endregion

    #region as Resend Doc
    /// <summary>
    /// This subclass is bound to the resend namespace, and its State reports Resend.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:resend:1.3")]
    public class OTPR_As_ResendDoc_v1_3 : OTPR_v1_3
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Resend;
    }
    #endregion

    #region as Reviewed Doc
    /// <summary>
    /// This subclass is bound to the reviewed namespace, and its State reports Review, the same
    /// kind AnalyseDiff passes to GetChanges.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:reviewed:1.3")]
    public class OTPR_As_ReviewedDoc_v1_3 : OTPR_v1_3
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Review;
    }
    #endregion

    #region as Arrived Doc
    /// <summary>
    /// This subclass is bound to the arrived namespace, and its State reports Arrive.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:arrived:1.3")]
    public class OTPR_As_ArrivedDoc_v1_3 : OTPR_v1_3
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Arrive;
    }
    #endregion

    #region as Uncredited Doc
    /// <summary>
    /// This subclass is bound to the uncredited namespace, and its State reports Uncredit.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:uncredited:1.3")]
    public class OTPR_As_UncreditedDoc_v1_3 : OTPR_v1_3
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Uncredit;
    }
    #endregion

    #region as Foreign Doc
    /// <summary>
    /// The namespace is compared exactly as written, character for character, when matching the
    /// root element.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document::foreign:1.3")]
    public class OTPR_As_ForeignDoc_v1_3 : OTPR_v1_3
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Foreign;
    }
    #endregion

    #region as Entered Doc
    /// <summary>
    /// This subclass is bound to its namespace string as written, and its State reports Entered.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document::entered:1.3")]
    public class OTPR_As_EnteredDoc_v1_3 : OTPR_v1_3
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Entered;
    }
    #endregion

    #region as Exited Doc
    /// <summary>
    /// Input must carry exactly this namespace string on its root element for this type to read it,
    /// and its State reports Exited.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc_document::exited:1.3")]
    public class OTPR_As_ExitedDoc_v1_3 : OTPR_v1_3
    {
        protected override QualeNixDocChangeKind GetState() => QualeNixDocChangeKind.Exited;
    }
    #endregion
}

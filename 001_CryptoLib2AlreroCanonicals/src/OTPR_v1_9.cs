/*
 * Models the root OTPR element as a tree for XmlSerializer: scalar details sit in string
 * attributes, while nested parts such as acts, clients, wagons, routes and the CIM block are child
 * elements mapped to the sibling tag classes. Static helpers pass raw bytes to XmlParser.
 * GetClient picks one client by the numeric form of an enum. AnalyseDiff turns the change set from
 * QualeNixDoc_v1_9.GetChanges into an XmlDocument. The subclasses at the end differ only in their
 * root namespace and in the change kind their State property reports, so a single field layout
 * serves every document state.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// The base root has no namespace; the state subclasses below reuse the name OTPR, each under
    /// its own namespace.
    /// </summary>
    [XmlRoot("OTPR")]
    public class OTPR_v1_9 : BaseOTPRTag_v1_9, IOTPR
    {
        /// <summary>
        /// Lists mapped with XmlElement are repeated directly under OTPR with no wrapper, so
        /// several ACTS elements fill this list one entry each.
        /// </summary>
        [XmlElement("ACTS")]
        public List<OTPR_ACT_v1_9> ACTS;

        [XmlAttribute]
        public string apartam;

        [XmlElement("CARRIER")]
        public List<OTPR_CARRIER_v1_9> CARRIERS;

        /// <summary>
        /// Single child elements such as CIM_INFO, OTPRDP, PAC, TEXT, REFUSE_EPD and REISSUE_INFO
        /// stay null when the XML lacks them. Callers must check for null before calling IsEmpty on
        /// them.
        /// </summary>
        [XmlElement("CIM_INFO")]
        public OTPR_CIM_INFO_v1_9 CIM_INFO;

        [XmlElement("CLIENT")]
        public List<OTPR_CLIENT_v1_9> CLIENTS;

        [XmlElement("COM_COND")]
        public List<OTPR_COMMERCIAL_CONDITION_v1_9> COMMERCIAL_CONDITIONS;

        [XmlElement("CONT")]
        public List<OTPR_CONTAINER_v1_9> CONTAINERS;

        [XmlAttribute]
        public string city;

        [XmlAttribute]
        public string country_nazn;

        [XmlAttribute]
        public string country_otpr;

        [XmlAttribute]
        public string date_dover;

        [XmlAttribute]
        public string date_finish;

        [XmlAttribute]
        public string date_grpol;

        [XmlAttribute]
        public string date_otpr;

        [XmlAttribute]
        public string date_plan;

        [XmlAttribute]
        public string date_pr;

        [XmlAttribute]
        public string date_strah_dog;

        [XmlAttribute]
        public string date_strah_dog_recipient;

        [XmlAttribute]
        public string date_vid;

        [XmlAttribute]
        public string deliv_note;

        [XmlAttribute]
        public string distance_way;

        [XmlAttribute]
        public string doc_lang;

        [XmlAttribute]
        public string edoc;

        [XmlAttribute]
        public string esr_nakop;

        [XmlAttribute]
        public string esr_rz_marsh_grot;

        [XmlAttribute]
        public string foreign_not_accept;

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
        public string loader;

        [XmlAttribute]
        public string measure_equip_num;

        [XmlAttribute]
        public string metod;

        [XmlAttribute]
        public string name_strah_komp_recipient;

        [XmlAttribute]
        public string nom_book_pr;

        [XmlAttribute]
        public string nom_strah_polis_recipient;

        /// <summary>
        /// OTPRDP is declared among the attributes, but it is still written as a child element,
        /// because XmlSerializer places attributes on the start tag whatever the field order.
        /// </summary>
        [XmlElement("OTPRDP")]
        public OTPR_DP_v1_9 OTPRDP;

        [XmlAttribute]
        public string nom_doc;

        [XmlAttribute]
        public string nom_dover;

        [XmlAttribute]
        public string nom_marsh_grot;

        [XmlAttribute]
        public string nom_passp;

        [XmlAttribute]
        public string nom_plan;

        [XmlAttribute]
        public string osum;

        [XmlElement("PAC")]
        public OTPR_PAC_v1_9 PAC;

        [XmlElement("PASS_MARK")]
        public List<OTPR_PASS_MARK_v1_9> PASS_MARKS;

        [XmlElement("PL")]
        public List<OTPR_PL_v1_9> PAYERS;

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

        [XmlElement("PROLONGATION")]
        public List<OTPR_PROLONGATION_v1_9> PROLONGATIONS;

        [XmlAttribute]
        public string rab_esr;

        [XmlAttribute]
        public string rab_esr_pr;

        [XmlElement("REFUSE_EPD")]
        public OTPR_REFUSE_EPD_v1_9 REFUSE_EPD;

        [XmlElement("REISSUE_INFO")]
        public OTPR_REISSUE_v1_9 REISSUE_INFO;

        /// <summary>
        /// ROUTE and SCHEMA keep their element names as the field names, unlike most lists here,
        /// which use plural field names.
        /// </summary>
        [XmlElement("ROUTE")]
        public List<OTPR_ROUTE_v1_9> ROUTE;

        [XmlElement("RW_STAT")]
        public List<OTPR_RW_STATMENT_v1_9> RW_STATMENTS;
       
        [XmlElement("SCHEMA")]
        public List<OTPR_SCHEMA_v1_9> SCHEMA;   

        [XmlElement("SENDER_DOC")]
        public List<OTPR_SENDER_DOC_v1_9> SENDER_DOCS;

        [XmlElement("SEND_STAT")]
        public List<OTPR_SENDER_STATMENT_v1_9> SENDER_STATMENTS;

        [XmlAttribute]
        public string ser_doc;

        [XmlAttribute]
        public string ser_passp;

        [XmlElement("SHTEMPEL")]
        public List<OTPR_SHTEMPEL_v1_9> SHTEMPELS;

        [XmlAttribute]
        public string speed;

        [XmlAttribute]
        public string srok_end;

        [XmlAttribute]
        public string strah_komp;

        [XmlAttribute]
        public string strah_komp_recipient;
        
        [XmlAttribute]
        public string street;

        [XmlAttribute]
        public string sum_deliv;

        [XmlAttribute]
        public string sum_pereb;

        [XmlElement("SPEC_COND")]
        public List<OTPR_SPEC_COND_v1_9> SPEC_CONDS;
        
        [XmlAttribute]
        public string type_pay;

        [XmlAttribute]
        public string use_recipient_warrant;

        [XmlAttribute]
        public string use_sender_warrant;

        [XmlAttribute]
        public string val_gr;

        [XmlAttribute]
        public string value;

        [XmlAttribute]
        public string vid;

        [XmlAttribute]
        public string vid_marsh;

        [XmlAttribute]
        public string vid_nakaz_pr;

        [XmlAttribute]
        public string vid_perev;

        [XmlAttribute]
        public string vmd_date_declar;

        [XmlAttribute]
        public string vmd_nom_custom;

        [XmlAttribute]
        public string vmd_nom_declar;

        [XmlAttribute]
        public string vmd_year_declar;

        /// <summary>
        /// A document can hold several TAKS elements, each with its own coefficient and exceptional
        /// tariff settings.
        /// </summary>
        [XmlElement("TAKS")]
        public List<OTPR_TAKS_v1_9> TAKS;

        [XmlElement("TEXT")]
        public OTPR_TEXT_v1_9 TEXT;

        [XmlElement("FRONTIER_MARK")]
        public List<OTPR_FRONTIER_MARK_v1_9> FRONTIER_MARKS;
        
        [XmlElement("VAGON")]
        public List<OTPR_WAGON_v1_9> WAGONS;

        /// <summary>
        /// XmlIgnore keeps State out of the XML; the value is computed on each read through the
        /// virtual GetState.
        /// </summary>
        [XmlIgnore]
        public QualeNixDocChangeKind State { get { return GetState();} }

        /// <summary>
        /// The base type reports None; each namespaced subclass overrides this to report the state
        /// its root namespace stands for.
        /// </summary>
        protected virtual QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.None; }

        /// <summary>
        /// The parsing itself is left to XmlParser; this method only fixes OTPR_v1_9 as the target
        /// type.
        /// </summary>
        public static OTPR_v1_9 Deserialize(byte[] bytes)
        {
            return XmlParser.Deserialize<OTPR_v1_9>(bytes);
        }

        /// <summary>
        /// Same as Deserialize, but targets BaseOTPRTag_v1_9, so the caller gets back the shared
        /// base type.
        /// </summary>
        public static BaseOTPRTag_v1_9 DeserializeTag(byte[] bytes)
        {
            return XmlParser.Deserialize<BaseOTPRTag_v1_9>(bytes);
        }
        
        /// <summary>
        /// Returns the first client whose type string equals the enum's decimal form, or null when
        /// CLIENTS is null or nothing matches.
        /// </summary>
        public OTPR_CLIENT_v1_9 GetClient(OTPR_CLIENT_TYPE type)
        {
            if (CLIENTS == null) return null;

            foreach (var client in CLIENTS)
                if (client.type == type.ToString("D"))
                    return client;

            return null;
        }

        /// <summary>
        /// Compares the two documents with the Review change kind and returns the change set as a
        /// loaded XmlDocument, or null when GetChanges returns null.
        /// </summary>
        public static XmlDocument AnalyseDiff(OTPR_v1_9 doc1, OTPR_v1_9 doc2)
        {
            var changes = QualeNixDoc_v1_9.GetChanges(doc1, doc2, QualeNixDocChangeKind.Review);

            // A null result from GetChanges is passed on as null, and no empty XmlDocument is
            // built.
            if (changes == null) return null;

            var result = new XmlDocument();
            // The change set is serialized to UTF-8 bytes and read back through a MemoryStream.
            // The using block disposes the stream once Load has copied its content into result.
            using (var stream = new MemoryStream(changes.Serialize(Encoding.UTF8, false)))
            {
                result.Load(stream);
                return result;
            }
        }
    }

    /// <summary>
    /// Each state subclass only swaps the root namespace and the change kind. Serializing an
    /// instance writes OTPR under that namespace, and State reports the matching kind.
    /// </summary>
    [XmlRoot(Namespace = "uz:rwc:document:project:1.9", ElementName = "OTPR")]
    public class OTPR_As_ProjectDoc_v1_9 : OTPR_v1_9
    {
        /// <summary>
        /// Instances of this type report Project.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Project; }
    }

    [XmlRoot(Namespace = "uz:rwc:document:accepted:1.9", ElementName = "OTPR")]
    public class OTPR_As_AcceptedDoc_v1_9 : OTPR_v1_9
    {
        /// <summary>
        /// Instances of this type report Accept.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Accept; }
    }

    [XmlRoot(Namespace = "uz:rwc:document:resend:1.9", ElementName = "OTPR")]
    public class OTPR_As_ResendDoc_v1_9 : OTPR_v1_9
    {
        /// <summary>
        /// Instances of this type report Resend.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Resend; }
    }

    [XmlRoot(Namespace = "uz:rwc:document:reviewed:1.9", ElementName = "OTPR")]
    public class OTPR_As_ReviewedDoc_v1_9 : OTPR_v1_9
    {
        /// <summary>
        /// Instances of this type report Review, the same kind AnalyseDiff passes to GetChanges.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Review; }
    }

    [XmlRoot(Namespace = "uz:rwc:document:arrived:1.9", ElementName = "OTPR")]
    public class OTPR_As_ArrivedDoc_v1_9 : OTPR_v1_9
    {
        /// <summary>
        /// Instances of this type report Arrive.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Arrive; }
    }

    [XmlRoot(Namespace = "uz:rwc:document:uncredited:1.9", ElementName = "OTPR")]
    public class OTPR_As_UncreditedDoc_v1_9 : OTPR_v1_9
    {
        /// <summary>
        /// Instances of this type report Uncredit.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Uncredit; }
    }

    [XmlRoot(Namespace = "uz:rwc:document::foreign:1.9", ElementName = "OTPR")]
    public class OTPR_As_ForeignDoc_v1_9 : OTPR_v1_9
    {
        /// <summary>
        /// Instances of this type report Foreign.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Foreign; }
    }

    [XmlRoot(Namespace = "uz:rwc:document::entered:1.9", ElementName = "OTPR")]
    public class OTPR_As_EnteredDoc_v1_9 : OTPR_v1_9
    {
        /// <summary>
        /// Instances of this type report Entered.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Entered; }
    }

    [XmlRoot(Namespace = "uz:rwc_document::exited:1.9", ElementName = "OTPR")]
    public class OTPR_As_ExitedDoc_v1_9 : OTPR_v1_9
    {
        /// <summary>
        /// Instances of this type report Exited.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Exited; }
    }
}

/*
 * Maps the version 1.2 transport waybill to XML for XmlSerializer through public string attributes
 * and child-element fields. It also defines an ACTS child tag, a client-type enum and six
 * subclasses that differ only in the root namespace and the state they report. Callers read bytes
 * through XmlParser.Deserialize into OTPR_v1_2, and the State property asks the virtual GetState.
 * A plain OTPR_v1_2 reports None, while each As_* subclass reports its own kind. AnalyseDiff
 * passes two waybills to QualeNixDoc_v1_2.GetChanges and turns the serialized difference into an
 * XmlDocument.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// XmlRoot only takes effect when an act is serialized on its own. Inside OTPR, the element
    /// name comes from the XmlElement("ACTS") on the ACTS list.
    /// </summary>
    [XmlRoot("ACTS")]
    public class OTPR_ACT_v1_2 : BaseOTPRTag_v1_2
    {
        /// <summary>
        /// Every attribute is a string that starts as null. An attribute missing from the XML stays
        /// null, and XmlSerializer writes no attribute for a null string, so a read-then-write
        /// round trip does not add empty attributes.
        /// </summary>
        [XmlAttribute]
        public string date_akt = null;
        [XmlAttribute]
        public string date_dved = null;
        [XmlAttribute]
        public string date_k = null;
        [XmlAttribute]
        public string date_n = null;
        [XmlAttribute]
        public string esr_akt = null;
        [XmlAttribute]
        public string kod_prichina = null;
        [XmlAttribute]
        public string nom_akt = null;
        [XmlAttribute]
        public string nom_dved = null;
        [XmlAttribute]
        public string place = null;
        [XmlAttribute]
        public string place_de = null;
        [XmlAttribute]
        public string prichina_akt = null;
        [XmlAttribute]
        public string ser_dved = null;
        [XmlAttribute]
        public string type = null;
        [XmlAttribute]
        public string vagon_nom = null;
        
        /// <summary>
        /// Returns true only when all fourteen attributes are null. An attribute that is present
        /// but blank is an empty string, not null, so the act counts as non-empty. Any attribute
        /// added to this class must also be added to this check, or acts holding only that
        /// attribute will look empty.
        /// </summary>
        public bool IsEmpty()
        {
            return this.date_akt == null &&
                   this.date_dved == null &&
                   this.date_k == null &&
                   this.date_n == null &&
                   this.esr_akt == null &&
                   this.kod_prichina == null &&
                   this.nom_akt == null &&
                   this.nom_dved == null &&
                   this.place == null &&
                   this.place_de == null &&
                   this.prichina_akt == null &&
                   this.ser_dved == null &&
                   this.type == null &&
                   this.vagon_nom == null;
        }
    }

    /// <summary>
    /// Перечисление USCARGO:Уточнение отправителя
    /// </summary>
    public enum OTPR_CLIENT_TYPE
    {
        /// <summary>
        /// Отправитель
        /// </summary>
        SENDER = 1,
        /// <summary>
        /// Получатель
        /// </summary>
        RECEPIENT = 2
    }

    /// <summary>
    /// Транспортная накладная
    /// </summary>
    [XmlRoot("OTPR")]
    public class OTPR_v1_2 : BaseOTPRTag_v1_2, IOTPR
    {
        /// <summary>
        /// All waybill attributes are kept as raw strings with no parsing, so dates, codes and sums
        /// pass through exactly as written in the XML.
        /// </summary>
        [XmlAttribute]
        public string admin_nazn = null;
        [XmlAttribute]
        public string admin_otpr = null;
        [XmlAttribute]
        public string apartam = null;
        [XmlAttribute]
        public string country_nazn = null;
        [XmlAttribute]
        public string country_otpr = null;
        [XmlAttribute]
        public string city = null;
        [XmlAttribute]
        public string danger = null;
        [XmlAttribute]
        public string date_dover = null;
        [XmlAttribute]
        public string date_otpr = null;
        [XmlAttribute]
        public string date_otpr_real = null;
        [XmlAttribute]
        public string date_plan = null;
        [XmlAttribute]
        public string date_pr = null;
        [XmlAttribute]
        public string date_grpol = null;
        [XmlAttribute]
        public string date_strah_dog = null;
        [XmlAttribute]
        public string date_vid = null;
        [XmlAttribute]
        public string deliv_note = null;
        [XmlAttribute]
        public string distance_way = null;
        [XmlAttribute]
        public string esr_nakop = null;
        [XmlAttribute]
        public string esr_name_nazn = null;
        [XmlAttribute]
        public string esr_name_nazn_real = null;
        [XmlAttribute]
        public string esr_nazn = null;
        [XmlAttribute]
        public string esr_nazn_real = null;
        [XmlAttribute]
        public string esr_otpr = null;
        [XmlAttribute]
        public string esr_otpr_per = null;
        [XmlAttribute]
        public string esr_otpr_real = null;
        [XmlAttribute]
        public string esr_rz_marsh_grot = null;
        [XmlAttribute]
        public string freeze = null;
        [XmlAttribute]
        public string house = null;
        [XmlAttribute]
        public string kod_doc = null;
        [XmlAttribute]
        public string kod_gng = null;
        [XmlAttribute]
        public string kod_marsh_grot = null;
        [XmlAttribute]
        public string kol_conductor = null;
        [XmlAttribute]
        public string loader = null;
        [XmlAttribute]
        public string metod = null;
        [XmlAttribute]
        public string name_otpr_per = null;
        [XmlAttribute]
        public string nom_book_pr = null;
        [XmlAttribute]
        public string nom_card = null;
        [XmlAttribute]
        public string nom_declar = null;
        [XmlAttribute]
        public string nom_doc = null;
        [XmlAttribute]
        public string nom_doc_per = null;
        [XmlAttribute]
        public string nom_dover = null;
        [XmlAttribute]
        public string nom_oon = null;
        [XmlAttribute]
        public string nom_passp = null;
        [XmlAttribute]
        public string nom_plan = null;
        [XmlAttribute]
        public string nom_polis = null;
        [XmlAttribute]
        public string nom_marsh_grot = null;
        [XmlAttribute]
        public string osum = null;
        [XmlAttribute]
        public string p_danger = null;
        [XmlAttribute]
        public string pr_distance = null;
        [XmlAttribute]
        public string pr_freeze = null;
        [XmlAttribute]
        public string pr_locom = null;
        [XmlAttribute]
        public string pr_vohr = null;
        [XmlAttribute]
        public string priznak = null;
        [XmlAttribute]
        public string rab_esr = null;
        [XmlAttribute]
        public string rab_esr_pr = null;
        [XmlAttribute]
        public string ser_doc = null;
        [XmlAttribute]
        public string ser_doc_per = null;
        [XmlAttribute]
        public string ser_passp = null;
        [XmlAttribute]
        public string speed = null;
        [XmlAttribute]
        public string srok_end = null;
        [XmlAttribute]
        public string strah_komp = null;
        [XmlAttribute]
        public string street = null;
        [XmlAttribute]
        public string sum_deliv = null;
        [XmlAttribute]
        public string sum_pereb = null;
        [XmlAttribute]
        public string trans_plan = null;
        [XmlAttribute]
        public string type_pay = null;
        [XmlAttribute]
        public string val_gr = null;
        [XmlAttribute]
        public string value = null;
        [XmlAttribute]
        public string vid = null;
        [XmlAttribute]
        public string vid_marsh = null;
        [XmlAttribute]
        public string vid_perev = null;

        /// <summary>
        /// Because XmlElement is placed on a List, each repeated ACTS element becomes one entry
        /// with no wrapper element around them. The other list fields below work the same way.
        /// </summary>
        [XmlElement("ACTS")]
        public List<OTPR_ACT_v1_2> ACTS = null;
        [XmlElement("CIM_INFO")]
        public OTPR_CIM_INFO_v1_2 CIM_INFO = null;
        [XmlElement("CLIENT")]
        public List<OTPR_CLIENT_v1_2> CLIENTS = null;
        [XmlElement("COM_COND")]
        public List<OTPR_COMMERCIAL_CONDITION_v1_2> COMMERCIAL_CONDITIONS = null;
        [XmlElement("CONT")]
        public List<OTPR_CONTAINER_v1_2> CONTAINERS = null;
        [XmlElement("OTPRDP")]
        public OTPR_DP_v1_2 OTPRDP = null;
        [XmlElement("FROM_TO_LOC")]
        public OTPR_FROM_TO_LOC_v1_2 FROM_TO_LOC = null;
        [XmlElement("JOINT")]
        public List<OTPR_JOINT_v1_2> JOINTS = null;
        [XmlElement("PAC")]
        public OTPR_PAC_v1_2 PAC = null;
        /// <summary>
        /// XmlElement with no name uses the field name, so this maps to an element literally named
        /// PEREADR_OLD.
        /// </summary>
        [XmlElement()]
        public OTPR_PEREADR_OLD_v1_2 PEREADR_OLD = null;
        [XmlElement("PL")]
        public List<OTPR_PL_v1_2> PAYERS = null;
        [XmlElement("READR_INFO")]
        public List<OTPR_READR_INFO_v1_2> READR_INFO = null;
        [XmlElement("RW_STAT")]
        public List<OTPR_RW_STATMENT_v1_2> RW_STATMENTS = null;
        [XmlElement("SCHEMA")]
        public List<OTPR_SCHEMA_v1_2> SCHEMA = null;
        [XmlElement("SENDER_DOC")]
        public List<OTPR_SENDER_DOC_v1_2> SENDER_DOCS = null;
        [XmlElement("SEND_STAT")]
        public List<OTPR_SENDER_STATMENT_v1_2> SENDER_STATMENTS = null;
        [XmlElement("SHTEMPEL")]
        public List<OTPR_SHTEMPEL_v1_2> SHTEMPELS = null;
        [XmlElement("SPEC_COND")]
        public List<OTPR_SPEC_COND_v1_2> SPEC_CONDS = null;
        [XmlElement("TAKS")]
        public List<OTPR_TAKS_v1_2> TAKS = null;
        [XmlElement("TEXT")]
        public OTPR_TEXT_v1_2 TEXT = null;
        [XmlElement("VAGON")]
        public List<OTPR_WAGON_v1_2> WAGONS = null;

        
        /// <summary>
        /// XmlIgnore keeps State out of the XML. The value is not stored anywhere; it is worked out
        /// from the runtime class on every read, and the property has no setter.
        /// </summary>
        [XmlIgnore]
        public QualeNixDocChangeKind State
        {
            get
            {
                return GetState();
            }
        }

        /// <summary>
        /// The base waybill reports None. Each subclass overrides this to return the state matching
        /// its root namespace.
        /// </summary>
        protected virtual QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.None;
        }

        /// <summary>
        /// Обертка над SDK
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static OTPR_v1_2 Deserialize(byte[] bytes)
        {
            return XmlParser.Deserialize<OTPR_v1_2>(bytes);
        }

        /// <summary>
        /// Returns the base tag type, so the caller must cast before reaching the fields of a
        /// particular tag.
        /// </summary>
        public static BaseOTPRTag_v1_2 DeserializeTag(byte[] bytes)
        {
            return XmlParser.Deserialize<BaseOTPRTag_v1_2>(bytes);
        }

        /// <summary>
        /// Возвращает реквизиты клиента
        /// </summary>
        /// <param name="type">тип клиента</param>
        /// <returns>реквизиты клиента, если найдены, в противном случае Null</returns>
        public OTPR_CLIENT_v1_2 GetClient(OTPR_CLIENT_TYPE type)
        {
            // A waybill with no CLIENT elements gives null instead of throwing.
            if (CLIENTS == null)
                return null;
            //ищем клиента
            foreach (var c in CLIENTS)
            {
                // ToString("D") yields the enum's decimal value, so SENDER compares against "1"
                // and RECEPIENT against "2". The match is an exact string comparison, so a value
                // like "01" or " 1" will not match. When several clients share a type, the first
                // in document order wins.
                if (c.type == type.ToString("D"))
                {
                    return c;
                }
            }
            return null;
        }


        public static XmlDocument AnalyseDiff(OTPR_v1_2 doc1, OTPR_v1_2 doc2)
        {
            // The two waybills are compared with the Review kind. When GetChanges returns null,
            // the caller gets null and no XmlDocument is built.
            var diff = QualeNixDoc_v1_2.GetChanges(doc1, doc2, QualeNixDocChangeKind.Review);
            if (diff == null)
                return null;
            var diffDoc = new XmlDocument();
            // The difference is serialized to UTF-8 bytes and loaded back into a DOM. The stream
            // is disposed only after Load has read it completely, so returning from inside the
            // using block is fine.
            using (var diffStream = new MemoryStream(diff.Serialize(System.Text.Encoding.UTF8, false)))
            {
                diffDoc.Load(diffStream);
                return diffDoc;
            }
        }   
    }

    /// <summary>
    /// Транспортная накладная (для случая, когда документ является проектом).
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:project:1.2")]
    public class OTPR_As_ProjectDoc_v1_2 : OTPR_v1_2
    {
        /// <summary>
        /// Each subclass ties one root namespace to one state. A waybill read with the project
        /// namespace reports Project here.
        /// </summary>
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Project;
        }
    }

    /// <summary>
    /// Транспортная накладная (для случая, когда документ принят на ЕТ).
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:accepted:1.2")]
    public class OTPR_As_AcceptedDoc_v1_2 : OTPR_v1_2
    {
        /// <summary>
        /// The accepted namespace maps to Accept.
        /// </summary>
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Accept;
        }
    }

    /// <summary>
    /// Транспортная накладная (для случая, когда документ отправлен повторно).
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:resend:1.2")]
    public class OTPR_As_ResendDoc_v1_2 : OTPR_v1_2
    {
        /// <summary>
        /// The resend namespace maps to Resend.
        /// </summary>
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Resend;
        }
    }

    /// <summary>
    /// Транспортная накладная (для случая, когда документ прибыл на РЖД и ожидает подтверждения перед отправкой на ЕТ).
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:reviewed:1.2")]
    public class OTPR_As_ReviewedDoc_v1_2 : OTPR_v1_2
    {
        /// <summary>
        /// The reviewed namespace maps to Review, the same kind AnalyseDiff passes to GetChanges.
        /// </summary>
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Review;
        }
    }

    /// <summary>
    /// Транспортная накладная (для случая, когда документ прибыл на РЖД и принят окончательно).
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:arrived:1.2")]
    public class OTPR_As_ArrivedDoc_v1_2 : OTPR_v1_2
    {
        /// <summary>
        /// The arrived namespace maps to Arrive.
        /// </summary>
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Arrive;
        }
    }
    
    /// <summary>
    /// Транспортная накладная (для случая, когда документ не зачислен). В этом состоянии документ не будет передан получателю.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:uncredited:1.2")]
    public class OTPR_As_UncreditedDoc_v1_2 : OTPR_v1_2
    {
        /// <summary>
        /// The uncredited namespace maps to Uncredit.
        /// </summary>
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Uncredit;
        }
    }
}

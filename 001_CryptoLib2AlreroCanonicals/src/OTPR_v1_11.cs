/*
 * Models one shipment document as a tree of XML-serializable objects. String fields become
 * attributes of the OTPR element, while list and object fields become its child elements, each
 * typed by a version 1.11 tag class. Byte arrays become these objects through XmlParser, and the
 * lookup methods return the first client or payer whose type text matches an enum value. A family
 * of subclasses binds the same OTPR element to different XML namespaces, and each one overrides
 * GetState so that the State property reports which document kind the object was built as.
 * AnalyseDiff passes two documents to QualeNixDoc_v1_11.GetChanges and returns the resulting
 * change tree as a loaded XmlDocument.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// Отправка 
    /// </summary>
    [XmlRoot("OTPR")]
    public class OTPR_v1_11 : BaseOTPRTag_v1_11, IOTPR 
    {

        /// <summary>
        /// Each plain string field maps to an XML attribute with the same name and keeps its text
        /// unparsed, so dates, sums and flags all arrive as strings. An attribute that is absent
        /// from the input leaves its field null.
        /// </summary>
        [XmlAttribute()]
        public string apartam;
        [XmlAttribute()]
        public string city;
        [XmlAttribute()]
        public string country_nazn;
        [XmlAttribute()]
        public string country_otpr;
        [XmlAttribute()]
        public string date_dover;
        [XmlAttribute()]
        public string date_finish;
        [XmlAttribute()]
        public string date_grpol;
        [XmlAttribute()]
        public string date_otpr;
        [XmlAttribute()]
        public string date_plan;
        [XmlAttribute()]
        public string date_pr;
        [XmlAttribute()]
        public string date_strah_dog;
        [XmlAttribute()]
        public string date_strah_dog_recipient;
        [XmlAttribute()]
        public string date_vid;
        [XmlAttribute()]
        public string deliv_note;
        [XmlAttribute()]
        public string distance_way;
        [XmlAttribute()]
        public string doc_lang;
        [XmlAttribute()]
        public string edoc;
        [XmlAttribute()]
        public string esr_nakop;
        [XmlAttribute()]
        public string esr_rz_marsh_grot;
        [XmlAttribute()]
        public string f1;
        [XmlAttribute()]
        public string f2;
        [XmlAttribute()]
        public string f3;
        [XmlAttribute()]
        public string f4;
        [XmlAttribute()]
        public string f5;
        [XmlAttribute()]
        public string foreign_not_accept;
        [XmlAttribute()]
        public string freeze;
        [XmlAttribute()]
        public string house;
        [XmlAttribute()]
        public string kod_doc;
        [XmlAttribute()]
        public string kod_gng;
        [XmlAttribute()]
        public string kod_marsh_grot;
        [XmlAttribute()]
        public string loader;
        [XmlAttribute()]
        public string measure_equip_num;
        /// <summary>
        /// Метод
        /// </summary>
        [XmlAttribute()]
        public string metod;
        [XmlAttribute()]
        public string name_strah_komp_recipient;
        [XmlAttribute()]
        public string nom_book_pr;
        [XmlAttribute()]
        public string nom_strah_polis_recipient;
        [XmlAttribute()]
        public string nom_doc;
        [XmlAttribute()]
        public string nom_dover;
        [XmlAttribute()]
        public string nom_marsh_grot;
        [XmlAttribute()]
        public string nom_passp;
        [XmlAttribute()]
        public string nom_plan;
        [XmlAttribute()]
        public string osum;
        [XmlAttribute()]
        public string pr_distance;
        [XmlAttribute()]
        public string pr_freeze;
        [XmlAttribute()]
        public string pr_locom;
        [XmlAttribute()]
        public string pr_vohr;
        [XmlAttribute()]
        public string priznak;
        [XmlAttribute()]
        public string rab_esr;
        [XmlAttribute()]
        public string rab_esr_pr;
        [XmlAttribute()]
        public string ser_doc;
        [XmlAttribute()]
        public string ser_passp;
        [XmlAttribute()]
        public string speed;
        [XmlAttribute()]
        public string srok_end;
        [XmlAttribute()]
        public string strah_komp;
        [XmlAttribute()]
        public string strah_komp_recipient;
        [XmlAttribute()]
        public string street;
        [XmlAttribute()]
        public string sum_deliv;
        [XmlAttribute()]
        public string sum_pereb;
        [XmlAttribute()]
        public string type_pay;
        [XmlAttribute()]
        public string use_recipient_warrant;
        [XmlAttribute()]
        public string use_sender_warrant;
        [XmlAttribute()]
        public string val_gr;
        [XmlAttribute()]
        public string value;
        [XmlAttribute()]
        public string vid;
        [XmlAttribute()]
        public string vid_marsh;
        [XmlAttribute()]
        public string vid_nakaz_pr;
        /// <summary>
        /// Вид перевозки
        /// </summary>
        [XmlAttribute()]
        public string vid_perev;
        [XmlAttribute()]
        public string vmd_date_declar;
        [XmlAttribute()]
        public string vmd_nom_custom;
        [XmlAttribute()]
        public string vmd_nom_declar;
        [XmlAttribute()]
        public string vmd_year_declar;
        /// <summary>
        /// Each list field collects every repeated child element with the given tag directly under
        /// OTPR, in document order. No wrapper element surrounds the items.
        /// </summary>
        [XmlElement("ACTS")]
        public List<OTPR_ACT_v1_11> ACTS;
        [XmlElement("CARRIER")]
        public List<OTPR_CARRIER_v1_11> CARRIERS;
        /// <summary>
        /// Single-object fields such as this one take one child element with the named tag.
        /// </summary>
        [XmlElement("CIM_INFO")]
        public OTPR_CIM_INFO_v1_11 CIM_INFO;
        [XmlElement("CLIENT")]
        public List<OTPR_CLIENT_v1_11> CLIENTS;
        [XmlElement("COM_COND")]
        public List<OTPR_COMMERCIAL_CONDITION_v1_11> COMMERCIAL_CONDITIONS;
        [XmlElement("CONT")]
        public List<OTPR_CONTAINER_v1_11> CONTAINERS;
        [XmlElement("FRONTIER_MARK")]
        public List<OTPR_FRONTIER_MARK_v1_11> FRONTIER_MARKS;
        [XmlElement("OTPRDP")]
        public OTPR_DP_v1_11 OTPRDP;
        [XmlElement("PAC")]
        public OTPR_PAC_v1_11 PAC;
        [XmlElement("PASS_MARK")]
        public List<OTPR_PASS_MARK_v1_11> PASS_MARKS;
        /// <summary>
        /// Плательщики
        /// </summary>
        [XmlElement("PL")]
        public List<OTPR_PL_v1_11> PAYERS;
        [XmlElement("PROLONGATION")]
        public List<OTPR_PROLONGATION_v1_11> PROLONGATIONS;
        [XmlElement("REFUSE_EPD")]
        public OTPR_REFUSE_EPD_v1_11 REFUSE_EPD;
        [XmlElement("REISSUE_INFO")]
        public OTPR_REISSUE_v1_11 REISSUE_INFO;
        [XmlElement("ROUTE")]
        public List<OTPR_ROUTE_v1_11> ROUTE;
        [XmlElement("RW_STAT")]
        public List<OTPR_RW_STATMENT_v1_11> RW_STATMENTS;
        [XmlElement("SCHEMA")]
        public List<OTPR_SCHEMA_v1_11> SCHEMA;
        [XmlElement("SENDER_DOC")]
        public List<OTPR_SENDER_DOC_v1_11> SENDER_DOCS;
        [XmlElement("SEND_STAT")]
        public List<OTPR_SENDER_STATMENT_v1_11> SENDER_STATMENTS;
        [XmlElement("SHTEMPEL")]
        public List<OTPR_SHTEMPEL_v1_11> SHTEMPELS;
        [XmlElement("SPEC_COND")]
        public List<OTPR_SPEC_COND_v1_11> SPEC_CONDS;
        [XmlElement("TAKS")]
        public List<OTPR_TAKS_v1_11> TAKS;
        [XmlElement("TEXT")]
        public OTPR_TEXT_v1_11 TEXT;
        [XmlElement("VAGON")]
        public List<OTPR_WAGON_v1_11> WAGONS;

        /// <summary>
        /// Получить сост. документа по его аттрибуту Namespace
        /// </summary>
        [XmlIgnore()]
        public QualeNixDocChangeKind State { get { return GetState(); } }
        /// <summary>
        /// The base class reports None. The namespace-bound subclasses below override this method,
        /// so the state depends on which concrete type was built, not on any attribute value inside
        /// the document. State is marked XmlIgnore and is never written to XML.
        /// </summary>
        protected virtual QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.None; }

        /// <summary>
        /// Конвертация из массива байтов в объект
        /// </summary>
        /// <param name="bytes"> Массив байт </param>
        /// <returns> Объект загруженный из массива байт </returns>
        public static OTPR_v1_11 Deserialize(byte[] bytes)
        {
            // The requested type is the base class, whose own GetState returns None. The
            // subclasses below carry the namespaced roots.
            return XmlParser.Deserialize<OTPR_v1_11>(bytes);
        }

        /// <summary>
        /// Конвертация из массива байтов в объект
        /// </summary>
        /// <param name="bytes"> Массив байт </param>
        /// <returns> Объект загруженный из массива байт </returns>
        public static BaseOTPRTag_v1_11 DeserializeTag(byte[] bytes)
        {
            // Parses the same way, but types the result as BaseOTPRTag_v1_11 rather than as a full
            // shipment document.
            return XmlParser.Deserialize<BaseOTPRTag_v1_11>(bytes); 
        }

        /// <summary>
        /// Получить клиента по его типу.
        /// </summary>
        /// <param name="type"> Тип клиента </param>
        /// <returns> Клиент </returns>
        public OTPR_CLIENT_v1_11 GetClient(OTPR_CLIENT_TYPE type)
        {
            // A null list means no CLIENT element was stored. The method returns null in that
            // case, and it also returns null when no client matches, so callers cannot tell the
            // two cases apart.
            if (CLIENTS == null)
                return null;
            // ToString("D") formats the enum as its decimal integer value, so the type attribute
            // must hold that number exactly. For example, a member whose value is 2 matches only
            // the text "2", not the member name and not " 2". Comparison is exact string equality,
            // and if several clients share a type, the first one in list order wins.
            foreach (var client in CLIENTS)
                if (client.type == type.ToString("D"))
                    return client;
            return null;
        }

        /// <summary>
        /// Получить плательщика по типу
        /// </summary>
        /// <param name="type"> Тип плательщика </param>
        /// <returns> Плательщик </returns>
        public OTPR_PL_v1_11 GetPayer(OTPR_PL_v1_11.TYPE type)
        {
            // Follows the same null handling as GetClient: a missing PL list and a missing match
            // both yield null.
            if (PAYERS == null)
                return null;
            // Payer types are also matched by the enum's decimal value as text, and the first
            // match in list order is returned.
            foreach (var payer in PAYERS)
                if (payer.type == type.ToString("D"))
                    return payer;
            return null;
        }

        /// <summary>
        /// Анализ и возврат xml со всеми изменениями между doc1 и doc2.
        /// Изменения упакованы в теги, как дочерние узлы.
        /// </summary>
        /// <param name="doc1"> Документ с которым идет сравнение </param>
        /// <param name="doc2"> Сравниваемый документ </param>
        /// <returns> Документ с изменениями </returns>
        public static XmlDocument AnalyseDiff(OTPR_v1_11 doc1, OTPR_v1_11 doc2)
        {
            // Every comparison made here uses the Review change kind, whatever state either
            // document has.
            BaseChange_v1_11 change = QualeNixDoc_v1_11.GetChanges(doc1, doc2, QualeNixDocChangeKind.Review);
            // A null change tree leads to a null return rather than an empty XmlDocument, so
            // callers must check for null.
            if (change == null) return null;
            XmlDocument xdoc = new XmlDocument();
            // The change tree is serialized to UTF-8 bytes and reparsed from memory, so the caller
            // receives a DOM that can be navigated and edited.
            using (MemoryStream ms = new MemoryStream(change.Serialize(System.Text.Encoding.UTF8, false)))
            {
                // Load reads the whole stream before returning, so disposing the MemoryStream when
                // the using block exits does not affect the returned document.
                xdoc.Load(ms);
                return xdoc;
            }
        }

    }

    /// <summary>
    /// Отправка
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:project:1.11")]
    public class OTPR_As_ProjectDoc_v1_11 : OTPR_v1_11
    {

        /// <summary>
        /// Objects deserialized under the project namespace report the Project state.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Project; }
    }

    /// <summary>
    /// Отправка
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:accepted:1.11")]
    public class OTPR_As_AcceptedDoc_v1_11 : OTPR_v1_11
    {
        /// <summary>
        /// Objects deserialized under the accepted namespace report the Accept state.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Accept; }
    }

    /// <summary>
    /// Отправка
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:resend:1.11")]
    public class OTPR_As_ResendDoc_v1_11 : OTPR_v1_11
    {
        /// <summary>
        /// Objects deserialized under the resend namespace report the Resend state.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Resend; }
    }

    /// <summary>
    /// Отправка
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:reviewed:1.11")]
    public class OTPR_As_ReviewedDoc_v1_11 : OTPR_v1_11
    {
        /// <summary>
        /// Reports Review, the same kind that AnalyseDiff passes to GetChanges.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Review; }
    }

    /// <summary>
    /// Отправка
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:arrived:1.11")]
    public class OTPR_As_ArrivedDoc_v1_11 : OTPR_v1_11
    {
        /// <summary>
        /// Objects deserialized under the arrived namespace report the Arrive state.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Arrive; }
    }

    /// <summary>
    /// Отправка
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:uncredited:1.11")]
    public class OTPR_As_UncreditedDoc_v1_11 : OTPR_v1_11
    {
        /// <summary>
        /// Objects deserialized under the uncredited namespace report the Uncredit state.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Uncredit; }
    }

    /// <summary>
    /// Отправка
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document::foreign:1.11")]
    public class OTPR_As_ForeignDoc_v1_11 : OTPR_v1_11
    {
        /// <summary>
        /// Reports Foreign. The root namespace text must match the incoming document exactly for
        /// this type to be used.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Foreign; }
    }

    /// <summary>
    /// Отправка
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document::entered:1.11")]
    public class OTPR_As_EnteredDoc_v1_11 : OTPR_v1_11
    {
        /// <summary>
        /// Reports Entered for documents read under this root namespace.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Entered; }
    }

    /// <summary>
    /// Отправка
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc_document::exited:1.11")]
    public class OTPR_As_ExitedDoc_v1_11 : OTPR_v1_11
    {
        /// <summary>
        /// Reports Exited for documents read under this root namespace. The namespace string is
        /// matched character for character.
        /// </summary>
        protected override QualeNixDocChangeKind GetState() { return QualeNixDocChangeKind.Exited; }
    }
}

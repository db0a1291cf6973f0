/*
 * Maps a railway transport document whose root element is OTPR, and several of its child elements,
 * onto classes for XmlSerializer: public string fields become XML attributes named after the
 * field, and list or object fields become nested elements. OTPR_v1_8 gathers the child parts and
 * offers static helpers that pass raw bytes to XmlParser. It also finds a client by its numeric
 * type and turns the change set from QualeNixDoc_v1_8.GetChanges into an XmlDocument. The IsEmpty
 * methods on the TEXT, OTPRDP, CIM_INFO and ACTS parts each report whether that part carries
 * attribute data, and each uses its own rule for what counts. The subclasses at the end differ
 * only in their root namespace and in the value that State reports, so the class chosen when
 * reading the XML decides the state the document reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// The XmlRoot name applies only when this type is the top-level object being serialized. When
    /// it sits inside another class, the element name comes from that class's XmlElement attribute,
    /// so both names should stay equal.
    /// </summary>
    [XmlRootAttribute("TOOLS")]
    public class OTPR_TOOLS_v1_8 : BaseOTPRTag_v1_8
    {
        /// <summary>
        /// With no name given, XmlSerializer uses the field name as the attribute name, so renaming
        /// this or any sibling field changes the XML it reads and writes. A null value is not
        /// written, and an absent attribute leaves the field null.
        /// </summary>
        [XmlAttribute]
        public String ves_tools;
    }

    /// <summary>
    /// One instance per RW_STAT element. OTPR_v1_8.RW_STATMENTS uses the same element name, so
    /// statements look the same whether read alone or inside a document.
    /// </summary>
    [XmlRootAttribute("RW_STAT")]
    public class OTPR_RW_STATMENT_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute]
        public String code;
        [XmlAttribute]
        public String param;
        /// <summary>
        /// The _de suffix is kept exactly as written because it forms part of the XML attribute
        /// name.
        /// </summary>
        [XmlAttribute]
        public String param_de;
    }

    // Примечание, прочие данные
    [XmlRootAttribute("TEXT")]
    public class OTPR_TEXT_v1_8 : BaseOTPRTag_v1_8
    {
        /// <summary>
        /// Филиал
        /// </summary>
        [XmlAttribute]
        public String branch;

        [XmlAttribute]
        public String calc_reason;

        [XmlAttribute]
        public String carrier_from;

        [XmlAttribute]
        public String create_place;
        [XmlAttribute]
        public String create_place_de;

        /// <summary>
        /// Разрешение, дата выдачи
        /// </summary>
        [XmlAttribute]
        public String date_permit;

        [XmlAttribute]
        public String doc_grot;

        /// <summary>
        /// Ф.и.о. грузчика
        /// </summary>
        [XmlAttribute]
        public String loader_fio;

        /// <summary>
        /// Должность грузчика
        /// </summary>
        [XmlAttribute]
        public String loader_position;

        [XmlAttribute]
        public String marks;

        [XmlAttribute]
        public String marks_gr;

        [XmlAttribute]
        public String mount_chapter;

        /// <summary>
        /// Крепление груза в вагоне, номер абзаца
        /// </summary>
        [XmlAttribute]
        public String mount_para;

        [XmlAttribute]
        public String name_gr;

        [XmlAttribute]
        public String name_tov;

        /// <summary>
        /// Номер договора на выполнение услуг по организации перевозки, дата его заключения
        /// </summary>
        [XmlAttribute]
        public String nom_dog;

        [XmlAttribute]
        public String nom_gr;

        /// <summary>
        /// Разрешение, номер
        /// </summary>
        [XmlAttribute]
        public String nom_permit;

        [XmlAttribute]
        public String ot_tam;

        /// <summary>
        /// Код нанимателя до окончательного места назначения
        /// </summary>
        [XmlAttribute]
        public String outside_payer_code;

        /// <summary>
        /// Наниматель до окончательного места назначения
        /// </summary>
        [XmlAttribute]
        public String outside_payer_name;

        [XmlAttribute]
        public String rw_mark;

        [XmlAttribute]
        public String rw_note;

        [XmlAttribute]
        public String rwc_doc_name;

        /// <summary>
        /// Отметка
        /// </summary>
        [XmlAttribute]
        public String sender_note;

        [XmlAttribute]
        public String sing;

        [XmlAttribute]
        public String stn_accum;

        /// <summary>
        /// Заявочный номер
        /// </summary>
        [XmlAttribute]
        public String zayava;

        /// <summary>
        /// Returns true only when every field named in the chain is null. A zero-length string
        /// counts as present here, unlike in OTPR_DP_v1_8.IsEmpty. A field added to the class
        /// affects the result only once it is also added to the chain. Example: an instance with
        /// only zayava set returns false.
        /// </summary>
        public bool IsEmpty()
        {
            return branch == null && carrier_from == null && create_place == null && create_place_de == null && date_permit == null && doc_grot == null && loader_fio == null && loader_position == null && name_gr == null && name_tov == null && nom_dog == null && nom_gr == null && marks == null && marks_gr == null && mount_para == null && mount_chapter == null && nom_permit == null && rw_mark == null && rw_note == null && rwc_doc_name == null && sender_note == null && sing == null && stn_accum == null && zayava == null && ot_tam == null && calc_reason == null;
        }
    }

    /// <summary>
    /// Holds attribute data only and has no IsEmpty check of its own. Any test for an unset part
    /// has to look at the fields directly.
    /// </summary>
    [XmlRootAttribute("PEREADR_INFO")]
    public class OTPR_PEREADR_INFO_v1_8 : BaseOTPRTag_v1_8
    {
        /// <summary>
        /// Дата издания приказа о переадресовке
        /// </summary>
        [XmlAttribute]
        public String date_nakaz;

        [XmlAttribute]
        public String date_pereadr;

        /// <summary>
        /// Расстояние перевозки груза
        /// </summary>
        [XmlAttribute]
        public String distance;

        /// <summary>
        /// Номер приказа о переадресовке
        /// </summary>
        [XmlAttribute]
        public String nakaz;

        /// <summary>
        /// Номер первоначального перевозочного документа
        /// </summary>
        [XmlAttribute]
        public String nom_perv_doc;

        /// <summary>
        /// Серия первоначальной перевозочной накладной
        /// </summary>
        [XmlAttribute]
        public String ser_perv_doc;

        /// <summary>
        /// Вид оплаты предъявлянной к уплате первоначальному перевозчику
        /// </summary>
        [XmlAttribute]
        public String type_pay_old;
    }

    /// <summary>
    /// Read into the single OTPRDP field of OTPR_v1_8. Its child JOINT and OTPRDP_LOC elements
    /// become the list and the object declared below.
    /// </summary>
    [XmlRootAttribute("OTPRDP")]
    public class OTPR_DP_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute]
        public String admin_otpr;

        /// <summary>
        /// Номер обшего перевозочного документа
        /// </summary>
        [XmlAttribute]
        public String nom_osn_doc;

        /// <summary>
        /// Серия перевозочного документа
        /// </summary>
        [XmlAttribute]
        public String ser_osn_doc;

        [XmlAttribute]
        public String stn_name_otpr;

        /// <summary>
        /// Код станции отправления
        /// </summary>
        [XmlAttribute]
        public String stn_otpr;

        [XmlAttribute]
        public String zd_nazn;

        [XmlAttribute]
        public String zd_otpr;

        /// <summary>
        /// Each JOINT child element becomes one item in this list, in document order, with no
        /// wrapping element around them. IsEmpty does not look at this list.
        /// </summary>
        [XmlElement("JOINT")]
        public List<OTPR_JOINT_v1_8> JOINTS;

        /// <summary>
        /// Локализация цепочки накладных
        /// </summary>
        [XmlElement("OTPRDP_LOC")]
        public OTPR_DP_LOC_v1_8 LOCALIZATION;

        /// <summary>
        /// Negates an OR over seven string attributes, so it returns false as soon as any one of
        /// them has at least one character, and treats null and zero-length strings alike. Example:
        /// all seven null except zd_otpr with length zero gives true; setting stn_otpr to a
        /// one-character code gives false.
        /// </summary>
        public Boolean IsEmpty()
        {
            return !((admin_otpr != null && admin_otpr.Length > 0) || (stn_otpr != null && stn_otpr.Length > 0)
                || (zd_nazn != null && zd_nazn.Length > 0) || (zd_otpr != null && zd_otpr.Length > 0) || (stn_name_otpr != null && stn_name_otpr.Length > 0)
                || (nom_osn_doc != null && nom_osn_doc.Length > 0) || (ser_osn_doc != null && ser_osn_doc.Length > 0));
        }
    }

    /// <summary>
    /// Matches the OTPRDP_LOC element that OTPR_DP_v1_8.LOCALIZATION reads. It pairs a language
    /// code with a station name.
    /// </summary>
    [XmlRootAttribute("OTPRDP_LOC")]
    public class OTPR_DP_LOC_v1_8 : BaseOTPRTag_v1_8
    {
        /// <summary>
        /// Язык локализации
        /// </summary>
        [XmlAttribute]
        public String lang;

        /// <summary>
        /// Наименование станции 
        /// </summary>
        [XmlAttribute]
        public String stn_name_otpr;
    }

    /// <summary>
    /// The international part of the document, held in the single CIM_INFO field of OTPR_v1_8.
    /// Agent codes are four separately numbered attributes each for arrival and for departure, not
    /// lists.
    /// </summary>
    [XmlRootAttribute("CIM_INFO")]
    public class OTPR_CIM_INFO_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute]
        public String arr_agent_code_1;
        [XmlAttribute]
        public String arr_agent_code_2;
        [XmlAttribute]
        public String arr_agent_code_3;
        [XmlAttribute]
        public String arr_agent_code_4;
        [XmlAttribute]
        public String custom_stn_code;
        [XmlAttribute]
        public String custom_stn_name;
        [XmlAttribute]
        public String custom_stn_name_de;
        [XmlAttribute]
        public String cuv;
        [XmlAttribute]
        public String dep_agent_code_1;
        [XmlAttribute]
        public String dep_agent_code_2;
        [XmlAttribute]
        public String dep_agent_code_3;
        [XmlAttribute]
        public String dep_agent_code_4;
        [XmlAttribute]
        public String extraordinarily;
        /// <summary>
        /// The field names become attribute names exactly as written, including their spelling.
        /// </summary>
        [XmlAttribute]
        public String fr_fracht_max;
        [XmlAttribute]
        public String fr_fracht_sum;
        [XmlAttribute]
        public String incoterms_code;
        [XmlAttribute]
        public String incoterms_station;
        [XmlAttribute]
        public String interest_currency;
        [XmlAttribute]
        public String interest_value;
        [XmlAttribute]
        public String nonexpert_system;
        [XmlAttribute]
        public String others_agents;
        [XmlAttribute]
        public String payment;
        [XmlAttribute]
        public String payment_bill_date;
        [XmlAttribute]
        public String payment_bill_num;
        [XmlAttribute]
        public String payment_currency;
        [XmlAttribute]
        public String place_date_from;
        [XmlAttribute]
        public String place_from;
        [XmlAttribute]
        public String place_name_from;
        [XmlAttribute]
        public String place_name_from_de;
        [XmlAttribute]
        public String place_name_to;
        [XmlAttribute]
        public String place_rw_from;
        [XmlAttribute]
        public String place_to;
        [XmlAttribute]
        public String place_transhipment_name;
        [XmlAttribute]
        public String place_transhipment_name_de;
        [XmlAttribute]
        public String place_transhipment_rw;
        [XmlAttribute]
        public String place_transhipment_stn;
        [XmlAttribute]
        public String primary_agent;
        [XmlAttribute]
        public String responsible_person;
        [XmlAttribute]
        public String route_info;
        [XmlAttribute]
        public String sender_note;
        [XmlAttribute]
        public String weight_name_de;

        /// <summary>
        /// Returns true only when each of the 41 attribute fields declared in this class is null. A
        /// zero-length string counts as present. A new field needs adding to this chain before it
        /// can make the part non-empty.
        /// </summary>
        public Boolean IsEmpty()
        {
            return arr_agent_code_1 == null && arr_agent_code_2 == null && arr_agent_code_3 == null && arr_agent_code_4 == null && custom_stn_code == null && custom_stn_name == null && custom_stn_name_de == null && cuv == null && dep_agent_code_1 == null && dep_agent_code_2 == null && dep_agent_code_3 == null && dep_agent_code_4 == null && extraordinarily == null && fr_fracht_sum == null && fr_fracht_max == null && incoterms_code == null && incoterms_station == null && interest_currency == null && interest_value == null && nonexpert_system == null && others_agents == null && payment == null && payment_bill_date == null && payment_bill_num == null && payment_currency == null && place_date_from == null && place_from == null && place_name_from == null && place_name_from_de == null && place_name_to == null && place_rw_from == null && place_to == null && place_transhipment_name == null && place_transhipment_name_de == null && place_transhipment_rw == null && place_transhipment_stn == null && primary_agent == null && responsible_person == null && route_info == null && sender_note == null && weight_name_de == null;
        }
    }

    /// <summary>
    /// One instance per SHTEMPEL element, collected in document order in OTPR_v1_8.SHTEMPELS.
    /// </summary>
    [XmlRootAttribute("SHTEMPEL")]
    public class OTPR_SHTEMPEL_v1_8 : BaseOTPRTag_v1_8
    {
        [XmlAttribute]
        public String column_num;
        [XmlAttribute]
        public String info_sht;
        [XmlAttribute]
        public String nom_sht;
    }

    /// <summary>
    /// Despite the plural name, each instance is one act element named ACTS. OTPR_v1_8.ACTS holds a
    /// list of them as repeated sibling ACTS elements.
    /// </summary>
    [XmlRootAttribute("ACTS")]
    public class OTPR_ACT_v1_8 : BaseOTPRTag_v1_8
    {
        /// <summary>
        /// These are const fields, so their values are copied into calling code at compile time,
        /// and code in other assemblies must be rebuilt to see a changed value.
        /// </summary>
        public const String common_act = "common";
        public const String commercial_act = "commercial";
        public const String GY_23a_act = "GY-23a";

        [XmlAttribute]
        public String admin_akt;

        /// <summary>
        /// Код перевозчика (способа сообщения), составившего акт
        /// </summary>
        [XmlAttribute]
        public String carrier_kod;

        /// <summary>
        /// Наименование перевозчика, составившего акт
        /// </summary>
        [XmlAttribute]
        public String carrier_name;

        /// <summary>
        /// Дата составления акта
        /// </summary>
        [XmlAttribute]
        public String date_akt;

        /// <summary>
        /// Дата составления документа
        /// </summary>
        [XmlAttribute]
        public String date_dved;

        [XmlAttribute]
        public String date_k;

        [XmlAttribute]
        public String date_n;

        /// <summary>
        /// Код причины составления акта
        /// </summary>
        [XmlAttribute]
        public String kod_prichina;

        /// <summary>
        /// Нормер в книге актов, отчета
        /// </summary>
        [XmlAttribute]
        public String nom_akt;

        /// <summary>
        /// Номер документа
        /// </summary>
        [XmlAttribute]
        public String nom_dved;

        /// <summary>
        /// Дата операций по акту
        /// </summary>
        [XmlAttribute]
        public String oper_date;

        [XmlAttribute]
        public String place;
        [XmlAttribute]
        public String place_de;

        /// <summary>
        /// Причина составления акта
        /// </summary>
        [XmlAttribute]
        public String prichina_akt;

        /// <summary>
        /// Ответственные лица по акту (подписи составившего акт и проверявшего
        /// </summary>
        [XmlAttribute]
        public String responsible_person;

        [XmlAttribute]
        public String ser_dved;

        /// <summary>
        /// Код станции по акту
        /// </summary>
        [XmlAttribute]
        public String stn_akt;

        /// <summary>
        /// Наименование станции акта
        /// </summary>
        [XmlAttribute]
        public String stn_name_akt;

        /// <summary>
        /// Тип документа
        /// </summary>
        [XmlAttribute]
        public String type;

        /// <summary>
        /// Номер вагона акта
        /// </summary>
        [XmlAttribute]
        public String vagon_nom;

        /// <summary>
        /// ЖД код по акту
        /// </summary>
        [XmlAttribute]
        public String zd_kod;

        /// <summary>
        /// Checks only for null, so a zero-length string counts as data. The result depends on the
        /// fields named in the chain, so any new field has to be added there to count.
        /// </summary>
        public bool IsEmpty()
        {
            return 
                carrier_kod == null &&
                carrier_name == null &&
                date_akt == null &&
                date_dved == null &&
                date_k == null &&
                date_n == null &&
                admin_akt == null &&
                stn_akt == null &&
                stn_name_akt == null &&
                kod_prichina == null &&
                nom_akt == null &&
                nom_dved == null &&
                oper_date == null &&
                place == null &&
                place_de == null &&
                prichina_akt == null &&
                ser_dved == null &&
                type == null &&
                vagon_nom == null &&
                zd_kod == null;
        }
    }

    /// <summary>
    /// The full document. Scalar header data are attributes, and each part is either a single
    /// nested element or a list of repeated sibling elements. State is not part of the XML; it
    /// comes from the concrete class used. The subclasses below reuse this layout and change only
    /// the root namespace and the state reported.
    /// </summary>
    [XmlRootAttribute("OTPR")]
    public class OTPR_v1_8 : BaseOTPRTag_v1_8, IOTPR
    {
        #region IOTPR
        #region Properties
        ///<summary>Квартира</summary>
        [XmlAttribute]
        public String apartam;
        ///<summary>Название пункта отправления или назначения</summary>
        [XmlAttribute]
        public String city;
        ///<summary>Код страны, в которой дорога назначения</summary>
        [XmlAttribute]
        public String country_nazn;
        ///<summary>Код страны отправления</summary>
        [XmlAttribute]
        public String country_otpr;
        ///<summary>Дата выдачи доверенности на получение груза</summary>
        [XmlAttribute]
        public String date_dover;
        /// <summary>
        /// The unexplained attributes from here on are read and written unchanged. XmlSerializer
        /// applies no format checks to these strings.
        /// </summary>
        [XmlAttribute]
        public String date_finish;
        [XmlAttribute]
        public String date_grpol;
        ///<summary>Дата отправления груза в дне, месяце, годе</summary>
        [XmlAttribute]
        public String date_otpr;
        ///<summary>Плановая дата/день операции на станции</summary>
        [XmlAttribute]
        public String date_plan;
        ///<summary>Дата принятия груза перевозчиком</summary>
        [XmlAttribute]
        public String date_pr;
        ///<summary>Дата заключения договора страхования</summary>
        [XmlAttribute]
        public String date_strah_dog;
        ///<summary>Дата выдачи перевозочного документа</summary>
        [XmlAttribute]
        public String date_vid;
        [XmlAttribute]
        public String deliv_note;
        ///<summary>Общее расстояние перевозки груза от станции отправления до станции назначения</summary>
        [XmlAttribute]
        public String distance_way;
        ///<summary>Язык, на котором составлен перевозочный документ</summary>
        [XmlAttribute]
        public String doc_lang;
        ///<summary>Признак электронного документа</summary>
        [XmlAttribute]
        public String edoc;
        ///<summary>EЭСР-накопителя</summary>
        [XmlAttribute]
        public String esr_nakop;
        [XmlAttribute]
        public String esr_rz_marsh_grot;
        ///<summary>Накладная не принота к перевозке зарубежом</summary>
        [XmlAttribute]
        public String foreign_not_accept;
        [XmlAttribute]
        public String freeze;
        [XmlAttribute]
        public String house;
        ///<summary>Код вида перевозочного документа</summary>
        [XmlAttribute]
        public String kod_doc;
        [XmlAttribute]
        public String kod_gng;
        [XmlAttribute]
        public String kod_marsh_grot;
        [XmlAttribute]
        public String loader;
        ///<summary>Номер аппаратуры измерения массы</summary>
        [XmlAttribute]
        public String measure_equip_num;
        ///<summary>Метод перевозки</summary>
        [XmlAttribute]
        public String metod;
        ///<summary>Номер проходной книги приёмосдатчика</summary>
        [XmlAttribute]
        public String nom_book_pr;
        ///<summary>Номер перевозочного документа</summary>
        [XmlAttribute]
        public String nom_doc;
        ///<summary>Номер доверенности на получение груза</summary>
        [XmlAttribute]
        public String nom_dover;
        [XmlAttribute]
        public String nom_marsh_grot;
        [XmlAttribute]
        public String nom_passp;
        ///<summary>Номер плана</summary>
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
        ///<summary>Признак накладной</summary>
        [XmlAttribute]
        public String priznak;
        [XmlAttribute]
        public String rab_esr;
        [XmlAttribute]
        public String rab_esr_pr;
        ///<summary>Серия перевозочного документа</summary>
        [XmlAttribute]
        public String ser_doc;
        [XmlAttribute]
        public String ser_passp;
        [XmlAttribute]
        public String speed;
        ///<summary>Конечный срок доставки</summary>
        [XmlAttribute]
        public String srok_end;
        [XmlAttribute]
        public String strah_komp;
        [XmlAttribute]
        public String street;
        [XmlAttribute]
        public String sum_deliv;
        [XmlAttribute]
        public String sum_pereb;
        [XmlAttribute]
        public String trans_plan;
        ///<summary>Вид платежа</summary>
        [XmlAttribute]
        public String type_pay;
        [XmlAttribute]
        public String use_recipient_warrant;
        [XmlAttribute]
        public String use_sender_warrant;
        ///<summary>Валюта в 3-буквенном буквенном формате</summary>
        [XmlAttribute]
        public String val_gr;
        /// <summary>
        /// The name value is a contextual keyword only inside property accessors, so it is valid as
        /// a field name and as the XML attribute name here.
        /// </summary>
        [XmlAttribute]
        public String value;
        [XmlAttribute]
        public String vid;
        [XmlAttribute]
        public String vid_marsh;
        [XmlAttribute]
        public String vid_nakaz_pr;
        ///<summary>Вид перевозки</summary>
        [XmlAttribute]
        public String vid_perev;
        ///<summary>Дата декларирования</summary>
        [XmlAttribute]
        public String vmd_date_declar;
        ///<summary>Код таможенного органа, в котором оформлеляется ВМД</summary>
        [XmlAttribute]
        public String vmd_nom_custom;
        [XmlAttribute]
        public String vmd_nom_declar;
        ///<summary>Год ВМД по месту отправки и назначения</summary>
        [XmlAttribute]
        public String vmd_year_declar;

        /// <summary>
        /// Акты
        /// </summary>
        [XmlElement("ACTS")]
        public List<OTPR_ACT_v1_8> ACTS;

        /// <summary>
        /// Repeated CARRIER siblings fill this list in the order they appear. Elements from other
        /// lists can sit between them in the XML.
        /// </summary>
        [XmlElement("CARRIER")]
        public List<OTPR_CARRIER_v1_8> CARRIERS;

        /// <summary>
        /// Международная часть
        /// </summary>
        [XmlElement("CIM_INFO")]
        public OTPR_CIM_INFO_v1_8 CIM_INFO;

        /// <summary>
        /// Данные по грузоотправителям и грузополучателям
        /// </summary>
        [XmlElement("CLIENT")]
        public List<OTPR_CLIENT_v1_8> CLIENTS;

        [XmlElement("COM_COND")]
        public List<OTPR_COMMERCIAL_CONDITION_v1_8> COMMERCIAL_CONDITIONS;

        [XmlElement("CONT")]
        public List<OTPR_CONTAINER_v1_8> CONTAINERS;

        [XmlElement("FRONTIER_MARK")]
        public List<OTPR_FRONTIER_MARK_v1_8> FRONTIER_MARKS;

        /// <summary>
        /// The only OTPRDP part. Its IsEmpty tells whether any of its seven string attributes has
        /// content.
        /// </summary>
        [XmlElement("OTPRDP")]
        public OTPR_DP_v1_8 OTPRDP;

        [XmlElement("PAC")]
        public OTPR_PAC_v1_8 PAC;

        [XmlElement("PASS_MARK")]
        public List<OTPR_PASS_MARK_v1_8> PASS_MARKS;

        /// <summary>
        /// Плательщик
        /// </summary>
        [XmlElement("PL")]
        public List<OTPR_PL_v1_8> PAYERS;

        /// <summary>
        /// Перечень продлений договорного срока оказания услуг
        /// </summary>
        [XmlElement("PROLONGATION")]
        public List<OTPR_PROLONGATION_v1_8> PROLONGATIONS;

        [XmlElement("REFUSE_EPD")]
        public OTPR_REFUSE_EPD_v1_8 REFUSE_EPD;

        [XmlElement("REISSUE_INFO")]
        public OTPR_REISSUE_v1_8 REISSUE_INFO;

        /// <summary>
        /// ROUTE and SCHEMA keep the element name as their field name, unlike the other lists,
        /// whose field names are plural.
        /// </summary>
        [XmlElement("ROUTE")]
        public List<OTPR_ROUTE_v1_8> ROUTE;

        [XmlElement("RW_STAT")]
        public List<OTPR_RW_STATMENT_v1_8> RW_STATMENTS;

        [XmlElement("SCHEMA")]
        public List<OTPR_SCHEMA_v1_8> SCHEMA;

        [XmlElement("SENDER_DOC")]
        public List<OTPR_SENDER_DOC_v1_8> SENDER_DOCS;

        [XmlElement("SEND_STAT")]
        public List<OTPR_SENDER_STATMENT_v1_8> SENDER_STATMENTS;

        [XmlElement("SHTEMPEL")]
        public List<OTPR_SHTEMPEL_v1_8> SHTEMPELS;

        [XmlElement("SPEC_COND")]
        public List<OTPR_SPEC_COND_v1_8> SPEC_CONDS;

        [XmlElement("TAKS")]
        public List<OTPR_TAKS_v1_8> TAKS;

        /// <summary>
        /// A single TEXT element. Its IsEmpty checks only for null and ignores zero-length strings.
        /// </summary>
        [XmlElement("TEXT")]
        public OTPR_TEXT_v1_8 TEXT;

        [XmlElement("VAGON")]
        public List<OTPR_WAGON_v1_8> WAGONS;


        #endregion
        #endregion

        #region DocState

        /// <summary>
        /// Computed on every read by calling the virtual GetState, so the value depends on the
        /// runtime class, not on any data. XmlIgnore keeps it out of the XML, and the property has
        /// no setter.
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
        /// The base class reports None. Each OTPR_As_* subclass below overrides this to return its
        /// own kind, and that is the only thing the override changes.
        /// </summary>
        protected virtual QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.None;
        }
        #endregion

        #region public static methods

        /// <summary>
        /// Passes the raw bytes to XmlParser with OTPR_v1_8 as the type argument. How the bytes are
        /// decoded and how bad input is reported is left to XmlParser.
        /// </summary>
        public static OTPR_v1_8 Deserialize(Byte[] bytes)
        {
            return XmlParser.Deserialize<OTPR_v1_8>(bytes);
        }

        /// <summary>
        /// Works like Deserialize but uses the base type shared by every tag class in this file.
        /// </summary>
        public static BaseOTPRTag_v1_8 DeserializeTag(Byte[] bytes)
        {
            return XmlParser.Deserialize<BaseOTPRTag_v1_8>(bytes);
        }

        /// <summary>
        /// Получить клиента по его типу
        /// </summary>
        /// <param name="type">Тип клиента</param>
        /// <returns>Клиент документа с определённым типом</returns>
        public OTPR_CLIENT_v1_8 GetClient(OTPR_CLIENT_TYPE type)
        {
            // A document with no client list returns null here rather than calling a method on a
            // null list.
            if (CLIENTS == null)
                return null;
            // Compares each client's type attribute with the type formatted by the "D" specifier,
            // which for an enum gives its decimal value as text. Example: a member whose value is
            // 1 matches only a client whose type is "1", not one written as the member's name. If
            // several clients match, the first in list order wins; if none matches, the result is
            // null.
            return CLIENTS.FirstOrDefault(el => el.type == type.ToString("D"));
        }

        /// <summary>
        /// Returns an XmlDocument of the differences between two documents, or null when GetChanges
        /// reports none. The two documents are passed on in the given order.
        /// </summary>
        public static XmlDocument AnalyseDiff(OTPR_v1_8 doc1, OTPR_v1_8 doc2)
        {
            // The Review kind is passed in whatever the State of the two documents is, so their
            // runtime classes do not change which kind is used.
            BaseChange_v1_8 changes = QualeNixDoc_v1_8.GetChanges(doc1, doc2, QualeNixDocChangeKind.Review);

            if (changes == null)
                return null;

            XmlDocument diffDocument = new XmlDocument();

            // The change set is serialized to UTF-8 bytes, and Load parses the whole stream before
            // returning. The document therefore stays usable after the using block disposes the
            // stream.
            using (MemoryStream stream = new MemoryStream(changes.Serialize(Encoding.UTF8, false)))
            {
                diffDocument.Load(stream);

                return diffDocument;
            }
        }

        #endregion
    }

    /// <summary>
    /// Has the same fields as OTPR_v1_8. When this class is the serializer target, the root must be
    /// OTPR in its own namespace, and State reports Project.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:project:1.8")]
    public class OTPR_As_ProjectDoc_v1_8 : OTPR_v1_8
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Project;
        }
    }

    /// <summary>
    /// The root is OTPR in the accepted namespace, and State reports Accept. Each namespace differs
    /// from its siblings', so each XML form binds to only one of these classes.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:accepted:1.8")]
    public class OTPR_As_AcceptedDoc_v1_8 : OTPR_v1_8
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Accept;
        }
    }

    /// <summary>
    /// The root is OTPR in the resend namespace, and State reports Resend.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:resend:1.8")]
    public class OTPR_As_ResendDoc_v1_8 : OTPR_v1_8
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Resend;
        }
    }

    /// <summary>
    /// The root is OTPR in the reviewed namespace, and State reports Review, the same kind that
    /// AnalyseDiff passes to GetChanges.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:reviewed:1.8")]
    public class OTPR_As_ReviewedDoc_v1_8 : OTPR_v1_8
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Review;
        }
    }

    /// <summary>
    /// The root is OTPR in the arrived namespace, and State reports Arrive.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:arrived:1.8")]
    public class OTPR_As_ArrivedDoc_v1_8 : OTPR_v1_8
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Arrive;
        }
    }

    /// <summary>
    /// The root is OTPR in the uncredited namespace, and State reports Uncredit.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:uncredited:1.8")]
    public class OTPR_As_UncreditedDoc_v1_8 : OTPR_v1_8
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Uncredit;
        }
    }

    /// <summary>
    /// The root is OTPR in the namespace written here, and State reports Foreign. The namespace
    /// must match the XML character for character.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document::foreign:1.8")]
    public class OTPR_As_ForeignDoc_v1_8 : OTPR_v1_8
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Foreign;
        }
    }

    /// <summary>
    /// The root is OTPR in the namespace written here, and State reports Entered.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document::entered:1.8")]
    public class OTPR_As_EnteredDoc_v1_8 : OTPR_v1_8
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Entered;
        }
    }

    /// <summary>
    /// The root is OTPR in the namespace written here, and State reports Exited. As with the other
    /// subclasses, only GetState is overridden.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc_document::exited:1.8")]
    public class OTPR_As_ExitedDoc_v1_8 : OTPR_v1_8
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Exited;
        }
    }
}

/*
 * Maps an XML transport document with root element OTPR onto plain classes that
 * System.Xml.Serialization reads and writes. Each public string field marked XmlAttribute becomes
 * an attribute, and each field marked XmlElement becomes a child element, written once per item
 * when the field is a list. OTPR_v1_7 sits at the top and holds the nested parts such as clients,
 * payers, wagons, containers, route and acts, which in turn hold their own lists of payments,
 * cargo lines and localizations. Several part classes add an IsEmpty test, and a few add Compare,
 * AddPay or convenience constructors. Subclasses of OTPR_v1_7 keep the same layout under other
 * root namespaces and report a matching State, while AnalyseDiff hands two documents to
 * QualeNixDoc_v1_7.GetChanges and returns the result reloaded as an XmlDocument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// The XmlRoot name only applies when this type is serialized on its own; inside a wagon the
    /// element name comes from the XmlElement on OTPR_WAGON_v1_7.TOOLS, which here is also TOOLS,
    /// so the two names must be changed together to keep output the same.
    /// </summary>
    [XmlRootAttribute("TOOLS")]
    public class OTPR_TOOLS_v1_7 : BaseOTPRTag_v1_7
    {
        /// <summary>
        /// The only value of this part, kept as text; when it is null, XmlSerializer writes no
        /// attribute at all, so the TOOLS element then appears empty.
        /// </summary>
        [XmlAttribute]
        public String ves_tools;
    }

    /// <summary>
    /// A code with two parameter strings; COM_COND and SEND_STAT declare the same three attributes
    /// in separate classes, so a change to this shape does not carry over to them.
    /// </summary>
    [XmlRootAttribute("RW_STAT")]
    public class OTPR_RW_STATMENT_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute]
        public String code;
        [XmlAttribute]
        public String param;
        [XmlAttribute]
        public String param_de;
    }

    // Примечание, прочие данные
    [XmlRootAttribute("TEXT")]
    public class OTPR_TEXT_v1_7 : BaseOTPRTag_v1_7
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
        /// Returns true only when every listed attribute is null. The test is on null alone, so an
        /// attribute that was present but empty in the XML, which the serializer reads as "", makes
        /// the record count as filled. Example: a TEXT with zayava="" and nothing else gives false,
        /// while a freshly constructed instance gives true.
        /// </summary>
        public bool IsEmpty()
        {
            return branch == null && carrier_from == null && create_place == null && create_place_de == null && date_permit == null && doc_grot == null && loader_fio == null && loader_position == null && name_gr == null && name_tov == null && nom_dog == null && nom_gr == null && marks == null && marks_gr == null && mount_para == null && mount_chapter == null && nom_permit == null && rw_mark == null && rw_note == null && rwc_doc_name == null && sender_note == null && sing == null && stn_accum == null && zayava == null && ot_tam == null && calc_reason == null;
        }
    }

    /// <summary>
    /// Readdressing details, held once inside each ROUTE item through OTPR_ROUTE_v1_7.PEREADR_INFO
    /// rather than directly on the document; it has no IsEmpty of its own.
    /// </summary>
    [XmlRootAttribute("PEREADR_INFO")]
    public class OTPR_PEREADR_INFO_v1_7 : BaseOTPRTag_v1_7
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
    /// Held once by OTPR_v1_7.OTPRDP. Besides its seven string attributes it carries a repeated
    /// JOINT list and a single OTPRDP_LOC child with a localized station name.
    /// </summary>
    [XmlRootAttribute("OTPRDP")]
    public class OTPR_DP_v1_7 : BaseOTPRTag_v1_7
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
        /// Each JOINT child of OTPRDP becomes one item in document order, with no wrapper element
        /// around the list; the same JOINT type is reused by each ROUTE item.
        /// </summary>
        [XmlElement("JOINT")]
        public List<OTPR_JOINT_v1_7> JOINTS;

        /// <summary>
        /// Локализация цепочки накладных
        /// </summary>
        [XmlElement("OTPRDP_LOC")]
        public OTPR_DP_LOC_v1_7 LOCALIZATION;

        /// <summary>
        /// Unlike the other IsEmpty checks in this document, an attribute counts as filled only
        /// when it is non-null and longer than zero, so both null and "" count as empty. Only the
        /// seven string attributes take part; JOINTS and LOCALIZATION have no effect on the result.
        /// Example: admin_otpr="" with all others null gives true, while stn_otpr="1" alone gives
        /// false.
        /// </summary>
        public Boolean IsEmpty()
        {
            return !((admin_otpr != null && admin_otpr.Length > 0) || (stn_otpr != null && stn_otpr.Length > 0)
                || (zd_nazn != null && zd_nazn.Length > 0) || (zd_otpr != null && zd_otpr.Length > 0) || (stn_name_otpr != null && stn_name_otpr.Length > 0)
                || (nom_osn_doc != null && nom_osn_doc.Length > 0) || (ser_osn_doc != null && ser_osn_doc.Length > 0));
        }
    }

    /// <summary>
    /// A localized form of the departure station name tagged by lang; OTPR_DP_v1_7.LOCALIZATION is
    /// a single field, so one OTPRDP element carries at most one such localization.
    /// </summary>
    [XmlRootAttribute("OTPRDP_LOC")]
    public class OTPR_DP_LOC_v1_7 : BaseOTPRTag_v1_7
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
    /// A flat set of 41 string attributes held once by OTPR_v1_7.CIM_INFO, with no child elements;
    /// several names appear twice, the second time with a _de suffix, such as custom_stn_name and
    /// custom_stn_name_de.
    /// </summary>
    [XmlRootAttribute("CIM_INFO")]
    public class OTPR_CIM_INFO_v1_7 : BaseOTPRTag_v1_7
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
        /// Returns true only when all 41 attributes are null; each one is listed in the expression,
        /// so a new attribute must be added here too or it will not be seen. An empty string counts
        /// as filled: payment="" with every other attribute null gives false.
        /// </summary>
        public Boolean IsEmpty()
        {
            return arr_agent_code_1 == null && arr_agent_code_2 == null && arr_agent_code_3 == null && arr_agent_code_4 == null && custom_stn_code == null && custom_stn_name == null && custom_stn_name_de == null && cuv == null && dep_agent_code_1 == null && dep_agent_code_2 == null && dep_agent_code_3 == null && dep_agent_code_4 == null && extraordinarily == null && fr_fracht_sum == null && fr_fracht_max == null && incoterms_code == null && incoterms_station == null && interest_currency == null && interest_value == null && nonexpert_system == null && others_agents == null && payment == null && payment_bill_date == null && payment_bill_num == null && payment_currency == null && place_date_from == null && place_from == null && place_name_from == null && place_name_from_de == null && place_name_to == null && place_rw_from == null && place_to == null && place_transhipment_name == null && place_transhipment_name_de == null && place_transhipment_rw == null && place_transhipment_stn == null && primary_agent == null && responsible_person == null && route_info == null && sender_note == null && weight_name_de == null;
        }
    }

    /// <summary>
    /// Repeated under OTPR_v1_7.SHTEMPELS, one item per SHTEMPEL element; it offers no emptiness
    /// test or helpers.
    /// </summary>
    [XmlRootAttribute("SHTEMPEL")]
    public class OTPR_SHTEMPEL_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute]
        public String column_num;
        [XmlAttribute]
        public String info_sht;
        [XmlAttribute]
        public String nom_sht;
    }

    /// <summary>
    /// The root name ACTS matches the element name used by OTPR_v1_7.ACTS, where each act in the
    /// list is written as its own ACTS element rather than inside a wrapper.
    /// </summary>
    [XmlRootAttribute("ACTS")]
    public class OTPR_ACT_v1_7 : BaseOTPRTag_v1_7
    {
        /// <summary>
        /// These are const, and therefore static, so XmlSerializer neither writes nor reads them;
        /// they are compile-time strings for callers, and no method of this class compares the type
        /// attribute with them.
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
        /// Returns true when the 20 attributes named in the expression are all null; the test uses
        /// == null, so an empty string counts as filled. Example: an act whose only value is
        /// nom_akt="15" gives false, and one with every listed attribute null gives true.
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
    /// Root of the document. This XmlRoot has no namespace, while each OTPR_As_* subclass below
    /// declares the same root name under its own namespace; XmlSerializer matches both name and
    /// namespace of the root element, so the class chosen for reading decides which xmlns the OTPR
    /// element must carry.
    /// </summary>
    [XmlRootAttribute("OTPR")]
    public class OTPR_v1_7 : BaseOTPRTag_v1_7, IOTPR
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
        public List<OTPR_ACT_v1_7> ACTS;

        /// <summary>
        /// Each CARRIER child becomes one list item in document order; the lists on this class are
        /// written without wrapper elements, one element per item.
        /// </summary>
        [XmlElement("CARRIER")]
        public List<OTPR_CARRIER_v1_7> CARRIERS;

        /// <summary>
        /// Международная часть
        /// </summary>
        [XmlElement("CIM_INFO")]
        public OTPR_CIM_INFO_v1_7 CIM_INFO;

        /// <summary>
        /// Данные по грузоотправителям и грузополучателям
        /// </summary>
        [XmlElement("CLIENT")]
        public List<OTPR_CLIENT_v1_7> CLIENTS;

        [XmlElement("COM_COND")]
        public List<OTPR_COMMERCIAL_CONDITION_v1_7> COMMERCIAL_CONDITIONS;

        [XmlElement("CONT")]
        public List<OTPR_CONTAINER_v1_7> CONTAINERS;

        [XmlElement("FRONTIER_MARK")]
        public List<OTPR_FRONTIER_MARK_v1_7> FRONTIER_MARKS;

        /// <summary>
        /// A single OTPRDP child, unlike most parts here, which are lists; its own IsEmpty looks at
        /// the string attributes only.
        /// </summary>
        [XmlElement("OTPRDP")]
        public OTPR_DP_v1_7 OTPRDP;

        /// <summary>
        /// A single PAC child whose IsEmpty is true when all three of its attributes are null.
        /// </summary>
        [XmlElement("PAC")]
        public OTPR_PAC_v1_7 PAC;

        [XmlElement("PASS_MARK")]
        public List<OTPR_PASS_MARK_v1_7> PASS_MARKS;

        /// <summary>
        /// Плательщик
        /// </summary>
        [XmlElement("PL")]
        public List<OTPR_PL_v1_7> PAYERS;

        /// <summary>
        /// Перечень продлений договорного срока оказания услуг
        /// </summary>
        [XmlElement("PROLONGATION")]
        public List<OTPR_PROLONGATION_v1_7> PROLONGATIONS;

        /// <summary>
        /// A single REFUSE_EPD child holding the act attributes of a refusal; there is one per
        /// document at most.
        /// </summary>
        [XmlElement("REFUSE_EPD")]
        public OTPR_REFUSE_EPD_v1_7 REFUSE_EPD;

        /// <summary>
        /// A single REISSUE_INFO child; its IsEmpty checks its three attributes for null.
        /// </summary>
        [XmlElement("REISSUE_INFO")]
        public OTPR_REISSUE_v1_7 REISSUE_INFO;

        /// <summary>
        /// Route sections in document order; each section carries its own joints, readdressing
        /// details and localization.
        /// </summary>
        [XmlElement("ROUTE")]
        public List<OTPR_ROUTE_v1_7> ROUTE;

        [XmlElement("RW_STAT")]
        public List<OTPR_RW_STATMENT_v1_7> RW_STATMENTS;

        [XmlElement("SCHEMA")]
        public List<OTPR_SCHEMA_v1_7> SCHEMA;

        [XmlElement("SENDER_DOC")]
        public List<OTPR_SENDER_DOC_v1_7> SENDER_DOCS;

        [XmlElement("SEND_STAT")]
        public List<OTPR_SENDER_STATMENT_v1_7> SENDER_STATMENTS;

        [XmlElement("SHTEMPEL")]
        public List<OTPR_SHTEMPEL_v1_7> SHTEMPELS;

        [XmlElement("SPEC_COND")]
        public List<OTPR_SPEC_COND_v1_7> SPEC_CONDS;

        /// <summary>
        /// Tariff coefficient entries; the mode and type attributes are stored as text next to the
        /// enums declared in OTPR_TAKS_v1_7.
        /// </summary>
        [XmlElement("TAKS")]
        public List<OTPR_TAKS_v1_7> TAKS;

        /// <summary>
        /// A single TEXT child with the notes and permit attributes of the document.
        /// </summary>
        [XmlElement("TEXT")]
        public OTPR_TEXT_v1_7 TEXT;

        /// <summary>
        /// Wagon entries in document order, each with its own cargo, payment, ZPU, reload and tools
        /// parts.
        /// </summary>
        [XmlElement("VAGON")]
        public List<OTPR_WAGON_v1_7> WAGONS;


        #endregion
        #endregion

        #region DocState

        /// <summary>
        /// XmlIgnore keeps State out of the XML. The getter calls GetState each time, so the value
        /// depends on the runtime type of the instance: a plain OTPR_v1_7 reports None, and an
        /// OTPR_As_AcceptedDoc_v1_7 reports Accept.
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
        /// Override point for the subclasses below; each of them returns one fixed enum member and
        /// stores no state of its own.
        /// </summary>
        protected virtual QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.None;
        }
        #endregion

        #region public static methods

        /// <summary>
        /// Delegates to XmlParser.Deserialize with OTPR_v1_7 as the target type; how bytes are
        /// parsed and how failures surface is decided by that helper.
        /// </summary>
        public static OTPR_v1_7 Deserialize(Byte[] bytes)
        {
            return XmlParser.Deserialize<OTPR_v1_7>(bytes);
        }

        /// <summary>
        /// Same helper as Deserialize but with BaseOTPRTag_v1_7 as the target type, so the result
        /// is typed as the base tag rather than a whole document.
        /// </summary>
        public static BaseOTPRTag_v1_7 DeserializeTag(Byte[] bytes)
        {
            return XmlParser.Deserialize<BaseOTPRTag_v1_7>(bytes);
        }

        /// <summary>
        /// Получить клиента по его типу
        /// </summary>
        /// <param name="type">Тип клиента</param>
        /// <returns>Клиент документа с определённым типом</returns>
        public OTPR_CLIENT_v1_7 GetClient(OTPR_CLIENT_TYPE type)
        {
            // Without a client list there is nothing to search, and null is returned rather than
            // an exception.
            if (CLIENTS == null)
                return null;
            // ToString("D") gives the enum's underlying number as decimal text, so a member whose
            // value is 2 is compared with the string "2" in each client's type attribute. The
            // first client in list order that matches is returned, later clients with the same
            // type are ignored, and null comes back when none match.
            return CLIENTS.FirstOrDefault(el => el.type == type.ToString("D"));
        }

        public static XmlDocument AnalyseDiff(OTPR_v1_7 doc1, OTPR_v1_7 doc2)
        {
            // The comparison itself happens in QualeNixDoc_v1_7.GetChanges, called with
            // QualeNixDocChangeKind.Review as the change kind.
            BaseChange_v1_7 changes = QualeNixDoc_v1_7.GetChanges(doc1, doc2, QualeNixDocChangeKind.Review);

            // A null change set becomes a null result, so callers must handle null as well as a
            // document.
            if (changes == null)
                return null;

            XmlDocument diffDocument = new XmlDocument();

            // changes.Serialize yields UTF-8 bytes that are wrapped in a MemoryStream only for
            // Load; disposing the stream at the end of the using block does not affect the
            // returned document, because Load has already read the whole stream into the DOM.
            using (MemoryStream stream = new MemoryStream(changes.Serialize(Encoding.UTF8, false)))
            {
                diffDocument.Load(stream);

                return diffDocument;
            }
        }

        #endregion
    }

    /// <summary>
    /// Same layout as OTPR_v1_7; only the root namespace and the State value differ, here Project.
    /// Reading XML with this type requires the OTPR element to carry this exact namespace.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:project:1.7")]
    public class OTPR_As_ProjectDoc_v1_7 : OTPR_v1_7
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Project;
        }
    }

    /// <summary>
    /// Root namespace for accepted documents; State reports Accept for instances of this type.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:accepted:1.7")]
    public class OTPR_As_AcceptedDoc_v1_7 : OTPR_v1_7
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Accept;
        }
    }

    /// <summary>
    /// Root namespace for resent documents; State reports Resend.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:resend:1.7")]
    public class OTPR_As_ResendDoc_v1_7 : OTPR_v1_7
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Resend;
        }
    }

    /// <summary>
    /// Root namespace for reviewed documents; State reports Review, the same kind that AnalyseDiff
    /// passes to GetChanges.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:reviewed:1.7")]
    public class OTPR_As_ReviewedDoc_v1_7 : OTPR_v1_7
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Review;
        }
    }

    /// <summary>
    /// Root namespace for arrived documents; State reports Arrive.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:arrived:1.7")]
    public class OTPR_As_ArrivedDoc_v1_7 : OTPR_v1_7
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Arrive;
        }
    }

    /// <summary>
    /// Root namespace for uncredited documents; State reports Uncredit.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document:uncredited:1.7")]
    public class OTPR_As_UncreditedDoc_v1_7 : OTPR_v1_7
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Uncredit;
        }
    }

    /// <summary>
    /// The namespace string is matched exactly against the xmlns of incoming XML, so its spelling
    /// here, including the double colon, is what a document must carry to be read as this type.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document::foreign:1.7")]
    public class OTPR_As_ForeignDoc_v1_7 : OTPR_v1_7
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Foreign;
        }
    }

    /// <summary>
    /// Root namespace for entered documents; State reports Entered, and the string must match
    /// incoming XML character for character.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc:document::entered:1.7")]
    public class OTPR_As_EnteredDoc_v1_7 : OTPR_v1_7
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Entered;
        }
    }

    /// <summary>
    /// Root namespace for exited documents; State reports Exited, and as with the others the string
    /// is compared exactly.
    /// </summary>
    [XmlRoot("OTPR", Namespace = "uz:rwc_document::exited:1.7")]
    public class OTPR_As_ExitedDoc_v1_7 : OTPR_v1_7
    {
        protected override QualeNixDocChangeKind GetState()
        {
            return QualeNixDocChangeKind.Exited;
        }
    }

    /// <summary>
    /// One party of the document, found by OTPR_v1_7.GetClient through its type attribute;
    /// CLIENT_LOC holds localized name and address variants.
    /// </summary>
    [XmlRoot("CLIENT")]
    public class OTPR_CLIENT_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string account;
        [XmlAttribute] public string adress;
        [XmlAttribute] public string bank;
        [XmlAttribute] public string business_unit_num;
        [XmlAttribute] public string carrier_kod;
        [XmlAttribute] public string carrier_name;
        [XmlAttribute] public string city;
        [XmlAttribute] public string email;
        [XmlAttribute] public string fax;
        [XmlAttribute] public string kod;
        [XmlAttribute] public string mfo;
        [XmlAttribute] public string name;
        [XmlAttribute] public string nds_pay_code;
        [XmlAttribute] public string okpo;
        [XmlAttribute] public string phone;
        [XmlAttribute] public string representative_pib;
        [XmlAttribute] public string type;

        [XmlElement("CLIENT_LOC")]
        public List<OTPR_CLIENT_LOC_v1_7> CLIENT_LOC;

        /// <summary>
        /// Value comparison over this class's own attributes and its localizations; it is a
        /// separate method, so == and Equals on two clients still compare references.
        /// </summary>
        public bool Compare(OTPR_CLIENT_v1_7 client)
        {
            // A null argument is never equal, even though this instance exists.
            if (client == null)
            {
                return false;
            }

            // One side having a CLIENT_LOC list and the other none counts as different even when
            // the existing list is empty: an empty list against null returns false.
            if ((this.CLIENT_LOC != null && client.CLIENT_LOC == null) || (this.CLIENT_LOC == null && client.CLIENT_LOC != null))
            {
                return false;
            }

            if (this.CLIENT_LOC != null && client.CLIENT_LOC != null)
            {
                // The lists must have the same length and are compared position by position, so
                // the same localizations in another order make the clients different. Example:
                // langs [uk, en] against [en, uk] fail at index 0.
                if (this.CLIENT_LOC.Count != client.CLIENT_LOC.Count)
                {
                    return false;
                }

                for (int i = 0; i < this.CLIENT_LOC.Count; i++)
                {
                    if (!this.CLIENT_LOC[i].Compare(client.CLIENT_LOC[i]))
                    {
                        return false;
                    }
                }
            }

            // Attributes are compared with string ==, which is ordinal and case-sensitive, and
            // null differs from "". Example: name "A" against "a" returns false, as does city null
            // against city "".
            return this.account == client.account
                   && this.adress == client.adress
                   && this.bank == client.bank
                   && this.business_unit_num == client.business_unit_num
                   && this.carrier_kod == client.carrier_kod
                   && this.carrier_name == client.carrier_name
                   && this.city == client.city
                   && this.email == client.email
                   && this.fax == client.fax
                   && this.kod == client.kod
                   && this.mfo == client.mfo
                   && this.name == client.name
                   && this.nds_pay_code == client.nds_pay_code
                   && this.okpo == client.okpo
                   && this.phone == client.phone
                   && this.representative_pib == client.representative_pib
                   && this.type == client.type;
        }
    }

    /// <summary>
    /// A localized name and address of a client, tagged with lang; several may follow one CLIENT in
    /// order.
    /// </summary>
    [XmlRoot("CLIENT_LOC")]
    public class OTPR_CLIENT_LOC_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string adress;
        [XmlAttribute] public string lang;
        [XmlAttribute] public string name;

        /// <summary>
        /// Equality of the three attributes only; a null argument returns false.
        /// </summary>
        public bool Compare(OTPR_CLIENT_LOC_v1_7 client_loc)
        {
            if (client_loc == null)
            {
                return false;
            }

            // Ordinal string comparison, so lang "uk" and "UK" are different.
            return this.adress == client_loc.adress
                   && this.lang == client_loc.lang
                   && this.name == client_loc.name;
        }
    }

    /// <summary>
    /// Shared attribute set for cargo lines. It has no XmlRoot; the element name comes from the
    /// subclass or the containing field, COLLECT_K inside containers and COLLECT_V inside wagons.
    /// </summary>
    public class OTPR_COLLECT_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string ballast;
        [XmlAttribute] public string danger;
        [XmlAttribute] public string danger_ak_pr;
        [XmlAttribute] public string danger_ident;
        [XmlAttribute] public string danger_info;
        [XmlAttribute] public string danger_kod;
        [XmlAttribute] public string danger_pack_group;
        [XmlAttribute] public string danger_proper_name;
        [XmlAttribute] public string danger_signs;
        [XmlAttribute] public string danger_sng;
        [XmlAttribute] public string danger_sng_name;
        [XmlAttribute] public string danger_text;
        [XmlAttribute] public string date_strah_dog;
        [XmlAttribute] public string density;
        [XmlAttribute] public string density20deg;
        [XmlAttribute] public string kod_etsng;
        [XmlAttribute] public string kod_gng;
        [XmlAttribute] public string kol_devices;
        [XmlAttribute] public string kol_pac;
        [XmlAttribute] public string kol_packet;
        [XmlAttribute] public string mark_gr;
        [XmlAttribute] public string metod_gr;
        [XmlAttribute] public string name_etsng;
        [XmlAttribute] public string name_gng;
        [XmlAttribute] public string name_komp;
        [XmlAttribute] public string negab_gr;
        [XmlAttribute] public string nhm_id;
        [XmlAttribute] public string nhm_name;
        [XmlAttribute] public string nhm_name_de;
        [XmlAttribute] public string nom_card;
        [XmlAttribute] public string nom_oon;
        [XmlAttribute] public string nom_polis;
        [XmlAttribute] public string nomer_gr;
        [XmlAttribute] public string p_danger;
        [XmlAttribute] public string pac;
        [XmlAttribute] public string packing_group;
        [XmlAttribute] public string pr_attached_card;
        [XmlAttribute] public string pr_packet;
        [XmlAttribute] public string sing_gr;
        [XmlAttribute] public string sobst_name;
        [XmlAttribute] public string strah_komp;
        [XmlAttribute] public string tank_level;
        [XmlAttribute] public string temp;
        [XmlAttribute] public string vesg;
        [XmlAttribute] public string waterlevel;
        [XmlAttribute] public string weight_place_br_gr;
        [XmlAttribute] public string weight_place_net_gr;
        [XmlAttribute] public string zvvt_num;
    }

    /// <summary>
    /// Adds no members; it only gives the shared cargo attributes their own type and root name
    /// COLLECT_K, which OTPR_CONTAINER_v1_7.CARGOS uses.
    /// </summary>
    [XmlRoot("COLLECT_K")]
    public class OTPR_COLLECT_K_v1_7 : OTPR_COLLECT_v1_7
    {
    }

    /// <summary>
    /// Adds no members; it gives the shared cargo attributes the root name COLLECT_V, used by
    /// OTPR_WAGON_v1_7.CARGOS.
    /// </summary>
    [XmlRoot("COLLECT_V")] public class OTPR_COLLECT_V_v1_7 : OTPR_COLLECT_v1_7
    {
    }

    /// <summary>
    /// A commercial condition code with two parameter strings, repeated under
    /// OTPR_v1_7.COMMERCIAL_CONDITIONS.
    /// </summary>
    [XmlRoot("COM_COND")]
    public class OTPR_COMMERCIAL_CONDITION_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string code;
        [XmlAttribute] public string param;
        [XmlAttribute] public string param_de;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, and declaring the three-argument
        /// one below removes the implicit default, so this empty one must stay.
        /// </summary>
        public OTPR_COMMERCIAL_CONDITION_v1_7()
        {
        }

        /// <summary>
        /// For building a condition in code; it fills all three attributes, and a null argument
        /// leaves that attribute out of the XML.
        /// </summary>
        public OTPR_COMMERCIAL_CONDITION_v1_7(string _code, string _param, string _param_de)
        {
            this.code = _code;
            this.param = _param;
            this.param_de = _param_de;
        }
    }

    /// <summary>
    /// A container line with its own cargo, payment and ZPU lists under the _K element names, in
    /// parallel with the _V lists a wagon has.
    /// </summary>
    [XmlRoot("CONT")]
    public class OTPR_CONTAINER_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string cim_size_type;
        [XmlAttribute] public string gruzp;
        [XmlAttribute] public string info_cont;
        [XmlAttribute] public string kod_adm;
        [XmlAttribute] public string kod_tiporazmer;
        [XmlAttribute] public string nom_cont;
        [XmlAttribute] public string nom_vag;
        [XmlAttribute] public string pr_sobst;
        [XmlAttribute] public string prizn;
        [XmlAttribute] public string sobst_name;
        [XmlAttribute] public string tiporazmer;
        [XmlAttribute] public string ves_tary_arc;

        /// <summary>
        /// Each COLLECT_K child becomes one cargo item of this container.
        /// </summary>
        [XmlElement("COLLECT_K")] public List<OTPR_COLLECT_K_v1_7> CARGOS;

        [XmlElement("PAY_K")] public List<OTPR_PAY_K_v1_7> PAYS;
        
        [XmlElement("ZPU_K")] public List<OTPR_ZPU_K_v1_7> ZPUS;
    }

    /// <summary>
    /// Repeated under OTPR_v1_7.FRONTIER_MARKS, one entry per FRONTIER_MARK element.
    /// </summary>
    [XmlRoot("FRONTIER_MARK")]
    public class OTPR_FRONTIER_MARK_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string carrier_kod;

        [XmlAttribute] public string carrier_name;

        [XmlAttribute] public string cross_date;

        [XmlAttribute] public string direction;

        [XmlAttribute] public string esr;

        [XmlAttribute] public string esr_name;

        [XmlAttribute] public string zd_kod;

        /// <summary>
        /// True only when all seven attributes are null; an empty string in any of them counts as
        /// filled.
        /// </summary>
        public bool IsEmpty()
        {
            return this.esr == null && this.esr_name == null && this.zd_kod == null && this.carrier_kod == null
                   && this.carrier_name == null && this.cross_date == null && this.direction == null;
        }
    }

    /// <summary>
    /// Used both by OTPRDP and by each ROUTE item through their JOINTS lists, with an optional
    /// single JOINT_LOC child.
    /// </summary>
    [XmlRoot("JOINT")]
    public class OTPR_JOINT_v1_7 : BaseOTPRTag_v1_7
    {
        #region Inner Classes
        #region Enums

        /// <summary>
        /// Without explicit values LEAVE is 0 and ENTER is 1; direction below is declared as a
        /// string, so the serializer does no conversion between it and this enum.
        /// </summary>
        public enum JOINT_DIRECTION
        {
            LEAVE,
            ENTER
        }
        #endregion
        #endregion

        #region Fields
        [XmlAttribute] public string admin;
        [XmlAttribute] public string cross_time;
        [XmlAttribute] public string direction;
        [XmlAttribute] public string port_name;
        [XmlAttribute] public string stn;
        [XmlAttribute] public string stn_name;
        [XmlAttribute] public string zd_kod;

        /// <summary>
        /// A single JOINT_LOC child holding the station name in another language.
        /// </summary>
        [XmlElement("JOINT_LOC")]
        public OTPR_JOINT_LOC_v1_7 LOCALIZATION;
        #endregion
    }

    /// <summary>
    /// The lang tag and a station name; one per joint at most.
    /// </summary>
    [XmlRoot("JOINT_LOC")]
    public class OTPR_JOINT_LOC_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string lang;
        [XmlAttribute] public string stn_name;
    }

    /// <summary>
    /// Held once by OTPR_v1_7.PAC.
    /// </summary>
    [XmlRoot("PAC")]
    public class OTPR_PAC_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string kol_pac;
        [XmlAttribute] public string weight_place_br;
        [XmlAttribute] public string weight_place_net;

        /// <summary>
        /// True only when kol_pac, weight_place_br and weight_place_net are all null; for example
        /// kol_pac="0" gives false.
        /// </summary>
        public bool IsEmpty()
        {
            return this.kol_pac == null && this.weight_place_br == null && this.weight_place_net == null;
        }
    }

    /// <summary>
    /// Repeated under OTPR_v1_7.PASS_MARKS, one entry per PASS_MARK element.
    /// </summary>
    [XmlRoot("PASS_MARK")]
    public class OTPR_PASS_MARK_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string carrier_kod;
        [XmlAttribute] public string carrier_name;
        [XmlAttribute] public string esr;
        [XmlAttribute] public string esr_name;
        [XmlAttribute] public string pass_date;
        [XmlAttribute] public string zd_kod;

        /// <summary>
        /// True only when all six attributes are null; an empty string in any of them counts as
        /// filled.
        /// </summary>
        public bool IsEmpty()
        {
            return this.esr == null && this.esr_name == null && this.zd_kod == null && this.carrier_kod == null
                   && this.carrier_name == null && this.pass_date == null;
        }
    }

    /// <summary>
    /// A payment line under a payer (PL) or a payer localization (PL_LOC); kod and podkod can be
    /// set through the two-argument constructor or through init.
    /// </summary>
    [XmlRoot("PAY")]
    public class OTPR_PAY_v1_7 : BaseOTPRTag_v1_7, ITagPayInitializer
    {
        #region Inner Classes
        #region Enums
        /// <summary>
        /// Without explicit values MANUAL is 0 and AUTOMATIC is 1, unlike KIND_PR_SHC and the TAKS
        /// enums, where MANUAL is 1 and automatic 2; pr_avt itself is stored as text.
        /// </summary>
        public enum PR_AVT
        {
            MANUAL,
            AUTOMATIC
        }

        /// <summary>
        /// Implicit numbering gives WITHOUT_NDS 0, WITH_NDS 1, NDS_FOR_PAYMENT 2 and TOTAL_NDS 3;
        /// the type attribute is a string.
        /// </summary>
        public enum TYPE
        {
            WITHOUT_NDS,
            WITH_NDS,
            NDS_FOR_PAYMENT,
            TOTAL_NDS
        }
        #endregion
        #endregion

        #region Fields
        [XmlAttribute] public string currency;
        [XmlAttribute] public string date;
        [XmlAttribute] public string kod;
        [XmlAttribute] public string nds;
        [XmlAttribute] public string nom_doc;
        [XmlAttribute] public string podkod;
        [XmlAttribute] public string pr_avt;
        [XmlAttribute] public string r_uah_usd;
        [XmlAttribute] public string ser_doc;
        [XmlAttribute] public string stn;
        [XmlAttribute] public string sum_pay;
        [XmlAttribute] public string sum_usd;
        [XmlAttribute] public string summa;
        [XmlAttribute] public string tarif_pos_num;
        [XmlAttribute] public string type;
        #endregion

        #region Constructors
        /// <summary>
        /// Required by XmlSerializer, since the two-argument constructor removes the implicit
        /// default one.
        /// </summary>
        public OTPR_PAY_v1_7()
        {
        }

        /// <summary>
        /// Sets only kod and podkod; every other attribute stays null and is left out when
        /// serialized.
        /// </summary>
        public OTPR_PAY_v1_7(string _kod, string _podkod)
        {
            this.kod = _kod;
            this.podkod = _podkod;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Same effect as the two-argument constructor but on an existing instance: it overwrites
        /// kod and podkod and leaves every other field as it was.
        /// </summary>
        public void init(string _code, string _subcode)
        {
            this.kod = _code;
            this.podkod = _subcode;
        }
        #endregion
    }

    /// <summary>
    /// Payment line of a container, with three attributes and no child elements.
    /// </summary>
    [XmlRoot("PAY_K")]
    public class OTPR_PAY_K_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string kod;
        [XmlAttribute] public string podkod;
        [XmlAttribute] public string summa;
    }

    /// <summary>
    /// Same three attributes as PAY_K, kept as a separate type so wagons and containers serialize
    /// under different element names.
    /// </summary>
    [XmlRoot("PAY_V")]
    public class OTPR_PAY_V_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string kod;
        [XmlAttribute] public string podkod;
        [XmlAttribute] public string summa;
    }

    /// <summary>
    /// Reload details of a wagon. OTPR_WAGON_v1_7 marks its PEREGR_V field with XmlElement without
    /// a name, so the element name comes from the field name, which is also PEREGR_V.
    /// </summary>
    [XmlRoot("PEREGR_V")]
    public class OTPR_PEREGR_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string esr_per;
        [XmlAttribute] public string kol_devices;
        [XmlAttribute] public string kol_pac;
        [XmlAttribute] public string kol_packet;
        [XmlAttribute] public string nom_pereg;
        [XmlAttribute] public string vesg;
    }

    /// <summary>
    /// A payer, repeated under OTPR_v1_7.PAYERS, with localizations and its own list of payment
    /// lines.
    /// </summary>
    [XmlRoot("PL")]
    public class OTPR_PL_v1_7 : BaseOTPRTag_v1_7
    {
        /// <summary>
        /// Implicit numbering from 0, so ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ is 3; the type
        /// attribute is a string.
        /// </summary>
        public enum TYPE
        {
            DEPARTURE_PAYER,
            ARRIVAL_PAYER,
            TRANSIT_PAYER,
            ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ
        }

        [XmlAttribute] public string account;
        [XmlAttribute] public string adress;
        [XmlAttribute] public string bank;
        [XmlAttribute] public string carrier_kod;
        [XmlAttribute] public string carrier_name;
        [XmlAttribute] public string city;
        [XmlAttribute] public string currency;
        [XmlAttribute] public string date_carrier_dog;
        [XmlAttribute] public string email;
        [XmlAttribute] public string fax;
        [XmlAttribute] public string kod_adm;
        [XmlAttribute] public string kod_plat;
        [XmlAttribute] public string mfo;
        [XmlAttribute] public string name_plat;
        [XmlAttribute] public string num_carrier_dog;
        [XmlAttribute] public string okpo;
        [XmlAttribute] public string podkod_exp;
        [XmlAttribute] public string sector_num;
        [XmlAttribute] public string type;
        
        /// <summary>
        /// Each PL_LOC child becomes one localization of this payer, in document order.
        /// </summary>
        [XmlElement("PL_LOC")] public List<OTPR_PL_LOC_v1_7> LOCALIZATION;
        /// <summary>
        /// Payment lines of this payer; AddPay appends to this list.
        /// </summary>
        [XmlElement("PAY")] public List<OTPR_PAY_v1_7> PAYS;

        public void AddPay(OTPR_PAY_v1_7 pay)
        {
            // A null payment is ignored and the list stays as it was, including staying null.
            if (pay == null)
            {
                return;
            }

            // The list is created on first use, so AddPay also works on a payer built in code
            // whose PAYS is still null.
            if (this.PAYS == null)
            {
                this.PAYS = new List<OTPR_PAY_v1_7>();
            }
            
            // There is no duplicate check: adding the same instance twice stores it twice, and it
            // is written as two PAY elements.
            this.PAYS.Add(pay);
        }
    }

    /// <summary>
    /// A localized name and address of a payer with its own PAYS list, separate from the payer's
    /// PAYS.
    /// </summary>
    [XmlRoot("PL_LOC")]
    public class OTPR_PL_LOC_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string adress;
        [XmlAttribute] public string lang;
        [XmlAttribute] public string name;
        [XmlElement("PAY")]
        public List<OTPR_PAY_v1_7> PAYS;
    }

    /// <summary>
    /// One extension of the agreed service period, repeated under OTPR_v1_7.PROLONGATIONS.
    /// </summary>
    [XmlRoot("PROLONGATION")]
    public class OTPR_PROLONGATION_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string carrier_kod;
        [XmlAttribute] public string carrier_name;
        [XmlAttribute] public string date_end_delay;
        [XmlAttribute] public string date_start_delay;
        [XmlAttribute] public string esr;
        [XmlAttribute] public string esr_name;
        [XmlAttribute] public string reason;
        [XmlAttribute] public string type;
        [XmlAttribute] public string user_reason_name;
        [XmlAttribute] public string zd_kod;
    }

    /// <summary>
    /// Held once by OTPR_v1_7.REFUSE_EPD; it has no emptiness test.
    /// </summary>
    [XmlRoot("REFUSE_EPD")]
    public class OTPR_REFUSE_EPD_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string act_date;

        [XmlAttribute] public string act_nom;

        [XmlAttribute] public string esr;

        [XmlAttribute] public string info;

        [XmlAttribute] public string pib;

        [XmlAttribute] public string rang;
    }

    /// <summary>
    /// Held once by OTPR_v1_7.REISSUE_INFO.
    /// </summary>
    [XmlRoot("REISSUE_INFO")]
    public class OTPR_REISSUE_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string date_otpr;

        [XmlAttribute] public string doc_num;

        [XmlAttribute] public string doc_seria;

        /// <summary>
        /// True only when date_otpr, doc_seria and doc_num are all null; doc_num="" alone gives
        /// false.
        /// </summary>
        public bool IsEmpty()
        {
            return this.date_otpr == null && this.doc_seria == null && this.doc_num == null;
        }
    }

    /// <summary>
    /// One route section; index is kept as text, so ordering by it compares strings unless a caller
    /// parses it.
    /// </summary>
    [XmlRoot("ROUTE")]
    public class OTPR_ROUTE_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string index;

        [XmlAttribute] public string name_from;

        [XmlAttribute] public string name_to;

        [XmlAttribute] public string rw_from;

        [XmlAttribute] public string rw_to;

        [XmlAttribute] public string stn_from;

        [XmlAttribute] public string stn_to;

        [XmlAttribute] public string zd_nazn;

        [XmlAttribute] public string zd_otpr;

        /// <summary>
        /// Joints of this section, each written as its own JOINT element.
        /// </summary>
        [XmlElement("JOINT")] public List<OTPR_JOINT_v1_7> JOINTS;

        [XmlElement("PEREADR_INFO")] public OTPR_PEREADR_INFO_v1_7 PEREADR_INFO;

        /// <summary>
        /// A single ROUTE_LOC child with localized from and to names.
        /// </summary>
        [XmlElement("ROUTE_LOC")] public OTPR_ROUTE_LOC_v1_7 LOCALIZATION;
    }

    /// <summary>
    /// The lang tag with the from and to names of one route section.
    /// </summary>
    [XmlRoot("ROUTE_LOC")]
    public class OTPR_ROUTE_LOC_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string lang;
        [XmlAttribute] public string name_from;
        [XmlAttribute] public string name_to;
    }

    /// <summary>
    /// Repeated under OTPR_v1_7.SCHEMA; carry_sch and pr_sch are stored as text.
    /// </summary>
    [XmlRoot("SCHEMA")]
    public class OTPR_SCHEMA_v1_7 : BaseOTPRTag_v1_7
    {
        #region Inner Classes
        #region Enums
        /// <summary>
        /// Numbering starts at 1, so default(KIND_PR_SHC), which is 0, matches no named member.
        /// </summary>
        public enum KIND_PR_SHC
        {
            MANUAL = 1,
            AUMOMATIC = 2
        }
        #endregion
        #endregion

        #region Fields
        [XmlAttribute] public string carry_sch;
        [XmlAttribute] public string pr_sch;
        #endregion
    }

    /// <summary>
    /// An accompanying document listed by the sender, repeated under OTPR_v1_7.SENDER_DOCS.
    /// </summary>
    [XmlRoot("SENDER_DOC")]
    public class OTPR_SENDER_DOC_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string description;
        [XmlAttribute] public string doc_date;
        [XmlAttribute] public string doc_num;
        [XmlAttribute] public string doc_type;
        [XmlAttribute] public string doc_type_name;
        [XmlAttribute] public string id;
        [XmlAttribute] public string kod_zd_use;
        [XmlAttribute] public string kol;

        /// <summary>
        /// Required by XmlSerializer, since the other constructors remove the implicit default one.
        /// </summary>
        public OTPR_SENDER_DOC_v1_7()
        {
        }

        /// <summary>
        /// Sets only id and description; the other six attributes stay null and are omitted when
        /// serialized.
        /// </summary>
        public OTPR_SENDER_DOC_v1_7(string _id, string _desc)
        {
            this.id = _id;
            this.description = _desc;
        }

        /// <summary>
        /// Fills all eight attributes from the arguments, in the same order as the parameter list.
        /// </summary>
        public OTPR_SENDER_DOC_v1_7(string _id, string _desc, string _doc_date, string _doc_num
                                  , string _doc_type, string _doc_type_name, string _kod_zd_use, string _kol)
        {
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
    /// A sender statement with the same code and parameter shape as RW_STAT and COM_COND.
    /// </summary>
    [XmlRoot("SEND_STAT")]
    public class OTPR_SENDER_STATMENT_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string code;
        [XmlAttribute] public string param;
        [XmlAttribute] public string param_de;

        /// <summary>
        /// Required by XmlSerializer, since the three-argument constructor removes the implicit
        /// default one.
        /// </summary>
        public OTPR_SENDER_STATMENT_v1_7()
        {
        }

        public OTPR_SENDER_STATMENT_v1_7(string _code, string _param, string _param_de)
        {
            this.code = _code;
            this.param = _param;
            this.param_de = _param_de;
        }
    }

    /// <summary>
    /// A wagon entry, repeated under OTPR_v1_7.WAGONS, with lists of cargo, payments and ZPU, plus
    /// single reload and tools parts.
    /// </summary>
    [XmlRoot("VAGON")]
    public class OTPR_WAGON_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string calc_weight;
        [XmlAttribute] public string etsng_old;
        [XmlAttribute] public string gng_old;
        [XmlAttribute] public string gruzp;
        [XmlAttribute] public string is_removed;
        [XmlAttribute] public string kod_adm;
        [XmlAttribute] public string kod_firm_owner;
        [XmlAttribute] public string kol_conductor;
        [XmlAttribute] public string kol_os;
        [XmlAttribute] public string name_firm_owner;
        [XmlAttribute] public string negab_do;
        [XmlAttribute] public string negab_rs;
        [XmlAttribute] public string negab_v;
        [XmlAttribute] public string nom_ref;
        [XmlAttribute] public string nomer;
        [XmlAttribute] public string ostat_davl;
        [XmlAttribute] public string pour_off_date;
        [XmlAttribute] public string pr_sobst;
        [XmlAttribute] public string pr_zam;
        [XmlAttribute] public string promoted_by;
        [XmlAttribute] public string remove_weight;
        [XmlAttribute] public string rod_vag;
        [XmlAttribute] public string roller_weight;
        [XmlAttribute] public string sobst_name;
        [XmlAttribute] public string tank_state;
        [XmlAttribute] public string u_tara;
        [XmlAttribute] public string use;
        [XmlAttribute] public string usl_tip;
        [XmlAttribute] public string ves_tary_arc;
        [XmlAttribute] public string ves_tary_checked;
        [XmlAttribute] public string zd_kod;

        /// <summary>
        /// Each COLLECT_V child becomes one cargo item of this wagon.
        /// </summary>
        [XmlElement("COLLECT_V")] public List<OTPR_COLLECT_V_v1_7> CARGOS;

        [XmlElement("PAY_V")] public List<OTPR_PAY_V_v1_7> PAYS;

        /// <summary>
        /// No name is given, so the serializer uses the field name PEREGR_V as the element name;
        /// renaming the field would change the XML.
        /// </summary>
        [XmlElement] public OTPR_PEREGR_v1_7 PEREGR_V;

        /// <summary>
        /// A single TOOLS child holding ves_tools.
        /// </summary>
        [XmlElement("TOOLS")] public OTPR_TOOLS_v1_7 TOOLS;

        [XmlElement("ZPU_V")] public List<OTPR_ZPU_V_v1_7> ZPUS;
    }

    /// <summary>
    /// Shared attributes for ZPU entries; like the cargo base it has no XmlRoot, and the _K and _V
    /// subclasses supply the names.
    /// </summary>
    public class OTPR_ZPU_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string esr_zpu;
        [XmlAttribute] public string nom_zpu;
        [XmlAttribute] public string sobst_zpu;
        [XmlAttribute] public string zd_kod;
        [XmlAttribute] public string zpu;
    }

    /// <summary>
    /// Adds no members; it gives the ZPU attributes the root name ZPU_K used by containers.
    /// </summary>
    [XmlRoot("ZPU_K")] public class OTPR_ZPU_K_v1_7 : OTPR_ZPU_v1_7
    {
    }

    /// <summary>
    /// Adds no members; it gives the ZPU attributes the root name ZPU_V used by wagons.
    /// </summary>
    [XmlRoot("ZPU_V")]
    public class OTPR_ZPU_V_v1_7 : OTPR_ZPU_v1_7
    {
    }

    /// <summary>
    /// Tariff coefficient settings; the five attributes are strings, and the enums below are
    /// declared next to them without any conversion in this class.
    /// </summary>
    [XmlRoot("TAKS")]
    public class OTPR_TAKS_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute]
        public string coeff_mode;  // режим расчета коэффициента (MANUAL / AUTOMATIC);

        [XmlAttribute]
        public string coeff_type;  // тип коэфф. (COEFF_TYPE1_DISCOUNT_BY_OPERATOR / COEFF_TYPE2_BY_CARGO / COEFF_TYPE3_UP_DOWN) 

        [XmlAttribute]
        public string coeff_value; // коэффицент

        [XmlAttribute]
        public string iskl_mode;  // режим исклю. (MANUAL / AUTOMATIC);

        [XmlAttribute]
        public string iskl_tar; // исключительный ставки

        /// <summary>
        /// Numbering starts at 1, so default(COEFF_MODE), which is 0, matches no named member.
        /// </summary>
        public enum COEFF_MODE : int
        {
            MANUAL = 1,    // вручную
            AUTOMATIC = 2,  // автоматический
        }

        /// <summary>
        /// Values 1 to 3 are set explicitly; 0 matches no member.
        /// </summary>
        public enum COEFF_TYPE : int
        {
            COEFF_TYPE1_DISCOUNT_BY_OPERATOR = 1,    // скидка по операторам
            COEFF_TYPE2_BY_CARGO = 2,           // по виду груза
            COEFF_TYPE3_UP_DOWN = 3,            // вверх-вниз
        }

        /// <summary>
        /// Same numbering as COEFF_MODE, MANUAL 1 and AUTOMATIC 2, with 0 unnamed.
        /// </summary>
        public enum ISKL_MODE : int
        {
            MANUAL=1,    // вручную
            AUTOMATIC=2,  // автоматический
        }
    }

    /// <summary>
    /// A special condition entry, repeated under OTPR_v1_7.SPEC_CONDS.
    /// </summary>
    [XmlRoot("SPEC_COND")]
    public class OTPR_SPEC_COND_v1_7 : BaseOTPRTag_v1_7
    {
        [XmlAttribute] public string code;
        [XmlAttribute] public string val;
        [XmlAttribute] public string name_metal;
        [XmlAttribute] public string name_val;

        /// <summary>
        /// Required by XmlSerializer, since the five-argument constructor removes the implicit
        /// default one.
        /// </summary>
        public OTPR_SPEC_COND_v1_7()
        {
        }

        /// <summary>
        /// For building a condition in code; code and val come directly from the first two
        /// arguments.
        /// </summary>
        public OTPR_SPEC_COND_v1_7(string _code, string _val, string _name, string _name_metal, string _name_val)
        {
            this.code = _code;
            this.val = _val;
            this.name_metal = _name_metal;
            this.name_val = _name_val;
        }
    }
}

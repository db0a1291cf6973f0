/*
 * Defines the XML tags that make up a shipment document, for the standard XmlSerializer: every
 * attribute is a public string field, and nested tags are fields typed with other classes in this
 * file. A VAGON holds lists of cargo (COLLECT_V), payment (PAY_V) and seal (ZPU_V) tags plus
 * single PEREGR_V and TOOLS tags, and a CONT holds the matching _K lists. A PL payer holds
 * localized PL_LOC entries and PAY lists, and READR_INFO holds two station tags and a client tag.
 * Several classes add IsEmpty or Has… checks so callers can tell whether a tag carries any values.
 * Those checks differ in whether an empty string counts as a value. Because everything stays a
 * string, parsing numbers, dates and enum codes is left to callers.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using LordaLia.CryptoLib2.Alrero.Canonicals.Net;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
  /// <summary>
  /// XmlRoot only names the element when this class is the root being serialized; nested inside
  /// another tag, the name comes from the parent's XmlElement attribute instead.
  /// </summary>
  [XmlRoot("VAGON")]
  public class OTPR_WAGON_v1_3 : BaseOTPRTag_v1_3
  {
        [XmlAttribute] public string calc_weight;
        [XmlAttribute] public string etsng_old; //audit
        [XmlAttribute] public string gng_old; //audit
        [XmlAttribute] public string gruzp;
        [XmlAttribute] public string is_removed; // Признак вывода, может быть пустым, 0,1
        [XmlAttribute] public string kod_adm;
        [XmlAttribute] public string kol_conductor;
        [XmlAttribute] public string kol_os;
        [XmlAttribute] public string negab_do; //audit
        [XmlAttribute] public string negab_rs; //audit
        [XmlAttribute] public string negab_v; //audit
        [XmlAttribute] public string nomer;
        [XmlAttribute] public string nom_ref;
        [XmlAttribute] public string remove_weight; //Масса вывода, в кг.
        [XmlAttribute] public string rod_vag;
        [XmlAttribute] public string roller_weight; //Масса роликов
        [XmlAttribute] public string pr_sobst; //признак собственности
        [XmlAttribute] public string pr_zam; //Признак замены v 3.0
        [XmlAttribute] public string sobst_name; //Сокращенное название собственника
        [XmlAttribute] public string use;
        [XmlAttribute] public string usl_tip;
        [XmlAttribute] public string ves_tary_arc; //audit
        [XmlAttribute] public string ves_tary_checked; //Проверенный вес тары

        /// <summary>
        /// An XmlElement on a List writes each item as a repeated COLLECT_V element directly under
        /// VAGON, with no wrapper element. A null list writes nothing, and reading a tag with no
        /// such children can leave the field null, so readers must check before iterating.
        /// </summary>
        [XmlElement("COLLECT_V")] public List<OTPR_COLLECT_V_v1_3> CARGOS;
        [XmlElement("PAY_V")] public List<OTPR_PAY_V_v1_3> PAYS;
        /// <summary>
        /// An unnamed XmlElement takes the field name, PEREGR_V, as the element name, which here
        /// matches the class's own XmlRoot.
        /// </summary>
        [XmlElement] public OTPR_PEREGR_v1_3 PEREGR_V;
        [XmlElement("TOOLS")] public OTPR_TOOLS_v1_3 TOOLS;
        [XmlElement("ZPU_V")] public List<OTPR_ZPU_V_v1_3> ZPUS;
  }

  [XmlRoot("CONT")]
  public class OTPR_CONTAINER_v1_3 : BaseOTPRTag_v1_3
  {
    /// <summary>
    /// Like the wagon tag, every value here is an unparsed string, so weights and codes are read
    /// and written exactly as they appear in the XML.
    /// </summary>
    [XmlAttribute] public string cim_size_type; //CIM
    [XmlAttribute] public string gruzp; //Грузоподъ?емность
    [XmlAttribute] public string info_cont;
    [XmlAttribute] public string kod_adm;
    [XmlAttribute] public string kod_tiporazmer;
    [XmlAttribute] public string nom_cont;
    [XmlAttribute] public string nom_vag;
    [XmlAttribute] public string pr_sobst;
    [XmlAttribute] public string prizn; //грузовой 0, габарита С 1
    [XmlAttribute] public string sobst_name; //Название собственника (сокращенный)
    [XmlAttribute] public string tiporazmer;
    [XmlAttribute] public string ves_tary_arc; //Вес тары

    [XmlElement("COLLECT_K")] public List<OTPR_COLLECT_K_v1_3> CARGOS;
    [XmlElement("PAY_K")] public List<OTPR_PAY_K_v1_3> PAYS;
    [XmlElement("ZPU_K")] public List<OTPR_ZPU_K_v1_3> ZPUS;
  }

  /// <summary>
  /// Has no XmlRoot of its own. The two subclasses below add no members and only change the element
  /// name, so one attribute set serves cargo in containers (COLLECT_K) and in wagons (COLLECT_V).
  /// </summary>
  public class OTPR_COLLECT_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string danger; //Код опасности
    [XmlAttribute] public string date_strah_dog; //Дата страхового договора
    [XmlAttribute] public string kod_etsng; //hack originale type int
    [XmlAttribute] public string kod_gng; //hack originale type int
    [XmlAttribute] public string kol_pac; //Количество пакетов в штуках
    [XmlAttribute] public string name_etsng; //Наименование груза по ЕТСНГ (груз). 
    [XmlAttribute] public string name_gng; //Наименование ГНГ (груз). . v2.9.0 в связи с переходом на ETSNG
    [XmlAttribute] public string name_komp; //Страховая компания
    [XmlAttribute] public string nhm_id; //Идентификатор ЕТСНГ. Для контейнеров не заполняется согласно поля nhm_id для тега cargo
    [XmlAttribute] public string nom_card;
    [XmlAttribute] public string nom_oon; //Номер ООН (груз).
    [XmlAttribute] public string nom_polis; //Номер страхового полиса
    [XmlAttribute] public string p_danger; //Группа опасности
    [XmlAttribute] public string pac; //Вес упаковки, включая роликовые опоры
    [XmlAttribute] public string sobst_name; //Сокращенное наименованеи собсственника
    [XmlAttribute] public string strah_komp; //Код страховой компании
    [XmlAttribute] public string vesg; //Масса груза, кг.
  }

  /// <summary>
  /// -container
  /// </summary>
  [XmlRoot("COLLECT_K")]
  public class OTPR_COLLECT_K_v1_3 : OTPR_COLLECT_v1_3
  {
  }

  /// <summary>
  /// - wagon
  /// </summary>
  [XmlRoot("COLLECT_V")]
  public class OTPR_COLLECT_V_v1_3 : OTPR_COLLECT_v1_3
  {
  }

  [XmlRoot("COM_COND")]
  public class OTPR_COMMERCIAL_CONDITION_v1_3 : BaseOTPRTag_v1_3
  {
    /// <summary>
    /// XmlSerializer needs a public parameterless constructor. Declaring the three-argument one
    /// removes the implicit default, so this one must stay for deserialization to work.
    /// </summary>
    public OTPR_COMMERCIAL_CONDITION_v1_3()
    {
    }

    /// <summary>
    /// Copies the three values as given. A null argument leaves that attribute null, and
    /// XmlSerializer then omits it from the output.
    /// </summary>
    public OTPR_COMMERCIAL_CONDITION_v1_3(string _code, string _param, string _param_de)
    {
      code = _code;
      param = _param;
      param_de = _param_de;
    }

    [XmlAttribute] public string code;
    [XmlAttribute] public string param;
    [XmlAttribute] public string param_de;
  }

  [XmlRoot("FROM_TO_LOC")]
  public class OTPR_FROM_TO_LOC_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string lang;
    [XmlAttribute] public string name_from;
    [XmlAttribute] public string name_to;
  }

  [XmlRoot("JOINT")]
  public class OTPR_JOINT_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string date_in; //Дата ввода на ж/д транспорт.
    [XmlAttribute] public string date_out;//Дата вывода с ж/д транспорта.
    [XmlAttribute] public string esr_in;  //Код со станции прикрепления(ввода)
    [XmlAttribute] public string esr_name_in; //Наименование станции прикрепления(ввода)
    [XmlAttribute] public string esr_name_out; //Наименование станции вывода
    [XmlAttribute] public string esr_out; //Код станции вывода
    /// <summary>
    /// The XML name comes from the attribute argument, so renaming the C# field does not change the
    /// output; the element still carries kod_ad_p.
    /// </summary>
    [XmlAttribute("kod_ad_p")] public string kod_adp; //Код администрации порта

    [XmlElement("JOINT_LOC")] public OTPR_JOINT_LOC_v1_3 LOCALIZATION;

    /// <summary>
    /// True when either the station code or its name is non-null. Only null is tested, so esr_in =
    /// "" with esr_name_in = null still returns true.
    /// </summary>
    public bool HasInput()
    {
      return esr_in != null || esr_name_in != null;
    }

    /// <summary>
    /// Same rule as HasInput for the output pair: esr_out = null and esr_name_out = "" gives true.
    /// </summary>
    public bool HasOutput()
    {
      return esr_out != null || esr_name_out != null;
    }
  }

  [XmlRoot("JOINT_LOC")]
  public class OTPR_JOINT_LOC_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string esr_name_in;
    [XmlAttribute] public string esr_name_out;
    [XmlAttribute] public string lang;
  }

  [XmlRoot("PAC")]
  public class OTPR_PAC_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string kol_pac;
    [XmlAttribute] public string weight_place_br;
    [XmlAttribute] public string weight_place_net;

    /// <summary>
    /// True only when all three values are null. An empty string counts as data here, so kol_pac =
    /// "" makes the tag non-empty.
    /// </summary>
    public bool IsEmpty()
    {
      return kol_pac == null && weight_place_br == null && weight_place_net == null;
    }
  }

  /// <summary>
  /// PAY_K and PAY_V carry identical fields but are separate classes with no shared base, unlike
  /// the COLLECT and ZPU pairs. A change to one must be repeated in the other.
  /// </summary>
  [XmlRoot("PAY_K")]
  public class OTPR_PAY_K_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string kod;
    [XmlAttribute] public string podkod;
    [XmlAttribute] public string summa;
  }

  [XmlRoot("PAY_V")]
  public class OTPR_PAY_V_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string kod;
    [XmlAttribute] public string podkod;
    [XmlAttribute] public string summa;
  }

  [XmlRoot("PEREGR_V")]
  public class OTPR_PEREGR_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string esr_per;
    [XmlAttribute] public string nom_pereg;
    [XmlAttribute] public string vesg;
  }

  /// <summary>
  /// Shared attribute set for seals. The ZPU_K and ZPU_V subclasses only rename the element for
  /// containers and wagons.
  /// </summary>
  public class OTPR_ZPU_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string esr_zpu;
    [XmlAttribute] public string nom_zpu;
    [XmlAttribute] public string sobst_zpu;
    [XmlAttribute] public string zpu;
  }

  [XmlRoot("ZPU_K")]
  public class OTPR_ZPU_K_v1_3 : OTPR_ZPU_v1_3
  {
  }

  [XmlRoot("ZPU_V")]
  public class OTPR_ZPU_V_v1_3 : OTPR_ZPU_v1_3
  {
  }

  [XmlRoot("PL")]
  public class OTPR_PL_v1_3 : BaseOTPRTag_v1_3
  {
    /// <summary>
    /// Members take the implicit values 0 to 3. The type attribute below is a plain string, so
    /// converting between it and this enum is up to the caller.
    /// </summary>
    public enum TYPE
    {
      DEPARTURE_PAYER, // TYPE1
      ARRIVAL_PAYER, // TYPE2
      TRANSIT_PAYER, //TYPE3
      ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ //TYPE4
    }

    [XmlAttribute] public string account;
    [XmlAttribute] public string adress;
    [XmlAttribute] public string bank;
    [XmlAttribute] public string city;
    [XmlAttribute] public string email;
    [XmlAttribute] public string fax;
    [XmlAttribute] public string kod_adm;
    [XmlAttribute] public string kod_plat;
    [XmlAttribute] public string mfo;
    [XmlAttribute] public string name_plat;
    [XmlAttribute] public string okpo;
    [XmlAttribute] public string podkod_exp;
    [XmlAttribute] public string type;

    [XmlElement("PL_LOC")] public List<OTPR_PL_LOC_v1_3> LOCALIZATION;
    [XmlElement("PAY")] public List<OTPR_PAY_v1_3> PAYS;

    /// <summary>
    /// Ignores a null pay and creates the list on first use, so a payer that never receives a pay
    /// keeps PAYS null and writes no PAY elements. Pays are appended in call order with no
    /// duplicate check.
    /// </summary>
    public void AddPay(OTPR_PAY_v1_3 pay)
    {
      if (pay == null)
      {
        return;
      }

      if (PAYS == null)
      {
        PAYS = new List<OTPR_PAY_v1_3>();
      }

      PAYS.Add(pay);
    }
  }

  [XmlRoot("PL_LOC")]
  public class OTPR_PL_LOC_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string adress;
    [XmlAttribute] public string lang;
    [XmlAttribute] public string name;

    /// <summary>
    /// This list belongs to the localized entry and is separate from the payer's own PAYS list.
    /// </summary>
    [XmlElement("PAY")] public List<OTPR_PAY_v1_3> PAYS;
  }

  [XmlRoot("PAY")]
  public class OTPR_PAY_v1_3 : BaseOTPRTag_v1_3, ITagPayInitializer
  {
    [XmlAttribute] public string kod;
    [XmlAttribute] public string nds;
    [XmlAttribute] public string nom_doc;
    [XmlAttribute] public string podkod;
    [XmlAttribute] public string pr_avt;
    [XmlAttribute] public string ser_doc;
    [XmlAttribute] public string summa;
    [XmlAttribute] public string type;

    /// <summary>
    /// MANUAL is 0 and AUTOMATIC is 1. The pr_avt field stays a string, so callers convert between
    /// them.
    /// </summary>
    public enum PR_AVT
    {
      MANUAL = 0,
      AUTOMATIC
    }

    /// <summary>
    /// Values run from 0 (WITHOUT_NDS) to 3 (TOTAL_NDS). The type attribute is a string and is not
    /// bound to this enum.
    /// </summary>
    public enum TYPE
    {
      WITHOUT_NDS = 0,
      WITH_NDS,
      NDS_FOR_PAYMENT,
      TOTAL_NDS
    }

    public OTPR_PAY_v1_3()
    {
    }

    public OTPR_PAY_v1_3(string _kod, string _podkod)
    {
      kod = _kod;
      podkod = _podkod;
    }

    /// <summary>
    /// Sets the same two fields as the two-argument constructor and leaves every other attribute as
    /// it was.
    /// </summary>
    public void init(string _code, string _subcode)
    {
      kod = _code;
      podkod = _subcode;
    }
  }

  [XmlRoot("SEND_STAT")]
  public class OTPR_SENDER_STATMENT_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string code;
    [XmlAttribute] public string param;
    [XmlAttribute] public string param_de;

    public OTPR_SENDER_STATMENT_v1_3()
    {
    }

    public OTPR_SENDER_STATMENT_v1_3(string _code, string _param, string _param_de)
    {
      code = _code;
      param = _param;
      param_de = _param_de;
    }
  }

  [XmlRoot("SENDER_DOC")]
  public class OTPR_SENDER_DOC_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string id;
    [XmlAttribute] public string description;

    public OTPR_SENDER_DOC_v1_3()
    {
    }

    public OTPR_SENDER_DOC_v1_3(string _id, string _desc)
    {
      id = _id;
      description = _desc;
    }
  }

  [XmlRoot("SCHEMA")]
  public class OTPR_SCHEMA_v1_3 : BaseOTPRTag_v1_3
  {
    /// <summary>
    /// Numbering starts at 1, so MANUAL is 1 and AUMOMATIC is 2, unlike PAY's PR_AVT where MANUAL
    /// is 0. The same word maps to different numbers in the two tags.
    /// </summary>
    public enum KIND_PR_SHC
    {
      MANUAL = 1,
      AUMOMATIC
    }

    [XmlAttribute] public string carry_sch;
    [XmlAttribute] public string pr_sch;
  }

  [XmlRoot("TAKS")]
  public class OTPR_TAKS_v1_3 : BaseOTPRTag_v1_3
  {
    /// <summary>
    /// These three enums start at 1, so COEFF_TYPE runs from 1 to 3 and each mode is 1 for MANUAL
    /// or 2 for AUTOMATIC. The matching attributes stay strings.
    /// </summary>
    public enum COEFF_MODE
    {
      MANUAL = 1,
      AUTOMATIC
    }

    public enum COEFF_TYPE
    {
      COEFF_TYPE1_DISCOUNT_BY_OPERATOR = 1, //PR_SKID,
      COEFF_TYPE2_BY_CARGO, //PR_DOROGOVIZNA,
      COEFF_TYPE3_UP_DOWN //PR_RAZNICA
    }

    public enum ISKL_MODE
    {
      MANUAL = 1,
      AUTOMATIC
    }

    [XmlAttribute] public string coeff_mode;
    [XmlAttribute] public string coeff_type;
    [XmlAttribute] public string coeff_value;
    [XmlAttribute] public string iskl_mode;
    [XmlAttribute] public string iskl_tar;
  }

  [XmlRoot("TOOLS")]
  public class OTPR_TOOLS_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string ves_tools;
  }

  [XmlRoot("PEREADR_OLD")]
  public class OTPR_PEREADR_OLD_v1_3 : BaseOTPRTag_v1_3
  {
    /// <summary>
    /// XmlSerializer ignores this private field; only the date_pa property below reaches the XML.
    /// </summary>
    private string m_date_pa;
    [XmlAttribute] public string admin_nazn_real_old; //User CodeADM new nznd
    [XmlAttribute] public string esr_nazn_old; //User CodeESR old nznd
    [XmlAttribute] public string esr_nazn_real_old; //User CodeESR History nznd
    [XmlAttribute] public string esr_pa; //Station Code where pereadresir
    [XmlAttribute] public string name_nazn_real_old; //User alpha2code value new nznd

    /// <summary>
    /// Every value assigned, including during deserialization, passes through
    /// FormatCorrection.FormatDateTime before it is stored. The getter and the written XML
    /// therefore return the formatted value rather than the raw input.
    /// </summary>
    [XmlAttribute]
    public string date_pa
    {
      get { return m_date_pa; }
      set { m_date_pa = FormatCorrection.FormatDateTime(value); }
    } // Pereadresovka date

    /// <summary>
    /// Null and zero-length strings both count as empty, for date_pa, esr_pa, esr_nazn_old and
    /// esr_nazn_real_old only. A tag that sets only admin_nazn_real_old or name_nazn_real_old still
    /// reports true.
    /// </summary>
    public bool IsEmpty()
    {
      return (date_pa == null || date_pa.Length == 0) && (esr_pa == null || esr_pa.Length == 0) &&
          (esr_nazn_old == null || esr_nazn_old.Length == 0) &&
            (esr_nazn_real_old == null || esr_nazn_real_old.Length == 0);
    }
  }

  [XmlRoot("RW_STAT")]
  public class OTPR_RW_STATMENT_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string code;
    [XmlAttribute] public string param;
    [XmlAttribute] public string param_de;
  }

  [XmlRoot("TEXT")]
  public class OTPR_TEXT_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string branch;
    [XmlAttribute] public string calc_reason;
    [XmlAttribute] public string carrier_from;
    [XmlAttribute] public string create_place;
    [XmlAttribute] public string create_place_de;
    [XmlAttribute] public string date_permit; //Дата разрешения перевозки!!на русском!!
    [XmlAttribute] public string doc_grot; //Номер квитанции (на русском)
    [XmlAttribute] public string loader_fio; //Имя погрузившего на русском
    [XmlAttribute] public string loader_position; //Должность погрузившего на русском
    [XmlAttribute] public string name_esr_otpr_real; //Фактическая отправитель

    [XmlAttribute] public string name_gr;
    [XmlAttribute] public string name_tov;
    [XmlAttribute] public string nom_dog; //Номер договора
    [XmlAttribute] public string nom_dog_sender_rw; //Номер договора
    [XmlAttribute] public string nom_gr;
    [XmlAttribute] public string marks;
    [XmlAttribute] public string marks_gr;
    [XmlAttribute] public string mount_para;
    [XmlAttribute] public string mount_chapter;
    [XmlAttribute] public string nom_permit; //Номер разрешения
    [XmlAttribute] public string ot_tam;
    [XmlAttribute] public string rw_mark; //Маркировка вагона
    [XmlAttribute] public string rw_note;
    [XmlAttribute] public string rwc_doc_name;
    [XmlAttribute] public string sender_note; //Примечание отправителя
    [XmlAttribute] public string sing; //Подпись
    [XmlAttribute] public string zayava;

    /// <summary>
    /// Tests null only, so "" counts as a value. nom_dog_sender_rw is not among the checked fields,
    /// so a tag carrying only that attribute reports true. A new attribute counts toward emptiness
    /// only once it is added here.
    /// </summary>
    public bool IsEmpty()
    {
      return
        branch == null && carrier_from == null && create_place == null && create_place_de == null &&
        date_permit == null && doc_grot == null && loader_fio == null && loader_position == null &&
        name_esr_otpr_real == null && name_gr == null && name_tov == null && nom_dog == null &&
        nom_gr == null && marks == null && marks_gr == null && mount_para == null &&
        mount_chapter == null && nom_permit == null && rw_mark == null && rw_note == null &&
        rwc_doc_name == null && sender_note == null && sing == null && zayava == null &&
        ot_tam == null && calc_reason == null;
    }
  }

  /// <summary>
  /// Shared station attributes. STN_OTPR and STN_NAZN below only change the element name.
  /// </summary>
  public class OTPR_READR_STN_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string adm;
    [XmlAttribute] public string esr;
    [XmlAttribute] public string name;
  }

  [XmlRoot("STN_OTPR")]
  public class OTPR_READR_STN_OTPR_v1_3 : OTPR_READR_STN_v1_3
  {
  }

  [XmlRoot("STN_NAZN")]
  public class OTPR_READR_STN_NAZN_v1_3 : OTPR_READR_STN_v1_3
  {
  }

  [XmlRoot("READR_CLIENT")]
  public class OTPR_READR_CLIENT_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string address;
    [XmlAttribute] public string kod;
    [XmlAttribute] public string name;
    [XmlAttribute] public string okpo;
  }

  [XmlRoot("READR_INFO")]
  public class OTPR_READR_INFO_v1_3 : BaseOTPRTag_v1_3
  {
    [XmlAttribute] public string data_nakaz;
    /// <summary>
    /// Kept as the raw string, unlike PEREADR_OLD's date_pa, which is reformatted on assignment.
    /// </summary>
    [XmlAttribute] public string date_pa; // Date pereadresir
    [XmlAttribute] public string distance; // Расстояние перевозки v2.8.0
    [XmlAttribute] public string nakaz;
    [XmlAttribute] public string nom_doc;
    [XmlAttribute] public string npp; //Номер по парку.
    [XmlAttribute] public string readr_type;
    [XmlAttribute] public string ser_doc;

    /// <summary>
    /// Unnamed XmlElement fields use the field names STN_NAZN, STN_OTPR and READR_CLIENT as element
    /// names, which match each class's XmlRoot.
    /// </summary>
    [XmlElement] public OTPR_READR_STN_NAZN_v1_3 STN_NAZN;
    [XmlElement] public OTPR_READR_STN_OTPR_v1_3 STN_OTPR;
    [XmlElement] public OTPR_READR_CLIENT_v1_3 READR_CLIENT;
  }
}

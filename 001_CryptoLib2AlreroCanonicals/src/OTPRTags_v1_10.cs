using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>
    /// Данные о перевозчике 
    /// </summary>
    [XmlRoot("CARRIER")]
    public class OTPR_CARRIER_v1_10 : BaseOTPRTag_v1_10
    {
        /// <summary>
        /// Адрес
        /// </summary>
        [XmlAttribute()]
        public string address;
        /// <summary>
        /// An unnamed XmlAttribute takes the field name as the attribute name, case-sensitively.
        /// For example, esr_in is read from esr_in="...". Renaming a field changes the XML it reads
        /// and writes.
        /// </summary>
        [XmlAttribute()]
        public string f1;
        [XmlAttribute()]
        public string f2;
        [XmlAttribute()]
        public string f3;
        [XmlAttribute()]
        public string esr_in;
        [XmlAttribute()]
        public string esr_name_in;
        [XmlAttribute()]
        public string esr_name_out;
        [XmlAttribute()]
        public string esr_out;
        [XmlAttribute()]
        public string kod;
        /// <summary>
        /// Наименование перевозчика
        /// </summary>
        [XmlAttribute()]
        public string name;
        /// <summary>
        /// № подразделения
        /// </summary>
        [XmlAttribute()]
        public string sector_num;
        [XmlAttribute()]
        public string status;
        [XmlAttribute()]
        public string zd_kod_in;
        [XmlAttribute()]
        public string zd_kod_out;
    }

    /// <summary>
    /// Грузоотправитель/грузополучатель
    /// </summary>
    [XmlRoot("CLIENT")]
    public class OTPR_CLIENT_v1_10 : BaseOTPRTag_v1_10
    {
        /// <summary>
        /// Номер расчетного счета
        /// </summary>
        [XmlAttribute()]
        public string account;
        /// <summary>
        /// Адрес
        /// </summary>
        [XmlAttribute()]
        public string adress;
        /// <summary>
        /// Наименование банка
        /// </summary>
        [XmlAttribute()]
        public string bank;
        /// <summary>
        /// Номер структурного подразделения
        /// </summary>
        [XmlAttribute()]
        public string business_unit_num;
        /// <summary>
        /// Код перевозчика
        /// </summary>
        [XmlAttribute()]
        public string carrier_kod;
        /// <summary>
        /// Наименование перевозчика
        /// </summary>
        [XmlAttribute()]
        public string carrier_name;
        /// <summary>
        /// Город
        /// </summary>
        [XmlAttribute()]
        public string city;
        /// <summary>
        /// Адрес электронной почты
        /// </summary>
        [XmlAttribute()]
        public string email;
        /// <summary>
        /// № факса
        /// </summary>
        [XmlAttribute()]
        public string fax;
        /// <summary>
        /// Included in Compare, so a client that differs only by kod is treated as a different
        /// client.
        /// </summary>
        [XmlAttribute()]
        public string kod;
        /// <summary>
        /// МФО банка
        /// </summary>
        [XmlAttribute()]
        public string mfo;
        /// <summary>
        /// Наименование клиента
        /// </summary>
        [XmlAttribute()]
        public string name;
        [XmlAttribute()]
        public string nds_pay_code;
        /// <summary>
        /// Код по ОКПО
        /// </summary>
        [XmlAttribute()]
        public string okpo;
        /// <summary>
        /// № телефона
        /// </summary>
        [XmlAttribute()]
        public string phone;
        /// <summary>
        /// ФИО
        /// </summary>
        [XmlAttribute()]
        public string representative_pib;
        /// <summary>
        /// Serialized as a plain attribute named type, without a namespace prefix, so it does not
        /// clash with xsi:type.
        /// </summary>
        [XmlAttribute()]
        public string type;
        /// <summary>
        /// Расширенные данные клиента
        /// </summary>
        [XmlElement("CLIENT_LOC")]
        public List<OTPR_CLIENT_LOC_v1_10> CLIENT_LOC;

        /// <summary>
        /// Сравнить идентичность всех атрибутов и дочерних узлов с другим вхождением.
        /// </summary>
        /// <param name="client"> Данные клиента. </param>
        /// <returns>
        /// True - Полное совпадение.
        /// False - Есть различия в атрибутах или дочерних узлах.
        /// </returns>
        public bool Compare(OTPR_CLIENT_v1_10 client)
        {
            // A null argument never matches. Both sides being null is not handled here either,
            // because the method is called on an instance.
            if (client == null)
                return false;
            // Наличие дочерних тегов должно совпадать
            if ((CLIENT_LOC != null && client.CLIENT_LOC == null) ||
                (CLIENT_LOC == null && client.CLIENT_LOC != null))
                return false;
            // Сравниваем содержимое дочерних тегов
            if (CLIENT_LOC != null && client.CLIENT_LOC != null)
            {
                // The counts are checked before the loop. This keeps the index loop from reading
                // past the end of the shorter list.
                if (CLIENT_LOC.Count != client.CLIENT_LOC.Count)
                    return false;
                // Locations are matched by position, not as a set. The same CLIENT_LOC entries in
                // a different order make the clients unequal. Every entry on this side must be
                // non-null, since Compare is called on it.
                for (var n = 0; n < CLIENT_LOC.Count; n++)
                    if (!CLIENT_LOC[n].Compare(client.CLIENT_LOC[n]))
                        return false;
            }
            // String == is ordinal and case-sensitive. An attribute missing from the XML
            // deserializes to null, which differs from an attribute present as "". So absent and
            // empty values count as different. Every attribute field must be listed here, or a
            // difference in it is ignored.
            return account == client.account
                && adress == client.adress
                && bank == client.bank
                && business_unit_num == client.business_unit_num
                && carrier_kod == client.carrier_kod
                && carrier_name == client.carrier_name
                && city == client.city
                && email == client.email
                && fax == client.fax
                && kod == client.kod
                && mfo == client.mfo
                && name == client.name
                && nds_pay_code == client.nds_pay_code
                && okpo == client.okpo
                && phone == client.phone
                && representative_pib == client.representative_pib
                && type == client.type;
        }
    }

    /// <summary>
    /// Данные о клиентах
    /// </summary>
    [XmlRoot("CLIENT_LOC")]
    public class OTPR_CLIENT_LOC_v1_10 : BaseOTPRTag_v1_10
    {
        /// <summary>
        /// Адрес
        /// </summary>
        [XmlAttribute()]
        public string adress;
        /// <summary>
        /// Код языка
        /// </summary>
        [XmlAttribute()]
        public string lang;
        /// <summary>
        /// Наименование клиента/перевозчика
        /// </summary>
        [XmlAttribute()]
        public string name;

        /// <summary>
        /// Same rules as the client comparison: a null argument gives false, and strings are
        /// compared ordinally and case-sensitively.
        /// </summary>
        public bool Compare(OTPR_CLIENT_LOC_v1_10 client_loc)
        {
            if (client_loc == null)
                return false;
            // null equals only null, so a location without lang differs from one with lang="".
            return adress == client_loc.adress
                && lang == client_loc.lang
                && name == client_loc.name;
        }
    }

    /// <summary>
    /// Данные о вагоне
    /// </summary>
    [XmlRoot("VAGON")]
    public class OTPR_WAGON_v1_10 : BaseOTPRTag_v1_10
    {
        /// <summary>
        /// Weights and other numeric values are kept as strings. XmlSerializer copies the attribute
        /// text as is, without number parsing or format checks.
        /// </summary>
        [XmlAttribute()]
        public string calc_weight;
        [XmlAttribute()]
        public string etsng_old;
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
        public string gng_old;
        /// <summary>
        /// Грузоподъёмность
        /// </summary>
        [XmlAttribute()]
        public string gruzp;
        [XmlAttribute()]
        public string is_removed;
        /// <summary>
        /// Код Администрации
        /// </summary>
        [XmlAttribute()]
        public string kod_adm;
        /// <summary>
        /// Код предприятия
        /// </summary>
        [XmlAttribute()]
        public string kod_firm_owner;
        [XmlAttribute()]
        public string kol_conductor;
        /// <summary>
        /// Количество осей вагона
        /// </summary>
        [XmlAttribute()]
        public string kol_os;
        /// <summary>
        /// Наименования предприятия
        /// </summary>
        [XmlAttribute()]
        public string name_firm_owner;
        [XmlAttribute()]
        public string negab_do;
        [XmlAttribute()]
        public string negab_rs;
        [XmlAttribute()]
        public string negab_v;
        [XmlAttribute()]
        public string nom_ref;
        /// <summary>
        /// ID вагона
        /// </summary>
        [XmlAttribute()]
        public string nomer;
        [XmlAttribute()]
        public string ostat_davl;
        /// <summary>
        /// The date is kept as raw text. No date format is enforced when reading or writing.
        /// </summary>
        [XmlAttribute()]
        public string pour_off_date;
        /// <summary>
        /// Признак собственности (0 - мест.)
        /// </summary>
        [XmlAttribute()]
        public string pr_sobst;
        [XmlAttribute()]
        public string pr_zam;
        [XmlAttribute()]
        public string promoted_by;
        [XmlAttribute()]
        public string remove_weight;
        [XmlAttribute()]
        public string rod_vag;
        [XmlAttribute()]
        public string roller_weight;
        [XmlAttribute()]
        public string sobst_name;
        /// <summary>
        /// Состояние цистерны
        /// </summary>
        [XmlAttribute()]
        public string tank_state;
        [XmlAttribute()]
        public string u_tara;
        [XmlAttribute()]
        public string use;
        [XmlAttribute()]
        public string usl_tip;
        [XmlAttribute()]
        public string ves_tary_arc;
        [XmlAttribute()]
        public string ves_tary_checked;
        /// <summary>
        /// Код администрации
        /// </summary>
        [XmlAttribute()]
        public string zd_kod;
        /// <summary>
        /// Груз
        /// </summary>
        [XmlElement("COLLECT_V")]
        public List<OTPR_COLLECT_V_v1_10> CARGOS;
        /// <summary>
        /// With XmlElement on a list, each item is written as a repeated PAY_V sibling directly
        /// inside VAGON, with no wrapper element. A null list writes nothing.
        /// </summary>
        [XmlElement("PAY_V")]
        public List<OTPR_PAY_V_v1_10> PAYS;
        /// <summary>
        /// With no name given, the element name comes from the field, so this maps to a single
        /// PEREGR_V element. Renaming the field changes the XML.
        /// </summary>
        [XmlElement()]
        public OTPR_PEREGR_v1_10 PEREGR_V;
        /// <summary>
        /// A single element, not a list. If the XML holds more than one TOOLS element, this field
        /// does not collect them all.
        /// </summary>
        [XmlElement("TOOLS")]
        public OTPR_TOOLS_v1_10 TOOLS;
        /// <summary>
        /// Seals are repeated ZPU_V siblings, written in list order.
        /// </summary>
        [XmlElement("ZPU_V")]
        public List<OTPR_ZPU_V_v1_10> ZPUS;
    }

    /// <summary>
    /// Данные о контейнере
    /// </summary>
    [XmlRoot("CONT")]
    public class OTPR_CONTAINER_v1_10 : BaseOTPRTag_v1_10
    {
        /// <summary>
        /// The container mirrors the wagon layout, but its child elements use the _K names
        /// (COLLECT_K, PAY_K, ZPU_K) instead of the _V names.
        /// </summary>
        [XmlAttribute()]
        public string cim_size_type;
        /// <summary>
        /// Грузоподъёмность
        /// </summary>
        [XmlAttribute()]
        public string gruzp;
        /// <summary>
        /// Прочая информация
        /// </summary>
        [XmlAttribute()]
        public string info_cont;
        /// <summary>
        /// Код администрации принадлежности контейнера
        /// </summary>
        [XmlAttribute()]
        public string kod_adm;
        [XmlAttribute()]
        public string kod_tiporazmer;
        /// <summary>
        /// ID контейнера
        /// </summary>
        [XmlAttribute()]
        public string nom_cont;
        /// <summary>
        /// Номер вагона
        /// </summary>
        [XmlAttribute()]
        public string nom_vag;
        /// <summary>
        /// Признак собственности (0 - мест.)
        /// </summary>
        [XmlAttribute()]
        public string pr_sobst;
        [XmlAttribute()]
        public string prizn;
        /// <summary>
        /// Наименование владельца
        /// </summary>
        [XmlAttribute()]
        public string sobst_name;
        /// <summary>
        /// Тип контейнера
        /// </summary>
        [XmlAttribute()]
        public string tiporazmer;
        /// <summary>
        /// Тара
        /// </summary>
        [XmlAttribute()]
        public string ves_tary_arc;
        /// <summary>
        /// Груз
        /// </summary>
        [XmlElement("COLLECT_K")]
        public List<OTPR_COLLECT_K_v1_10> CARGOS;
        /// <summary>
        /// Each payment is a repeated PAY_K sibling inside CONT, with no wrapper element.
        /// </summary>
        [XmlElement("PAY_K")]
        public List<OTPR_PAY_K_v1_10> PAYS;
        /// <summary>
        /// Each seal is a repeated ZPU_K sibling inside CONT, with no wrapper element.
        /// </summary>
        [XmlElement("ZPU_K")]
        public List<OTPR_ZPU_K_v1_10> ZPUS;
    }

    /// <summary>
    /// Данные о грузе
    /// </summary>
    public class OTPR_COLLECT_v1_10 : BaseOTPRTag_v1_10
    {
        /// <summary>
        /// This class has no XmlRoot. Its element name always comes from the containing XmlElement
        /// or from a derived class such as COLLECT_K. Every field here is inherited by the derived
        /// cargo types, so adding or renaming one changes all of them.
        /// </summary>
        [XmlAttribute()]
        public string ballast;
        /// <summary>
        /// Обозначение опасного груза
        /// </summary>
        [XmlAttribute()]
        public string danger;
        [XmlAttribute()]
        public string danger_ak_pr;
        /// <summary>
        /// Идентификатор
        /// </summary>
        [XmlAttribute()]
        public string danger_ident;
        [XmlAttribute()]
        public string danger_info;
        [XmlAttribute()]
        public string danger_kod;
        [XmlAttribute()]
        public string danger_pack_group;
        /// <summary>
        /// Надлежащее транспортное наименование
        /// </summary>
        [XmlAttribute()]
        public string danger_proper_name;
        /// <summary>
        /// Знаки опасности
        /// </summary>
        [XmlAttribute()]
        public string danger_signs;
        [XmlAttribute()]
        public string danger_sng;
        [XmlAttribute()]
        public string danger_sng_name;
        /// <summary>
        /// Описание опасности
        /// </summary>
        [XmlAttribute()]
        public string danger_text;
        /// <summary>
        /// Дата страхового договора
        /// </summary>
        [XmlAttribute()]
        public string date_strah_dog;
        /// <summary>
        /// Плотность
        /// </summary>
        [XmlAttribute()]
        public string density;
        /// <summary>
        /// Плотность при 20 градусах
        /// </summary>
        [XmlAttribute()]
        public string density20deg;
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
        /// <summary>
        /// Код ЕТСНГ 
        /// </summary>
        [XmlAttribute()]
        public string kod_etsng;
        /// <summary>
        /// Код ГНГ
        /// </summary>
        [XmlAttribute()]
        public string kod_gng;
        [XmlAttribute()]
        public string kol_devices;
        [XmlAttribute()]
        public string kol_pac;
        [XmlAttribute()]
        public string kol_packet;
        [XmlAttribute()]
        public string mark_gr;
        [XmlAttribute()]
        public string metod_gr;
        /// <summary>
        /// Наименование етснг
        /// </summary>
        [XmlAttribute()]
        public string name_etsng;
        /// <summary>
        /// Наименование ГНГ
        /// </summary>
        [XmlAttribute()]
        public string name_gng;
        [XmlAttribute()]
        public string name_komp;
        /// <summary>
        /// Обозначения негабаритности
        /// </summary>
        [XmlAttribute()]
        public string negab_gr;
        [XmlAttribute()]
        public string nhm_id;
        [XmlAttribute()]
        public string nhm_name;
        [XmlAttribute()]
        public string nhm_name_de;
        [XmlAttribute()]
        public string nom_card;
        [XmlAttribute()]
        public string nom_oon;
        [XmlAttribute()]
        public string nom_polis;
        [XmlAttribute()]
        public string nomer_gr;
        [XmlAttribute()]
        public string p_danger;
        [XmlAttribute()]
        public string pac;
        [XmlAttribute()]
        public string packing_group;
        [XmlAttribute()]
        public string pr_attached_card;
        [XmlAttribute()]
        public string pr_packet;
        [XmlAttribute()]
        public string sing_gr;
        [XmlAttribute()]
        public string sobst_name;
        [XmlAttribute()]
        public string strah_komp;
        [XmlAttribute()]
        public string tank_level;
        [XmlAttribute()]
        public string temp;
        [XmlAttribute()]
        public string vesg;
        [XmlAttribute()]
        public string waterlevel;
        /// <summary>
        /// Масса брутто
        /// </summary>
        [XmlAttribute()]
        public string weight_place_br_gr;
        /// <summary>
        /// Масса нетто
        /// </summary>
        [XmlAttribute()]
        public string weight_place_net_gr;
        /// <summary>
        /// Номер ЗВВТ
        /// </summary>
        [XmlAttribute()]
        public string zvvt_num;
    }

    /// <summary>
    /// Грузы в контейнере
    /// </summary>
    [XmlRoot("COLLECT_K")]
    public class OTPR_COLLECT_K_v1_10 : OTPR_COLLECT_v1_10
    {

    }
}

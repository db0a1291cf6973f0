using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Единица подвижного состава (Вагон, контейнер, цистерна и т.д.)</summary>
    [XmlRoot("VAGON")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_WAGON_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Расчетный вес</summary>
        [XmlAttribute] public string calc_weight;
        /// <summary>Дата акцизной накладной</summary>
        [XmlAttribute] public string excise_date;
        /// <summary>Код ЕДРПОУ по акцизной накладной</summary>
        [XmlAttribute] public string excise_edrpou;
        /// <summary>Номер акцизной накладной</summary>
        [XmlAttribute] public string excise_num;
        /// <summary>ЭТСНГ (до 07.01.2006)</summary>
        [XmlAttribute] public string etsng_old;
        /// <summary>Порожний по нам. ведомости</summary>
        [XmlAttribute] public string f1;
        /// <summary>Доп.код по ЭТСНГ</summary>
        [XmlAttribute] public string f2;
        /// <summary>Габарит по грузу</summary>
        [XmlAttribute] public string f3;
        /// <summary>Габарит (старый вариант)</summary>
        [XmlAttribute] public string f4;
        /// <summary>Сборный груз</summary>
        [XmlAttribute] public string f5;
        /// <summary>ГНГ (до 07.01.2006)</summary>
        [XmlAttribute] public string gng_old;
        /// <summary>Грузоподъемность</summary>
        [XmlAttribute] public string gruzp;
        /// <summary>Признак снятия</summary>
        [XmlAttribute] public string is_removed;
        /// <summary>Код админ-ты получателя</summary>
        [XmlAttribute] public string kod_adm;
        /// <summary>Код собственника</summary>
        [XmlAttribute] public string kod_firm_owner;
        /// <summary>Количество проводников</summary>
        [XmlAttribute] public string kol_conductor;
        /// <summary>Количество осей</summary>
        [XmlAttribute] public string kol_os;
        /// <summary>Оператор</summary>
        [XmlAttribute] public string name_firm_operator;
        /// <summary>Собственник</summary>
        [XmlAttribute] public string name_firm_owner;
        /// <summary>Арендатор</summary>
        [XmlAttribute] public string name_firm_renter;
        /// <summary>Негабарит до 1-го габарита</summary>
        [XmlAttribute] public string negab_do;
        /// <summary>Негабарит РС</summary>
        [XmlAttribute] public string negab_rs;
        /// <summary>Негабарит по оси В</summary>
        [XmlAttribute] public string negab_v;
        /// <summary>Номер рефконтейнера</summary>
        [XmlAttribute] public string nom_ref;
        /// <summary>Номер вагона</summary>
        [XmlAttribute] public string nomer;
        /// <summary>Остаточное давление</summary>
        [XmlAttribute] public string ostat_davl;
        /// <summary>Дата слива</summary>
        [XmlAttribute] public string pour_off_date;
        /// <summary>Признак собственности</summary>
        [XmlAttribute] public string pr_sobst;
        /// <summary>Признак замены вагона</summary>
        [XmlAttribute] public string pr_zam;
        /// <summary>Условие перевозки - проведен ЦАВ</summary>
        [XmlAttribute] public string promoted_by;
        /// <summary>Масса снятого груза</summary>
        [XmlAttribute] public string remove_weight;
        /// <summary>Род вагона</summary>
        [XmlAttribute] public string rod_vag;
        /// <summary>Вес роликовой колесной пары</summary>
        [XmlAttribute] public string roller_weight;
        /// <summary>Название собственника</summary>
        [XmlAttribute] public string sobst_name;
        /// <summary>Состояние цистерны</summary>
        [XmlAttribute] public string tank_state;
        /// <summary>Уточненная тара</summary>
        [XmlAttribute] public string u_tara;
        /// <summary>Использование вагонов</summary>
        [XmlAttribute] public string use;
        /// <summary>Признак ВУ-45</summary>
        [XmlAttribute] public string usl_tip;
        /// <summary>Вес тары ж.д. вагона</summary>
        [XmlAttribute] public string ves_tary_arc;
        /// <summary>Проверенный вес тары ж.д. вагона</summary>
        [XmlAttribute] public string ves_tary_checked;
        /// <summary>Код заявки (заказа на перевозку)</summary>
        [XmlAttribute] public string zd_kod;

        /// <summary>Груз</summary>
        [XmlElement("COLLECT_V")] public List<OTPR_COLLECT_V_v1_11> CARGOS;
        /// <summary>Тариф по позиции</summary>
        [XmlElement("PAY_V")] public List<OTPR_PAY_V_v1_11> PAYS;
        /// <summary>Перегрузка вагона</summary>
        [XmlElement] public OTPR_PEREGR_v1_11 PEREGR_V;
        /// <summary>Принадлежности авторефрижераторного подвижного состава</summary>
        [XmlElement("TOOLS")] public OTPR_TOOLS_v1_11 TOOLS;
        /// <summary>Зав.пломба вагона (Вагон = 1)</summary>
        [XmlElement("ZPU_V")] public List<OTPR_ZPU_V_v1_11> ZPUS;
    }

    /// <summary>Единица подвижного состава (Контейнер)</summary>
    [XmlRoot("CONT")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_CONTAINER_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Код типоразмера контейнера в формате CIM</summary>
        [XmlAttribute] public string cim_size_type;
        /// <summary>Дата акцизной накладной</summary>
        [XmlAttribute] public string excise_date;
        /// <summary>Код ЕДРПОУ по акцизной накладной</summary>
        [XmlAttribute] public string excise_edrpou;
        /// <summary>Номер акцизной накладной</summary>
        [XmlAttribute] public string excise_num;
        /// <summary>Код охраны</summary>
        [XmlAttribute] public string f1;
        /// <summary>Флаг упаковки груза в крытые вагоны контейнеров</summary>
        [XmlAttribute] public string f2;
        /// <summary>Габарит</summary>
        [XmlAttribute] public string f3;
        /// <summary>Габарит (старый вариант)</summary>
        [XmlAttribute] public string f4;
        /// <summary>Сборный груз</summary>
        [XmlAttribute] public string f5;
        /// <summary>Грузоподъемность контейнера</summary>
        [XmlAttribute] public string gruzp;
        /// <summary>Информация о контейнере</summary>
        [XmlAttribute] public string info_cont;
        /// <summary>Код админ-ты получателя</summary>
        [XmlAttribute] public string kod_adm;
        /// <summary>Код типоразмера контейнера</summary>
        [XmlAttribute] public string kod_tiporazmer;
        /// <summary>Номер контейнера</summary>
        [XmlAttribute] public string nom_cont;
        /// <summary>Номер вагона на который поставлен контейнер</summary>
        [XmlAttribute] public string nom_vag;
        /// <summary>Признак собственности</summary>
        [XmlAttribute] public string pr_sobst;
        /// <summary>Признак</summary>
        [XmlAttribute] public string prizn;
        /// <summary>Название собственника</summary>
        [XmlAttribute] public string sobst_name;
        /// <summary>Типоразмер контейнера</summary>
        [XmlAttribute] public string tiporazmer;
        /// <summary>Вес тары</summary>
        [XmlAttribute] public string ves_tary_arc;

        /// <summary>Груз</summary>
        [XmlElement("COLLECT_K")] public List<OTPR_COLLECT_K_v1_11> CARGOS;
        /// <summary>Тариф по позиции</summary>
        [XmlElement("PAY_K")] public List<OTPR_PAY_K_v1_11> PAYS;
        /// <summary>Зав.пломба контейнера</summary>
        [XmlElement("ZPU_K")] public List<OTPR_ZPU_K_v1_11> ZPUS;
    }
}

using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Груз</summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_COLLECT_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Балласт</summary>
        [XmlAttribute] public string ballast;
        /// <summary>Класс опасности</summary>
        [XmlAttribute] public string danger;
        /// <summary>Признак использования в смесевой коде опасности АКПГ</summary>
        [XmlAttribute] public string danger_ak_pr;
        /// <summary>Основной идентификационный номер</summary>
        [XmlAttribute] public string danger_ident;
        /// <summary>Идентификация</summary>
        [XmlAttribute] public string danger_info;
        /// <summary>Код опасности</summary>
        [XmlAttribute] public string danger_kod;
        /// <summary>Группа упаковки</summary>
        [XmlAttribute] public string danger_pack_group;
        /// <summary>Стандартное транспортное наименование</summary>
        [XmlAttribute] public string danger_proper_name;
        /// <summary>Специальные отличительные знаки</summary>
        [XmlAttribute] public string danger_signs;
        /// <summary>Идентификатор SNG</summary>
        [XmlAttribute] public string danger_sng;
        /// <summary>Название SNG</summary>
        [XmlAttribute] public string danger_sng_name;
        /// <summary>Полный текст</summary>
        [XmlAttribute] public string danger_text;
        /// <summary>Дата окончания страховки по договору</summary>
        [XmlAttribute] public string date_strah_dog;
        /// <summary>Плотность (кг/м3) при температуре</summary>
        [XmlAttribute] public string density;
        /// <summary>Плотность (кг/м3) при 20 град.</summary>
        [XmlAttribute] public string density20deg;
        /// <summary>Вес места брутто</summary>
        [XmlAttribute] public string f1;
        /// <summary>Дополнительный вес брутто</summary>
        [XmlAttribute] public string f2;
        /// <summary>Вес места нетто</summary>
        [XmlAttribute] public string f3;
        /// <summary>Масса пакетов груза</summary>
        [XmlAttribute] public string f4;
        /// <summary>Вес места нетто</summary>
        [XmlAttribute] public string f5;
        /// <summary>Код ЭТСНГ</summary>
        [XmlAttribute] public string kod_etsng;
        /// <summary>Код груза по ГНГ</summary>
        [XmlAttribute] public string kod_gng;
        /// <summary>Количество готовой продукции в местах</summary>
        [XmlAttribute] public string kol_devices;
        /// <summary>Количество мест</summary>
        [XmlAttribute] public string kol_pac;
        /// <summary>Количество пакетов</summary>
        [XmlAttribute] public string kol_packet;
        /// <summary>Клеймо Госгортехдезора</summary>
        [XmlAttribute] public string mark_gr;
        /// <summary>Метод грузоподачи</summary>
        [XmlAttribute] public string metod_gr;
        /// <summary>Название груза по ЭТСНГ (при наличии)</summary>
        [XmlAttribute] public string name_etsng;
        /// <summary>Название груза по ГНГ</summary>
        [XmlAttribute] public string name_gng;
        /// <summary>Фирма-составитель и № сертификата</summary>
        [XmlAttribute] public string name_komp;
        /// <summary>Негабарит</summary>
        [XmlAttribute] public string negab_gr;
        /// <summary>Классификация груза по НСТГ</summary>
        [XmlAttribute] public string nhm_id;
        /// <summary>Название груза по НСТГ</summary>
        [XmlAttribute] public string nhm_name;
        /// <summary>Название груза по НСТГ на немецком языке</summary>
        [XmlAttribute] public string nhm_name_de;
        /// <summary>Номер карточки</summary>
        [XmlAttribute] public string nom_card;
        /// <summary>Номер ООН</summary>
        [XmlAttribute] public string nom_oon;
        /// <summary>Полис</summary>
        [XmlAttribute] public string nom_polis;
        /// <summary>Номер переносного устройства</summary>
        [XmlAttribute] public string nomer_gr;
        /// <summary>Признак опасности груза</summary>
        [XmlAttribute] public string p_danger;
        /// <summary>Вес тары пакетов груза</summary>
        [XmlAttribute] public string pac;
        /// <summary>Группа упаковки</summary>
        [XmlAttribute] public string packing_group;
        /// <summary>Признак прикрепл. карточки</summary>
        [XmlAttribute] public string pr_attached_card;
        /// <summary>Признак пакетированности</summary>
        [XmlAttribute] public string pr_packet;
        /// <summary>Признак сдвоенного груза</summary>
        [XmlAttribute] public string sing_gr;
        /// <summary>Название собственника</summary>
        [XmlAttribute] public string sobst_name;
        /// <summary>Страхование груза</summary>
        [XmlAttribute] public string strah_komp;
        /// <summary>Уровень налива (в долях)</summary>
        [XmlAttribute] public string tank_level;
        /// <summary>Температура (град. С)</summary>
        [XmlAttribute] public string temp;
        /// <summary>Вес груза</summary>
        [XmlAttribute] public string vesg;
        /// <summary>Ограничение налива по уровню</summary>
        [XmlAttribute] public string waterlevel;
        /// <summary>Брутто места</summary>
        [XmlAttribute] public string weight_place_br_gr;
        /// <summary>Нетто места</summary>
        [XmlAttribute] public string weight_place_net_gr;
        /// <summary>Номер, присвоенный при передаче накладной в электронном виде</summary>
        [XmlAttribute] public string zvvt_num;
    }

    /// <summary>Груз - контейнер</summary>
    [XmlRoot("COLLECT_K")]
    public class OTPR_COLLECT_K_v1_11 : OTPR_COLLECT_v1_11 { }

    /// <summary>Груз - вагон</summary>
    [XmlRoot("COLLECT_V")]
    public class OTPR_COLLECT_V_v1_11 : OTPR_COLLECT_v1_11 { }
}

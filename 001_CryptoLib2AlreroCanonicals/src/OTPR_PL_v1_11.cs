using System.Collections.Generic;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace LordaLia.CryptoLib2.Alrero.Canonicals2
{
    /// <summary>Плательщик</summary>
    [XmlRoot("PL")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PL_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Расчетный счет</summary>
        [XmlAttribute] public string account;
        /// <summary>Адрес</summary>
        [XmlAttribute] public string adress;
        /// <summary>Банк</summary>
        [XmlAttribute] public string bank;
        /// <summary>Код перевозчика</summary>
        [XmlAttribute] public string carrier_kod;
        /// <summary>Перевозчик</summary>
        [XmlAttribute] public string carrier_name;
        /// <summary>Город</summary>
        [XmlAttribute] public string city;
        /// <summary>Валюта</summary>
        [XmlAttribute] public string currency;
        /// <summary>Дата договора с перевозчиком</summary>
        [XmlAttribute] public string date_carrier_dog;
        /// <summary>e-mail</summary>
        [XmlAttribute] public string email;
        /// <summary>Факс</summary>
        [XmlAttribute] public string fax;
        /// <summary>Код администрации</summary>
        [XmlAttribute] public string kod_adm;
        /// <summary>Код плательщика</summary>
        [XmlAttribute] public string kod_plat;
        /// <summary>МФО</summary>
        [XmlAttribute] public string mfo;
        /// <summary>Название плательщика</summary>
        [XmlAttribute] public string name_plat;
        /// <summary>Номер договора с перевозчиком</summary>
        [XmlAttribute] public string num_carrier_dog;
        /// <summary>Код по ОКПО</summary>
        [XmlAttribute] public string okpo;
        /// <summary>Код услуги</summary>
        [XmlAttribute] public string podkod_exp;
        /// <summary>Номер сектора расчета ж.д. сборов</summary>
        [XmlAttribute] public string sector_num;
        /// <summary>Тип плательщика</summary>
        [XmlAttribute] public string type;

        /// <summary>Локализация</summary>
        [XmlElement("PL_LOC")] public List<OTPR_PL_LOC_v1_11> LOCALIZATION;
        /// <summary>Начисление</summary>
        [XmlElement("PAY")] public List<OTPR_PAY_v1_11> PAYS;

        /// <summary>Типы плательщиков</summary>
        public enum TYPE
        {
            /// <summary> Отправитель </summary>
            DEPARTURE_PAYER = 0,
            /// <summary> Получатель</summary>
            ARRIVAL_PAYER = 1,
            /// <summary> Плательщик за перевозку по транзиту </summary>
            TRANSIT_PAYER = 2,
            /// <summary> Плательщик по прибытию, указанный при входе </summary>
            ARRIVAL_PAYER_POINTED_BY_ENTERING_UZ = 3
        }

        /// <summary>Добавить платеж</summary>
        /// <param name="pay">Информация о платеже</param>
        public void AddPay(OTPR_PAY_v1_11 pay)
        {
            // A null pay is ignored without any signal to the caller.
            if (pay == null)
                return;
            // PAYS stays null until the first pay, so a payer with no pays serializes without PAY
            // elements. A list already filled by deserialization is kept and appended to.
            if (PAYS == null)
                PAYS = new List<OTPR_PAY_v1_11>();
            // There is no duplicate check: the same instance, or another pay with the same code
            // pair, added twice appears twice.
            PAYS.Add(pay);
        }
    }

    /// <summary>Плательщик - локализация</summary>
    [XmlRoot("PL_LOC")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PL_LOC_v1_11 : BaseOTPRTag_v1_11
    {
        /// <summary>Адрес</summary>
        [XmlAttribute] public string adress;
        /// <summary>Код языка</summary>
        [XmlAttribute] public string lang;
        /// <summary>Название плательщика</summary>
        [XmlAttribute] public string name;

        /// <summary>Начисление</summary>
        [XmlElement("PAY")] public List<OTPR_PAY_v1_11> PAYS;
    }

    /// <summary>Плательщик - плата</summary>
    [XmlRoot("PAY")]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OTPR_PAY_v1_11 : BaseOTPRTag_v1_11, ITagPayInitializer
    {
        /// <summary>Код сбора</summary>
        [XmlAttribute] public string kod;
        /// <summary>Код услуги</summary>
        [XmlAttribute] public string podkod;
        /// <summary>Сумма</summary>
        [XmlAttribute] public string summa;
        /// <summary>Номерной знак документа подтверждающего оплату по налоговой накладной</summary>
        [XmlAttribute] public string nom_doc;
        /// <summary>Серия документа подтверждающего оплату по налоговой накладной</summary>
        [XmlAttribute] public string ser_doc;
        /// <summary>Дата документа подтверждающего оплату по налоговой накладной</summary>
        [XmlAttribute] public string date;
        /// <summary>Сумма НДС</summary>
        [XmlAttribute] public string nds;
        /// <summary>Станция</summary>
        [XmlAttribute] public string stn;
        /// <summary>Тип валюты</summary>
        [XmlAttribute] public string currency;
        /// <summary>Тип</summary>
        [XmlAttribute] public string type;
        /// <summary>Номер строки тарифа</summary>
        [XmlAttribute] public string tarif_pos_num;
        /// <summary>Отметка об автоматическом признании</summary>
        [XmlAttribute] public string pr_avt;
        /// <summary>Курс гривны к доллару США</summary>
        [XmlAttribute] public string r_uah_usd;
        /// <summary>Сумма начислений в гривне</summary>
        [XmlAttribute] public string sum_pay;
        /// <summary>Сумма начислений в долларах США</summary>
        [XmlAttribute] public string sum_usd;

        /// <summary>Типы НДС</summary>
        public enum TYPE
        {
            /// <summary>Без НДС</summary>
            WITHOUT_NDS = 0,
            /// <summary>С НДС</summary>
            WITH_NDS = 1,
            /// <summary>Сумма НДС для учета</summary>
            NDS_FOR_PAYMENT = 2,
            /// <summary>Итого НДС</summary>
            TOTAL_NDS = 3
        }

        /// <summary>Типы признака ручного/автоматического выставления тарифа</summary>
        public enum PR_AVT
        {
            /// <summary>Ручной</summary>
            MANUAL = 0,
            /// <summary>Автоматический</summary>
            AUTOMATIC = 1
        }

        /// <summary>Инициализация экземпляра класса</summary>
        public OTPR_PAY_v1_11() { }

        /// <summary>Инициализация экземпляра класса</summary>
        /// <param name="_kod">Код сбора</param>
        /// <param name="_podkod">Код услуги</param>
        public OTPR_PAY_v1_11(string _kod, string _podkod)
        {
            // Only the code pair is set. Every other attribute stays null and is left out when
            // serialized.
            kod = _kod;
            podkod = _podkod;
        }

        /// <summary>Установка параметров платежа</summary>
        /// <param name="_code">Код</param>
        /// <param name="_subcode">Подкод</param>
        public void init(string _code, string _subcode)
        {
            // Makes the same assignments as the two-argument constructor, so an instance built
            // with the parameterless constructor and filled through ITagPayInitializer ends in the
            // same state. Both values are replaced, null included.
            kod = _code;
            podkod = _subcode;
        }
    }
}

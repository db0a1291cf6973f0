namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <remarks>
    /// Данные из полей ban_ES XML-файла.
    /// </remarks>
    [DataContract]
    [Serializable]
    public class CimInfo
    {
        /// <summary>
        /// Интервал цен франко-вагоноотправки
        /// </summary>
        /// <remarks>
        /// Данные из полей [price_min] и [price_max] XML-файла.
        /// Если поля [price_min] и [price_max] имеют нулевые (имеют значение 0) значения,
        /// функция возвращает пустой объект.
        /// </remarks>
        [DataMember]
        public FrancoPriceRange FrancoPriceRange { get; set; }

        /// <summary>
        /// Таможенная станция
        /// </summary>
        /// <remarks>
        /// Данные из поля cust_nsi46 XML-файла.
        /// </remarks>
        [DataMember]
        public Station CustomsStation { get; set; }
        
        /// <summary>
        /// Принимает ЦУВ
        /// </summary>
        /// <remarks>
        /// Данные из поля cuv XML-файла.
        /// </remarks>
        [DataMember]
        public bool? AcceptsCuv { get; set; }

        /// <summary>
        /// Исключительная перевозка
        /// </summary>
        [DataMember]
        public bool? IsExtraordinary { get; set; }

        /// <summary>
        /// Инкотермс
        /// </summary>
        /// <remarks>
        /// Данные из полей, serv_incotrems_NSI321 и sta_name_incotrems XML-файла
        /// функция возвращает пустой объект.
        /// Если поле sta_name_incotrems имеет значение null функция возвращает пустой объект.
        /// </remarks>
        [DataMember]
        public IncotermsInformation IncotermsInformation { get; set; }

        /// <summary>
        /// Интересуюсь доставкой
        /// </summary>
        /// <remarks>
        /// Код стоимости (код валюты, 3-значный, напр. 980).
        /// </remarks>
        [DataMember]
        public Currency InterestedInDeliveryCurrency { get; set; }

        /// <summary>
        /// Интересуюсь доставкой
        /// </summary>
        /// <remarks>
        /// Стоимость отправки.
        /// </remarks>
        [DataMember]
        [FloatValidator(20, 4)]
        public decimal? InterestedInDeliveryPrice { get; set; }

        /// <summary>
        /// Получатель не принимает ЭС
        /// </summary>
        /// <remarks>
        /// Признак того что получатель не принимает ЭС.
        /// </remarks>
        [DataMember]
        public bool? IsNonExpertSystem { get; set; }

        /// <summary>
        /// Перевозчики и сроки доставки
        /// </summary>
        [DataMember]
        [MaxLenValidator(250)]
        public string OtherCarriersText { get; set; }

        /// <summary>
        /// Накладная наложенного платежа
        /// </summary>
        /// <remarks>
        /// Дата Дополнительной платной накладной (накладной наложенного платежа)"
        ///</remarks>    
        [DataMember]
        public string CashOnDeliveryBillDate { get; set; }

        /// <summary>
        /// Платежное требование
        /// </summary>
        /// <remarks>
        /// Номер платежного требования
        ///</remarks>    
        [DataMember]
        [MaxLenValidator(25)]
        public string CashOnDeliveryPaymentNumber { get; set; }

        /// <summary>
        /// Платежное требование
        /// </summary>
        /// <remarks>
        /// Код валюты
        ///</remarks>    
        [DataMember]
        public Currency CashOnDeliveryCurrency { get; set; }

        /// <summary>
        /// Платежное требование
        /// </summary>
        /// <remarks>
        /// Сумма наложенного платежа
        ///</remarks>    
        [DataMember]
        [FloatValidator(20, 4)]
        public decimal? CashOnDeliveryPrice { get; set; }

        /// <summary>
        /// Условия возвратной перевозки
        /// </summary>
        [DataMember]
        public string ReturnSending { get; set; }

        /// <summary>
        /// Экспедирование вагона через РИД
        /// </summary>
        [DataMember]
        public bool? RID { get; set; }

        /// <summary>
        /// Станция приема к перевозке
        /// </summary>
        [DataMember]
        public Station ReceivePlaceStation { get; set; }

        /// <summary>
        /// Дата приема к перевозке
        /// </summary>
        [DataMember]
        public string ReceiveDateTime { get; set; }

        /// <summary>
        /// Проследовать через 1 территорию
        /// </summary>
        [DataMember]
        public Carrier DepartureCarrier1 { get; set; }

        /// <summary>
        /// Проследовать через 2 территорию
        /// </summary>
        [DataMember]
        public Carrier DepartureCarrier2 { get; set; }

        /// <summary>
        /// Проследовать через 3 территорию
        /// </summary>
        [DataMember]
        public Carrier DepartureCarrier3 { get; set; }

        /// <summary>
        /// Проследовать через 4 территорию
        /// </summary>
        [DataMember]
        public Carrier DepartureCarrier4 { get; set; }

        /// <summary>
        /// Сдать на 1 территории
        /// </summary>
        [DataMember]
        public Carrier ArrivalCarrier1 { get; set; }

        /// <summary>
        /// Сдать на 2 территории
        /// </summary>
        [DataMember]
        public Carrier ArrivalCarrier2 { get; set; }

        /// <summary>
        /// Сдать на 3 территории
        /// </summary>
        [DataMember]
        public Carrier ArrivalCarrier3 { get; set; }

        /// <summary>
        /// Сдать на 4 территории
        /// </summary>
        [DataMember]
        public Carrier ArrivalCarrier4 { get; set; }

        /// <summary>
        /// Стоимость доставки с учетом сборов, предусмотренных соглашением о МЖДУ"
        /// </summary>
        [DataMember]
        [FloatValidator]
        public decimal? AdditionalPaymentValue { get; set; }

        /// <summary>
        /// Станция назначения
        /// </summary>
        [DataMember]
        public Station DeliveryPlaceStation { get; set; }

        /// <summary>
        /// Станция перегрузки
        /// </summary>
        [DataMember]
        public Station TranshipmentStation { get; set; }

        /// <summary>
        /// Договор заключил перевозчик
        /// </summary>
        [DataMember]
        public Carrier ContractualCarrier { get; set; }

        /// <summary>
        /// Договор заключил железнодорожный перевозчик СМГС
        /// </summary>
        [DataMember]
        public CarrierSmgs ContractualCarrierSmgs { get; set; }

        /// <summary>
        /// Условия маршрута
        /// </summary>
        [DataMember]
        public string RouteInfoText { get; set; }
        /// <summary>
        /// Условия маршрута (на немецком)
        /// </summary>
        [DataMember]
        public string GermanRouteInfoText { get; set; }

        /// <summary>
        /// Особые отметки получателя
        /// </summary>
        [DataMember]
        public string NotesForReciever { get; set; }

        /// <summary>
        /// Особые отметки получателя (на немецком)
        /// </summary>
        [DataMember]
        public string GermanNotesForReciever { get; set; }

        /// <summary>
        /// Ответственное лицо (код) таможни
        /// </summary>
        /// <remarks>
        /// Код ответственного лица (пломбировочная сталь)
        /// </remarks>
        [DataMember]
        public string ResponsiblePersonCode { get; set; }
        /// <summary>
        /// Ответственное лицо (код) таможни
        /// </summary>
        /// <remarks>
        /// Код ответственного лица (нена.авт.)
        /// </remarks>
        [DataMember]
        public string Check { get; set; }

        /// <summary>
        /// На немецком: Путь учета веса
        /// </summary>
        [DataMember]
        public string GermanWeightText { get; set; }

        /// <summary>
        /// Код таможенного режима РФ
        /// </summary>
        [DataMember]
        public string TaxAdministrativeCodeARC { get; set; }

        /// <summary>
        /// Идентификат таможенного номера
        /// </summary>
        [DataMember]
        public string IdentificationCustomsNumber { get; set; }

        /// <summary>
        /// Срок декларирования
        /// </summary>
        [DataMember]
        public int? TermsOfDeclaration { get; set; }

        /// <summary>
        /// Признак экспорта
        /// </summary>
        [DataMember]
        public bool? ExportMark { get; set; }
    }
}

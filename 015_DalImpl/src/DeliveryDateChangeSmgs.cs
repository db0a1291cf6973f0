namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// Уведомление об изменении срока доставки
    /// </summary>
    [DataContract]
    [Serializable]
    public class DeliveryDateChangeSmgs
    {
        /// <summary>
        /// Кем составлен документ
        /// </summary>
        [DataMember]
        public DeliveryDateChangeInfo DeliveryDateChangeInfo { get; set; }

        /// <summary>
        /// Причина
        /// </summary>
        [DataMember]
        public string Reason { get; set; }

        /// <summary>
        /// Прошу задержать прибытие с 
        /// </summary>
        [DataMember]
        public string StartDateTime { get; set; }

        /// <summary>
        /// Прошу задержать прибытие до
        /// </summary>
        [DataMember]
        public string EndDateTime { get; set; }

        /// <summary>
        /// Перевозчик железнодорожной администрации назначения
        /// </summary>
        [DataMember]
        public CarrierSmgsInfo Carrier { get; set; }

        /// <summary>
        /// Наименование железнодорожной администрации назначения
        /// </summary>
        [DataMember]
        public Station Station { get; set; }
    }
}

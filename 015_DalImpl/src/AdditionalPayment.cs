namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// Дополнительные расходы
    /// </summary>
    [DataContract]
    [Serializable]
    public class AdditionalPayment
    {
        /// <summary>
        /// Денег
        /// </summary>
        [DataMember]
        [FloatValidator]
        public decimal? Money { get; set; }
        /// <summary>
        /// Вид дополнительного расхода
        /// </summary>
        [DataMember]
        public AdditionalPaymentInfo AdditionalPaymentInfo { get; set; }

        /// <summary>
        /// Валюта
        /// </summary>
        [DataMember]
        public Currency Currency { get; set; }
    }
}

namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// Информация о налоговом коэффициенте
    /// </summary>
    [DataContract]
    [Serializable]
    public class TariffCoefficientInformation
    {
        /// <summary>
        /// Вид ставки коэффициента
        /// </summary>
        [DataMember]
        public CoefficientTypeInfo CoefficientTypeInfo { get; set; }
        /// <summary>
        /// Значение коэффициента
        /// </summary>
        [DataMember]
        [FloatValidator]
        public decimal? CoefficientValue { get; set; }
        /// <summary>
        /// Признак автоматического расчета коэффициента
        /// </summary>
        [DataMember]
        public bool? IsCoefficientAutomatic { get; set; }

        /// <summary>
        /// Исключительный тариф
        /// </summary>
        [DataMember]
        public ExceptionalTariff ExceptionalTariff { get; set; }

        /// <summary>
        /// Признак автоматического расчета исключительного тарифа
        /// </summary>
        [DataMember]
        public bool? IsExceptionalTariffAutomatic { get; set; }
    }
}

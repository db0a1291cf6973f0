namespace LordaLia.WebOffice.Dom.MarkPublic
{
    using System;
    using System.Runtime.Serialization;
    using Validation = LordaLia.Validation;

    using Nsi = LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// (ПР) Вес груза
    /// </summary>
    [DataContract]
    [Serializable]
    public class CargoProduct
    {
        /// <summary>
        /// Фактический вес груза определенного вида
        /// </summary>
        [DataMember]
        [Validation.UIntValidator()]
        public uint? Weight { get; set; }

        /// <summary>
        /// Код группы (расчетного класса или категории) груза
        /// </summary>
        [DataMember]
        public string CalculationClass { get; set; }

        /// <summary>
        /// Минимальная норма
        /// </summary>
        [DataMember]
        [Validation.UIntValidator()]
        public uint? MinWeight { get; set; }

        /// <summary>
        /// Коэффициент расчета
        /// </summary>
        [DataMember]
        [Validation.FloatValidator()]
        public decimal? CalculationCoefficient { get; set; }

        /// <summary>
        /// (ПР/НМ) Информация о коде груза по ЕТСНГ
        /// </summary>
        [DataMember]
        public Nsi.EtsngInfo EtsngInfo { get; set; }
    }
}

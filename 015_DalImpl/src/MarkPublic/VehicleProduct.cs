namespace LordaLia.WebOffice.Dom.MarkPublic
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Validation = LordaLia.Validation;

    using Nsi = LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// (АН) Сведения для расчета провозной платы по вагону
    /// </summary>
    [DataContract]
    [Serializable]
    public class VehicleProduct
    {
        /// <summary>
        /// Расчетный вес
        /// </summary>
        [DataMember]
        [Validation.UIntValidator()]
        public uint? CalculatedWeight { get; set; }

        /// <summary>
        /// Фактический вес груза на вагоне
        /// </summary>
        [DataMember]
        [Validation.UIntValidator()]
        public uint? LoadedWeight { get; set; }

        /// <summary>
        /// Признак использования минимальной нормы
        /// </summary>
        [DataMember]
        public bool? UseMinNorm { get; set; }

        /// <summary>
        /// Коэффициент
        /// </summary>
        [DataMember]
        [Validation.FloatValidator()]
        public decimal? CalculationCoefficient { get; set; }

        /// <summary>
        /// (НД) Сведения из реестра нормативных документов
        /// </summary>
        [DataMember]
        public AbstractNormativeAct AbstractNormativeAct { get; set; }

        /// <summary>
        /// (ИТ) Информация об исключительных тарифах
        /// </summary>
        [DataMember]
        public List<Nsi.ExceptionalTariff> ExceptionalTariff { get; set; }

        /// <summary>
        /// (ПР) Вес груза
        /// </summary>
        [DataMember]
        public List<CargoProduct> CargoProduct { get; set; }

        /// <summary>
        /// (ВГ) Вагон
        /// </summary>
        [DataMember]
        public RollingStock RollingStock { get; set; }
    }
}

namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;
    using LordaLia.WebOffice.Dom.Nsi;
    
    /// <summary>
    /// Основные характеристики вагонов и контейнеров
    /// </summary>
    [DataContract]
    [Serializable]
    public class RollingStock
    {
        /// <summary>
        /// Грузоподъемность/Величина массы брутто (в тоннах)
        /// </summary>
        [DataMember]
        [UFloatValidator(3, 1)]
        public decimal? CarryingCapacity { get; set; }

        /// <summary>
        /// Тара ТС (кг.)
        /// </summary>
        [DataMember]
        [UIntValidator(6)]
        public uint? EmptyWeight { get; set; }

        /// <summary>
        /// Поверка массы тары
        /// </summary>
        [DataMember]
        [UIntValidator(6)]
        public uint? VerifiedEmptyWeight { get; set; }

        #region Собственник

        /// <summary>
        /// Собственник ТС
        /// </summary>
        [DataMember]
        public OwnerKindInfo OwnerKindInfo { get; set; }

        /// <summary>
        /// Короткое название собственнике ТС
        /// </summary>
        /// <remarks>
        /// Применяется для украинских собственнике ТС
        /// </remarks>
        [DataMember]
        public string ShortName { get; set; }

        #endregion

        #region Классификация ТС

        /// <summary>
        /// Род ТС
        /// </summary>
        [DataMember]
        public RollingStockInfo RollingStockInfo { get; set; }

        /// <summary>
        /// Заменено на ТС
        /// </summary>
        [DataMember]
        public SubmittedInsteadKindInfo SubmittedInsteadKindInfo { get; set; }

        #endregion
    }
}

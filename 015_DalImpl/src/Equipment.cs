namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// Оборудование
    /// </summary>
    [DataContract]
    [Serializable]
    public class Equipment
    {
        /// <summary>
        /// Количество
        /// </summary>
        [DataMember]
        [UIntValidator]
        public uint? Count { get; set; }

        /// <summary>
        /// Режим
        /// </summary>
        [DataMember]
        public string Regime { get; set; }

        /// <summary>
        /// Масса
        /// </summary>
        [DataMember]
        [UIntValidator]
        public uint? Weight { get; set; }

        /// <summary>
        /// Владелец
        /// </summary>
        [DataMember]
        public OwnerKindInfo OwnerKindInfo { get; set; }
    }
}

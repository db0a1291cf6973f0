namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;

    /// <summary>
    /// Инкотермс
    /// </summary>
    [DataContract]
    [Serializable]
    public class IncotermsInformation
    {
        /// <summary>
        /// Признак использования
        /// </summary>
        [DataMember]
        public bool? IsEnabled { get; set; }

        /// <summary>
        /// Код услуги
        /// </summary>
        [DataMember]
        [MaxLenValidator(3)]
        public string ServiceCode { get; set; }

        /// <summary>
        /// Наименование станции
        /// </summary>
        [DataMember]
        [MaxLenValidator(60)]
        public string StationName { get; set; }
    }
}

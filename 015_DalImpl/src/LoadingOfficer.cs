namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;

    /// <summary>
    /// Характеристики погрузки
    /// </summary>
    [DataContract]
    [Serializable]
    public class LoadingOfficer
    {
        /// <summary>
        /// ФИО приемосдатчика
        /// </summary>
        [DataMember]
        [MaxLenValidator(50)]
        public string Name { get; set; }

        /// <summary>
        /// Должность приемосдатчика
        /// </summary>
        [DataMember]
        [MaxLenValidator(50)]
        public string Position { get; set; }
    }
}

namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Примечания получателю
    /// </summary>
    [DataContract]
    [Serializable]
    public class RecipientAgent
    {
        /// <summary>
        /// Номер доверенности получателя
        /// </summary>
        [DataMember]
        public string ProcurationNumber { get; set; }

        /// <summary>
        /// Дата доверенности получателя
        /// </summary>
        [DataMember]
        public string ProcurationDate { get; set; }

        /// <summary>
        /// Серия паспорта
        /// </summary>
        [DataMember]
        public string PassportSeries { get; set; }

        /// <summary>
        /// Номер паспорта
        /// </summary>
        [DataMember]
        public string PassportNumber { get; set; }

        /// <summary>
        /// Город проживания
        /// </summary>
        [DataMember]
        public string City { get; set; }

        /// <summary>
        /// Улица
        /// </summary>
        [DataMember]
        public string Street { get; set; }

        /// <summary>
        /// Номер дома
        /// </summary>
        [DataMember]
        public string House { get; set; }
    }
}

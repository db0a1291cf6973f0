namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;

    /// <summary>
    /// Информация о проводнике
    /// </summary>
    [DataContract]
    [Serializable]
    public class Conductor
    {
        /// <summary>
        /// Номер
        /// </summary>
        [DataMember]
        [UIntValidator]
        public uint? Number { get; set; }

        /// <summary>
        /// Номер удостоверения
        /// </summary>
        [DataMember]
        public string DocumentNumber { get; set; }

        /// <summary>
        /// Фамилия
        /// </summary>
        [DataMember]
        public string LastName { get; set; }
    }
}

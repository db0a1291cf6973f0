namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// Способ и состояние упаковки
    /// </summary>
    [DataContract]
    [Serializable]
    public class PackDetails
    {
        /// <summary>
        /// Выполнение
        /// </summary>
        [DataMember]
        public string Elaboration { get; set; }

        /// <summary>
        /// Вид упаковки
        /// </summary>
        [DataMember]
        public PackInfo PackInfo { get; set; }
    }
}

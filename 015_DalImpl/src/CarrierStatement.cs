namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// Заявлення перевізника
    /// </summary>
    /// <remarks>
    /// Данные из полей no_ru и no_de XML-файла.
    /// </remarks>
    [DataContract]
    [Serializable]
    public class CarrierStatement
    {
        /// <summary>
        /// Заявление на русском
        /// </summary>
        [DataMember]
        [MaxLenValidator(120)]
        public string Text { get; set; }
        /// <summary>
        /// Заявление на немецком
        /// </summary>
        [DataMember]
        [MaxLenValidator(120)]
        public string GermanText { get; set; }

        /// <summary>
        /// Кем введено заявление
        /// </summary>
        /// <remarks>
        /// Данные из поля who_no XML-файла.
        /// </remarks>
        [DataMember]
        public CarrierStatementInfo CarrierStatementInfo { get; set; }
    }
}

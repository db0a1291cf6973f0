namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// Коммерческие условия
    /// </summary>
    /// <remarks>
    /// Данные из полей van_ru и ban_de XML-файла.
    /// </remarks>
    [DataContract]
    [Serializable]
    public class CommercialCondition
    {
        /// <summary>
        /// На русском
        /// </summary>
        [DataMember]
        [MaxLenValidator(120)]
        public string Text { get; set; }

        /// <summary>
        /// На немецком
        /// </summary>
        [DataMember]
        [MaxLenValidator(120)]
        public string GermanText { get; set; }

        /// <summary>
        /// Кем введены коммерческие условия
        /// </summary>
        /// <remarks>
        /// Данные из поля who_wk XML-файла.
        /// </remarks>
        [DataMember]
        public CommercialConditionInfo CommercialConditionInfo { get; set; }
    }
}

namespace LordaLia.WebOffice.Dom.MarkPublic
{
    using System;
    using System.Runtime.Serialization;
    using Validation = LordaLia.Validation;

    /// <summary>
    /// (НД) Сведения из реестра нормативных документов
    /// </summary>
    [DataContract]
    [Serializable]
    public class AbstractNormativeAct
    {
        /// <summary>
        /// Тип реестра нормативных документов
        /// </summary>
        [DataMember]
        [Validation.UIntValidator()]
        public uint? NormativeRegistryKind { get; set; }

        /// <summary>
        /// Наименование нормативного документа
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Дата начала действия нормативного документа
        /// </summary>
        [DataMember]
        public string StartDateTime { get; set; }

        /// <summary>
        /// Дата окончания действия нормативного документа
        /// </summary>
        [DataMember]
        public string EndDateTime { get; set; }

        /// <summary>
        /// Ссылка на полный текст нормативного документа
        /// </summary>
        [DataMember]
        public string Url { get; set; }

        /// <summary>
        /// Правило применения нормативного документа
        /// </summary>
        [DataMember]
        public string Rule { get; set; }
    }
}

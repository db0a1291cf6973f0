namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// Информация об опасном грузе
    /// </summary>
    [DataContract]
    [Serializable]
    public class Danger
    {
        #region Страхование

        /// <summary>
        /// Страховая компания
        /// </summary>
        [DataMember]
        public InsuranceCompany InsuranceCompany { get; set; }

        /// <summary>
        /// Код страховщика
        /// </summary>
        [DataMember]
        public string Code { get; set; }

        /// <summary>
        /// Код ООН (должен быть целым числом (4х цифр))
        /// </summary>
        [DataMember]
        [MaxLenValidator(10)]
        [RegexValidator(@"^\d{4}$", "Код ООН має бути цілим числом з 4х цифр")]
        public string UNCode { get; set; }

        /// <summary>
        /// Класс опасности (формата: x.x)
        /// </summary>
        [DataMember]
        [RegexValidator(@"^\d(\.\d)?$", "Клас небезпеки має бути формату: x.x")]
        public string Class_ { get; set; }

        /// <summary>
        /// Подкласс опасности (формата: x.x)
        /// </summary>
        [DataMember]
        [RegexValidator(@"^\d(\.\d)?$", "Підклас небезпеки має бути формату: x.x")]
        public string SubClass { get; set; }

        /// <summary>
        /// Номер аварийной карточки (должен быть целым числом (3х цифр))
        /// </summary>
        [DataMember]
        [RegexValidator(@"^\d{3}$", "Номер аварійної картки має бути цілим числом з 3х цифр")]
        public string EmergencyCardNumber { get; set; }

        /// <summary>
        /// Номер страхового договора линии страхования
        /// </summary>
        /// <remarks>Графа: 6б</remarks>
        [DataMember]
        [MaxLenValidator(16)]
        public string InsuranceContractNumber { get; set; }

        /// <summary>
        /// Дата страхового договора линии страхования
        /// </summary>
        /// <remarks>Графа: 6б</remarks>
        [DataMember]
        public string InsuranceContractDate { get; set; }

        /// <summary>
        /// Льготы и особые условия согласно договору страхования
        /// </summary>
        /// <remarks>Графа: 6б</remarks>
        [DataMember]
        public string AdditionalInsuranceConditions { get; set; }

        /// <summary>
        /// Основание страхования на линии страхования
        /// </summary>
        /// <remarks>Графа: 6б</remarks>
        [DataMember]
        public string InsuranceBasis { get; set; }

        #endregion

        #region Информация об грузе

        /// <summary>
        /// Опасный груз
        /// </summary>
        [DataMember]
        public string DangerText { get; set; }

        /// <summary>
        /// Код опасного груза
        /// </summary>
        [DataMember]
        [MaxLenValidator(4)]
        public string DangerCode { get; set; }

        /// <summary>
        /// Официальное надлежащее транспортное имя
        /// </summary>
        [DataMember]
        public string DangerProperName { get; set; }

        /// <summary>
        /// Знаки опасности
        /// </summary>
        [DataMember]
        [MaxLenValidator(30)]
        public string DangerSigns { get; set; }

        /// <summary>
        /// Группа упаковки
        /// </summary>
        [DataMember]
        public string DangerPackGroup { get; set; }

        /// <summary>
        /// Карточка прилагается
        /// </summary>
        [DataMember]
        public bool? IsCardAttached { get; set; }

        #endregion
    }
}

namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// Пломба или знак (number)
    /// </summary>
    [DataContract]
    [Serializable]
    public class Seal
    {
        /// <summary>
        /// Номер пломбы
        /// </summary>
        /// <remarks>
        /// Данные из поля number xml-документа.
        /// </remarks>
        [DataMember]
        public string Number { get; set; }
        /// <summary>
        /// Количество пломб
        /// </summary>
        /// <remarks>
        /// Данные из поля amount xml-документа.
        /// </remarks>
        [DataMember]
        [UIntValidator(3)]
        public uint? Count { get; set; }
        /// <summary>
        /// Контрольные знаки
        /// </summary>
        /// <remarks>
        /// Данные из поля descr xml-документа.
        /// </remarks>
        [DataMember]
        [MaxLenValidator(20)]
        public string ControlSign { get; set; }

        /// <summary>
        /// Наименование организации
        /// </summary>
        /// <remarks>
        /// Данные из поля [org_name] XML-файла.
        /// </remarks>
        [DataMember]
        public string OrganizationName { get; set; }

        /// <summary>
        /// Дата наложения
        /// </summary>
        /// <remarks>
        /// Данные из поля [date] XML-файла.
        /// </remarks>
        [DataMember]
        public string Date { get; set; }
        /// <summary>
        /// Владелец ЗПП
        /// </summary>
        /// <remarks>
        /// Данные из поля who_cod_nsi314 xml-документа.
        /// </remarks>
        [DataMember]
        [NotNullValidator("Не обрано власника ЗПП")]
        public SealOwnerKindInfo SealOwnerKindInfo { get; set; }

        /// <summary>
        /// Вид ЗПП
        /// </summary>
        /// <remarks>
        /// Данные из поля what_nsi315 xml-документа.
        /// </remarks>
        [DataMember]
        public SealInfo SealInfo { get; set; }

        /// <summary>
        /// Станция или порт наложения
        /// </summary>
        /// <remarks>
        /// Данные из поля what_st_code xml-документа.
        /// </remarks>
        [DataMember]
        [NotNullValidator("Не обрано станцію накладення ЗПП")]
        public Station Station { get; set; }

        /// <summary>
        /// Порядковый номер печати по прядку в списке
        /// </summary>
        /// <remarks>
        /// Данные из поля serial_num XML-файла.
        /// </remarks>
        [DataMember]
        [UIntValidator]
        public uint? OrdinalNumber { get; set; }
    }
}

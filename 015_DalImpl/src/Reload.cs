namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// Информация о перегрузке вагонов/съемных кузовов.
    /// </summary>
    [DataContract]
    [Serializable]
    public class Reload
    {
        /// <summary>
        /// Номер (контейнера) вагона для перегрузки
        /// </summary>
        [DataMember]
        public string WagonNumber { get; set; }
        /// <summary>
        /// Количество осей
        /// </summary>
        [DataMember]
        public string AxesCount { get; set; }
        /// <summary>
        /// Брутто (кг)
        /// </summary>
        [DataMember]
        public string Weight { get; set; }
        /// <summary>
        /// Норма (статические в столбец)
        /// </summary>
        [DataMember]
        [FloatValidator(6, 1)]
        public decimal? TechnicalNorm { get; set; }
        /// <summary>
        /// Вид использования ТС
        /// </summary>
        [DataMember]
        public UseAsKindInfo UseAsKindInfo { get; set; }
        /// <summary>
        /// Код ТС
        /// </summary>
        [DataMember]
        public RollingStock RollingStock { get; set; }
        /// <summary>
        /// Код владельца УЗ
        /// </summary>
        [DataMember]
        public string OwnerCompanyCode { get; set; }
        /// <summary>
        /// Наименование владельца УЗ
        /// </summary>
        [DataMember]
        public string OwnerCompanyName { get; set; }
        /// <summary>
        /// Код станции перегрузки
        /// </summary>
        [DataMember]
        public Station Station { get; set; }
        /// <summary>
        /// Код дороги перегрузки
        /// </summary>
        [DataMember]
        public RailwayAdministration RailwayAdministration { get; set; }
        /// <summary>
        /// Признак принадлежности автомобиля/прицепа зарубежному или \отечественному перевозчику
        /// </summary>
        /// <remarks>
        ///  0 - ТС оформлены перевозчиками ЖД, которыми передаются автомобиль/прицеп
        ///  1 - ТС оформлены международными автомобильными перевозчиками
        ///  2 - ТС оформлены (украинскими) автомобильными перевозчиками
        ///  3 - прицеп оформлен перевозчиками ЖД, которыми передается сам автомобиль, а тягач - украинскими автомобильными перевозчиками
        ///  4 - автомобиль и прицеп оформлены международными автомобильными перевозчиками,
        ///       тягач оформлен (украинскими) автомобильными перевозчиками.
        ///  5 - выбирать если автомобиль с прицепом и тягачом оформлены международными автомобильными перевозчиками"
        /// </remarks>
        [DataMember]
        public RailwaySmgs RailwaySmgs { get; set; }
    }
}

namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;

    /// <summary>
    /// Интервал цен франко-вагоноотправки
    /// </summary>
    [DataContract]
    [Serializable]
    public class FrancoPriceRange
    {
        /// <summary>
        /// Признак использования
        /// </summary>
        [DataMember]
        public bool? IsEnabled { get; set; }

        /// <summary>
        /// Минимальная цена
        /// </summary>
        [DataMember]
        [FloatValidator(20, 4)]
        public decimal? Min { get; set; }

        /// <summary>
        /// Максимальная цена
        /// </summary>
        [DataMember]
        [FloatValidator(20, 4)]
        public decimal? Max { get; set; }
    }
}

namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// Отметка о пересечении границы
    /// </summary>
    [DataContract]
    [Serializable]
    public class FrontierMark
    {
        /// <summary>
        /// Направление Вхід в Україну
        /// </summary>
        public const int InputDirection = 0;

        /// <summary>
        /// Направление Вихід з України
        /// </summary>
        public const int OutputDirection = 1;

        /// <summary>
        /// Код РМЦ пограничного перехода
        /// </summary>
        [DataMember]
        public string CarrierCode { get; set; }

        /// <summary>
        /// Наименование РМЦ пограничного перехода
        /// </summary>
        [DataMember]
        public string CarrierName { get; set; }

        /// <summary>
        /// Дата и время пересечения кордона
        /// </summary>
        [DataMember]
        public string CrossDateTime { get; set; }

        /// <summary>
        /// Признак PROD выход (PRYM вход)
        /// </summary>
        /// <remarks>
        /// false - Вход
        /// true - Выход
        /// </remarks>
        [DataMember]
        public bool? IsExit { get; set; }

        /// <summary>
        /// Границя
        /// </summary>
        [DataMember]
        public Station Station { get; set; }
    }
}

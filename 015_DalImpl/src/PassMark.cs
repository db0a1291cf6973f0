namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// Отметка о поверке весов
    /// </summary>
    [DataContract]
    [Serializable]
    public class PassMark
    {
        /// <summary>
        /// Код Розрахункового Метрологічного Центру (РМЦ)
        /// </summary>
        [DataMember]
        public string CarrierCode { get; set; }

        /// <summary>
        /// Найменування РМЦ
        /// </summary>
        [DataMember]
        public string CarrierName { get; set; }

        /// <summary>
        /// Дата очередной поверки весов и их работ
        /// </summary>
        [DataMember]
        public string PassDateTime { get; set; }

        /// <summary>
        /// Станция
        /// </summary>
        [DataMember]
        public Station Station { get; set; }
    }
}

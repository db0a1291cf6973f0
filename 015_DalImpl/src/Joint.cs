namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;
    using LordaLia.WebOffice.Dom.Nsi;

    /// <summary>
    /// Отметка о сцепке
    /// </summary>
    [DataContract]
    [Serializable]
    public class Joint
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
        /// Признак PROD выход (PRYM вход)
        /// </summary>
        /// <remarks>
        /// false - Вход
        /// true - Выход
        /// </remarks>
        [DataMember]
        public bool? IsExit { get; set; }

        /// <summary>
        /// Дата сцепки или расцепки
        /// </summary>
        [DataMember]
        public string JointDateTime { get; set; }

        /// <summary>
        /// Граница
        /// </summary>
        [DataMember]
        public Station Station { get; set; }

        /// <summary>
        /// Наименование порта
        /// </summary>
        [DataMember]
        public string PortName { get; set; }

        /// <summary>
        /// Nullable, so null means no number was given, and as a uint it cannot be negative.
        /// UIntValidator(2) applies whatever limit its argument sets; other classes pass 3 for seal
        /// counts and 6 for tare weight.
        /// </summary>
        [DataMember]
        [UIntValidator(2)]
        public uint? Number { get; set; }
    }
}

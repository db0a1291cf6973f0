/*
 * Serializable description of one cargo item: weight, places, packing, commodity codes and names,
 * unload station, danger data, scrap details and tank measurements. Numeric counts use nullable
 * uint with UIntValidator, while the measurement fields keep their values as strings checked by
 * FloatValidator. InPackets is not stored at all; it is derived from PacketCount.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class Cargo
    {
        [DataMember]
        [UIntValidator(7)]
        public uint? Weight { get; set; }

        [DataMember]
        [UIntValidator(5)]
        public uint? PlacesCount { get; set; }

        [DataMember]
        public Nsi.GngInfo GngInfo { get; set; }

        [DataMember]
        public string Overage { get; set; }

        [DataMember]
        public string OverageSummary { get; set; }

        [DataMember]
        public Nsi.PackInfo PackInfo { get; set; }

        /// <summary>
        /// Nullable like the other weights, so an unset value serializes as null rather than zero.
        /// </summary>
        [DataMember]
        [UIntValidator(6)]
        public uint? CalculationalWeigth { get; set; }

        [DataMember]
        [MaxLenValidator(10)]
        public string NhmCode { get; set; }

        [DataMember]
        public string NhmRussianName { get; set; }

        [DataMember]
        [MaxLenValidator(800)]
        public string NhmGermanName { get; set; }

        [DataMember]
        public Nsi.Station UnloadStation { get; set; }

        [DataMember]
        public Nsi.EtsngInfo EtsngInfo { get; set; }

        [DataMember]
        public Danger Danger { get; set; }

        [DataMember]
        [UIntValidator]
        public uint? SequentialRollingStockNumber { get; set; }

        [DataMember]
        public Nsi.ScrapType ScrapType { get; set; }

        /// <summary>
        /// The Ukrainian message says the scrap owner may have at most {1} letters, and the
        /// validator fills in {1}.
        /// </summary>
        [DataMember]
        [MaxLenValidator(25, "Власник брухту повинен складатись якнайбільше з {1} літер.")] // 25 символов
        public string ScrapOwner { get; set; }

        /// <summary>
        /// Уровень налива
        /// </summary>
        [DataMember]
        [FloatValidator(3, 1)]
        public string TankLevel { get; set; }

        /// <summary>
        /// Температура
        /// </summary>
        [DataMember]
        [FloatValidator(3, 1)]
        public string Temperature { get; set; }

        /// <summary>
        /// Плотность
        /// </summary>
        [DataMember]
        [FloatValidator(1, 6)]
        public string Density { get; set; }

        /// <summary>
        /// Уровень подтоварной воды
        /// </summary>
        [DataMember]
        [FloatValidator(3, 1)]
        public string WaterLevel { get; set; }

        /// <summary>
        /// Балласт
        /// </summary>
        [DataMember]
        [FloatValidator(2, 1)]
        public string Ballast { get; set; }

        /// <summary>
        /// Плотность при 20 градусах
        /// </summary>
        [DataMember]
        [FloatValidator(1, 6)]
        public string Density20Deg { get; set; }

        /// <summary>
        /// Derived from PacketCount: null when PacketCount is null or empty, and true otherwise. It
        /// can never be false, so "not in packets" shows up as null.
        /// </summary>
        [DataMember]
        public bool? InPackets
        {
            get { return string.IsNullOrEmpty(PacketCount) ? null : (bool?)true; }
            // Empty setter: the serializer can assign a value without error, but an incoming value
            // is thrown away and the getter recomputes it from PacketCount.
            set { }
        }

        /// <summary>
        /// Kept as a string and validated as an unsigned integer; its emptiness is what drives
        /// InPackets.
        /// </summary>
        [DataMember]
        [UIntValidator(5)]
        public string PacketCount { get; set; }

        [DataMember]
        [UIntValidator(5)]
        public string DevicesCount { get; set; }
    }
}

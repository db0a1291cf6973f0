/*
 * Serializable record of one empty wagon: its document and identity, station, railway, wagon
 * number and kind, planned kind, cargo, payer and special condition. Every field is a string code
 * or name except TakingTime. The class has no logic, so callers fill and read each field directly.
 */
using System;
using System.Runtime.Serialization;

namespace LordaLia.WebOffice
{
    [Serializable]
    [DataContract]
    public class EmptyWagon
    {
        [DataMember]
        public string DocId { get; set; }

        [DataMember]
        public string Ident { get; set; }

        [DataMember]
        public string StationId { get; set; }

        [DataMember]
        public string StationName { get; set; }

        [DataMember]
        public string Dn { get; set; }

        [DataMember]
        public string RwayCode { get; set; }

        [DataMember]
        public string RwayName { get; set; }

        [DataMember]
        public string WagonId { get; set; }

        [DataMember]
        public string WagonNum { get; set; }

        [DataMember]
        public string Rod { get; set; }

        [DataMember]
        public string RodName { get; set; }

        [DataMember]
        public string MesplanRod { get; set; }

        [DataMember]
        public string MesplanRodName { get; set; }

        [DataMember]
        public string MesplanFeature { get; set; }

        [DataMember]
        public string CargoId { get; set; }

        [DataMember]
        public string CargoName { get; set; }

        /// <summary>
        /// The only typed value in the class, so a missing time is null instead of an empty string.
        /// </summary>
        [DataMember]
        public DateTime? TakingTime { get; set; }

        /// <summary>
        /// Kept as a string, unlike TakingTime, so its format is not enforced by the type.
        /// </summary>
        [DataMember]
        public string SettlementTime { get; set; }

        [DataMember]
        public string PayerCode { get; set; }

        [DataMember]
        public string PayerName { get; set; }

        [DataMember]
        public string SpecialConditionCode { get; set; }

        [DataMember]
        public string SpecialConditionMnemonic { get; set; }
    }
}

/*
 * Serializable carrier record marked MayBeAmplified, keyed by Code, holding names in two
 * languages, linked railway objects, country, type, address, a nullable status and a sector
 * number. Only Code carries a validator.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom.Nsi
{
    /// <summary>
    /// Contains information about carrier SMGS
    /// </summary>
    [Serializable]
    [DataContract]
    [MayBeAmplified]
    public class CarrierSmgsInfo
    {
        /// <summary>
        /// The pattern needs exactly four characters, each an uppercase Latin letter or a digit:
        /// "A1B2" passes, while "a1b2" or "12345" fail.
        /// </summary>
        [PrimaryKey]
        [DataMember]
        [RegexValidator("^[A-Z0-9]{4}$", "Код перевізника повинен бути 4-х значним.")]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ShortName { get; set; }

        [DataMember]
        public string EnglishName { get; set; }

        [DataMember]
        public string EnglishShortName { get; set; }

        [DataMember]
        public RailwaySmgs RailwaySmgs { get; set; }

        [DataMember]
        public RailwayAdministration RailwayAdministration { get; set; }

        [DataMember]
        public string CountryCode { get; set; }

        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public int? Status { get; set; }

        [DataMember]
        public string SectorNum { get; set; }
    }
}

/*
 * Serializable consignee block: payer and recipient references, the receiving person's name,
 * letter of attorney, passport and registration address, warrant details, and insurance contract
 * data. Numeric identifiers such as passport and flat numbers are kept as strings, so they can be
 * absent, but UIntValidator checks their content. Dates stay unchecked strings.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class Consignee
    {
        [DataMember]
        public Payer Payer { get; set; }

        [DataMember]
        public Nsi.ClientInfo Recipient { get; set; }

        [DataMember]
        public string CargoRecievedDate { get; set; }

        [DataMember]
        [MaxLenValidator(100)]
        public string Name { get; set; }

        /// <summary>
        /// A string checked as an unsigned integer, so it can be empty without storing a zero.
        /// </summary>
        [DataMember]
        [UIntValidator(10)]
        public string LetterOfAttorneyNumber { get; set; }

        [DataMember] // дата
        public string LetterOfAttorneyDate { get; set; }

        [DataMember]
        [MaxLenValidator(7)]
        public string PassportSeries { get; set; }

        [DataMember]
        [UIntValidator(9)]
        public string PassportNumber { get; set; }

        [DataMember]
        [MaxLenValidator(30)]
        public string RegistrationPlace { get; set; }

        [DataMember]
        [MaxLenValidator(30)]
        public string RegistrationStreet { get; set; }

        [DataMember]
        [MaxLenValidator(10)]
        public string RegistrationHouse { get; set; }

        /// <summary>
        /// Validated as an unsigned integer even though the type is string; letters in a flat
        /// number would fail the check.
        /// </summary>
        [DataMember]
        [UIntValidator(5)]
        public string RegistrationFlat { get; set; }

        /// <summary>
        /// Both warrant fields are nullable, so "not stated" stays distinct from false or zero.
        /// </summary>
        [DataMember]
        public bool? ByRecipientWarrant { get; set; }

        [DataMember]
        public int? WarrantType { get; set; }

        [DataMember]
        public string Position { get; set; }

        [DataMember] // дата
        public string FillDate { get; set; }

        [DataMember]
        public Nsi.InsuranceCompany InsuranceCompany { get; set; }

        /// <summary>
        /// Capped at 16 characters; its date companion below has no format check.
        /// </summary>
        [DataMember]
        [MaxLenValidator(16)]
        public string InsuranceContractNumber { get; set; }

        [DataMember] // дата
        public string InsuranceContractDate { get; set; }
    }
}

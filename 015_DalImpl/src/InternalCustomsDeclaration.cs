/*
 * Serializable internal customs declaration. Customs code, year and number are nullable uints
 * checked by UIntValidator with 9, 4 and 6 passed in; the registration date is an unchecked
 * string.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom
{
    [Serializable]
    [DataContract]
    public class InternalCustomsDeclaration
    {
        [DataMember]
        [UIntValidator(9)]
        public uint? CustomsCode { get; set; }

        [DataMember]
        [UIntValidator(4)]
        public uint? Year { get; set; }

        [DataMember]
        [UIntValidator(6)]
        public uint? Number { get; set; }

        [DataMember]
        public string RegistrationDate { get; set; }
    }
}

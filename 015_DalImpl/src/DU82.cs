/*
 * Holds three serializable string members; only Issuer and Serial carry length limits, of 50 and
 * 15 characters.
 */
namespace LordaLia.WebOffice.Dom
{
    using System;
    using System.Runtime.Serialization;
    using LordaLia.Validation;

    [DataContract]
    [Serializable]
    public class DU82
    {
        [DataMember]
        [MaxLenValidator(50)]
        public string Issuer { get; set; }
        /// <summary>
        /// A plain string with no validator, so its date format is not checked here.
        /// </summary>
        [DataMember]
        public string RegistrationDate { get; set; }
        [DataMember]
        [MaxLenValidator(15)]
        public string Serial { get; set; }
    }
}

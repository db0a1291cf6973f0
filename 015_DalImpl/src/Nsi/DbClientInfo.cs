/*
 * Serializable client record whose string fields carry validators for format and length. There is
 * no primary key and no MayBeAmplified marker, unlike most neighbouring records.
 */
using System;
using System.Runtime.Serialization;
using LordaLia.WebOffice.Dom.Utils;
using LordaLia.Validation;

namespace LordaLia.WebOffice.Dom.Nsi
{
    /// <summary>
    /// Contains some client information
    /// </summary>
    [Serializable]
    [DataContract]
    public class DbClientInfo
    {
        /// <summary>
        /// Both rules apply, so the regex is the tighter bound: "1234" passes, while "12345" fails
        /// it although it is within 10 characters.
        /// </summary>
        [DataMember]
        [RegexValidator(@"^\d{4}$", "Код клієнта повинен складатися з чотирьох цифр.")]
        [MaxLenValidator(10)]
        public string Code { get; set; }

        [DataMember]
        [MaxLenValidator(10)]
        public string PayerCode { get; set; }

        [DataMember]
        [MaxLenValidator(300)]
        public string Name { get; set; }

        /// <summary>
        /// Unlike Name and GermanAddress, this field has no length validator.
        /// </summary>
        [DataMember]
        public string GermanName { get; set; }

        [DataMember]
        [MaxLenValidator(300)]
        public string Address { get; set; }

        [DataMember]
        [MaxLenValidator(300)]
        public string GermanAddress { get; set; }

        [DataMember]
        [MaxLenValidator(60)]
        public string EMailAddress { get; set; }

        [DataMember]
        [MaxLenValidator(25)]
        public string PhoneNumber { get; set; }

        [DataMember]
        [MaxLenValidator(25)]
        public string FaxNumber { get; set; }

        [DataMember]
        [MaxLenValidator(25)]
        public string VatPayerCode { get; set; }

        /// <summary>
        /// This field is a string yet is checked by UIntValidator, as is BusinessUnitNum below.
        /// </summary>
        [DataMember]
        [UIntValidator(15)]
        public string EdrpouCode { get; set; }

        [DataMember]
        [UIntValidator(3)]
        public string BusinessUnitNum { get; set; }
    }
}
